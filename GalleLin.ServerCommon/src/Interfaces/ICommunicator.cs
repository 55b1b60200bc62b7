/*
 * Lifecycle contract for a communication module: it is started for a customer and database with a
 * service collection and a modules holder, then fed command batches until stopped.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ICommunicator : IVersion
    {
        Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default);
        Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder Communicator, CancellationToken cancellation = default);
        Task StopAsync(CancellationToken cancellation = default);
    }
}
