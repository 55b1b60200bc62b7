/*
 * Contract for access-level maps: asynchronous initialization, full and incremental downloads, and
 * command processing.
 */
using System.Threading.Tasks;

namespace GalleLin.Communicators.DcdCommunicator.Interfaces
{
    internal interface IAccessLevelMap
    {
        Task FullDownload(CommandMessageEx cmndMsg);

        Task IncrementalDownload(CommandMessageEx cmndMsg);

        Task ProcessCommand(CommandMessageEx cmndMsg);

        Task Init();
    }
}
