/*
 * Starts an update from a file; completion and the result are then polled by file name.
 */
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IUpdater
    {
        Task<string> StartUpdate(string UpdateFile);
        Task<bool> IsUpdateFinished(string FileName);
        Task<string> GetResult(string FileName);
    }
}
