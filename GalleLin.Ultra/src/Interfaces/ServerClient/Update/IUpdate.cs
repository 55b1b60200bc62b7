/*
 * Asynchronous contract to start an update, ask whether it has finished and fetch its result. All
 * three calls are keyed by the same FileName string.
 */
using System.Threading.Tasks;
using System.Threading;

namespace GalleLin.Ultra.Interfaces.ServerClient.Update
{

    public interface IUpdate
    {
        Task<string> StartUpdate(string FileName, CancellationToken token = default);

        Task<bool> IsUpdateFinished(string FileName, CancellationToken token = default);

        Task<string> GetResult(string FileName, CancellationToken token = default);
    }
}
