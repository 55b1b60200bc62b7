/*
 * Declares one asynchronous, cancellable read operation that reports its outcome as a boolean.
 */
using System.Threading;

namespace GalleLin.ExTasks.GalneTo.Interfaces
{
    public interface IConfigReader
    {
        Task<bool> ReadAsync(CancellationToken token = default);
    }
}
