/*
 * Contract for an extension task with the same lifecycle as a communicator. It also forwards event
 * batches and executes an ExTaskCommand that returns a string reply; StartAsync gives it a holder
 * to send commands and events through.
 */
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IExTask : IVersion
    {
        Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default);
        Task StartAsync(int CustomerID, string DatabaseName, Microsoft.Extensions.DependencyInjection.IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default);
        Task StopAsync(CancellationToken cancellation = default);
        Task SendEventMessageAsync(HardwareEventMessage[] events, CancellationToken cancellation = default);
        Task<string> ExecuteExTaskCommand(ExTaskCommand command);
    }
}
