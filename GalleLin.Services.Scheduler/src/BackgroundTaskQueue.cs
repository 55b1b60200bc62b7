using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// The queue QueuedHostedService drains: work items are handed over in the order they were
    /// queued, and DequeueAsync waits until one is there.
    /// </summary>
    public class BackgroundTaskQueue : IBackgroundTaskQueue
    {
        private readonly Channel<Func<CancellationToken, Task>> queue = Channel.CreateUnbounded<Func<CancellationToken, Task>>();

        public void QueueBackgroundWorkItem(Func<CancellationToken, Task> workItem)
        {
            ArgumentNullException.ThrowIfNull(workItem);
            queue.Writer.TryWrite(workItem);
        }

        public async Task<Func<CancellationToken, Task>> DequeueAsync(CancellationToken cancellationToken)
        {
            return await queue.Reader.ReadAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
