/*
 * Queue of cancellable work items: producers enqueue delegates, and a consumer awaits DequeueAsync
 * to take the next one and run it with a token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface IBackgroundTaskQueue
    {
        void QueueBackgroundWorkItem(Func<CancellationToken, Task> workItem);
        Task<Func<CancellationToken, Task>> DequeueAsync(CancellationToken cancellationToken);
    }
}
