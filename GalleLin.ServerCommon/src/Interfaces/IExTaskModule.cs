/*
 * Contract for a single extension module: it is started with a modules holder, then processes
 * single events and answers commands until stopped.
 */
using System.Threading.Tasks;
using GalleLin.Common;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IExTaskModule
    {
        Task Start(int CustomerID, string DatabaseName, IModulesHolder ModulesHolder);
        Task Stop();
        Task<string> ExecuteExTaskCommand(Common.ExTaskCommand command);
        Task ProcessEventMessage(HardwareEventMessage message);
    }
}
