/*
 * Sends an ExTaskCommand and returns a string; the token is optional.
 */
using System.Threading.Tasks;
using GalleLin.Common;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Common
{
    public interface IExTaskCommands
    {
        Task<string> SendCommand(ExTaskCommand command, CancellationToken token = default);
    }
}
