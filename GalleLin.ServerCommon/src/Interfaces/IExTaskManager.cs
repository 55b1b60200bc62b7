/*
 * Executes an extension task command and returns its string reply asynchronously.
 */
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IExTaskManager
    {
        Task<string> ExecuteExTaskCommandAsync(Common.ExTaskCommand command);
    }
}
