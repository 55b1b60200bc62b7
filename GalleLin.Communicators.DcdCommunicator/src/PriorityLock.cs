/*
 * All state is guarded by locking the waiters array. LockAsync returns a completed Releaser when
 * the lock is free; otherwise it queues a pending task at its priority. Disposing the Releaser
 * calls Release, which hands the lock straight to the next waiter or clears taken when none wait.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// One holder at a time; when it lets go, the waiter with the highest priority goes next, and
    /// waiters of one priority go in turn. Dispose the object LockAsync gives to let go.
    /// </summary>
    internal class PriorityLock
    {
        /// <summary>
        /// The index is the priority: a higher index is served first. A priority outside 0 to
        /// levels-1 throws at Enqueue.
        /// </summary>
        private readonly Queue<TaskCompletionSource<IDisposable>>[] waiters;
        private bool taken;

        public PriorityLock(int levels)
        {
            waiters = new Queue<TaskCompletionSource<IDisposable>>[levels];
            for (int i = 0; i < levels; i++)
            {
                waiters[i] = new Queue<TaskCompletionSource<IDisposable>>();
            }
        }

        public Task<IDisposable> LockAsync(int priority)
        {
            lock (waiters)
            {
                if (!taken)
                {
                    taken = true;
                    return Task.FromResult<IDisposable>(new Releaser(this));
                }
                // SetResult runs inside the lock in Release; asynchronous continuations keep the
                // waiter's code from running inline on the releasing thread while it holds the
                // lock.
                var waiter = new TaskCompletionSource<IDisposable>(TaskCreationOptions.RunContinuationsAsynchronously);
                waiters[priority].Enqueue(waiter);
                return waiter.Task;
            }
        }

        private void Release()
        {
            lock (waiters)
            {
                // Example: levels 3 with waiters at 0 and 2, the one at 2 goes first.
                for (int priority = waiters.Length - 1; priority >= 0; priority--)
                {
                    if (waiters[priority].Count > 0)
                    {
                        // Taken stays true, so the lock passes directly and no newcomer can take
                        // it in between.
                        waiters[priority].Dequeue().SetResult(new Releaser(this));
                        return;
                    }
                }
                taken = false;
            }
        }

        private sealed class Releaser : IDisposable
        {
            private PriorityLock owner;

            public Releaser(PriorityLock owner)
            {
                this.owner = owner;
            }

            public void Dispose()
            {
                // Nulling owner makes a second Dispose do nothing, so one holder cannot release
                // twice.
                owner?.Release();
                owner = null;
            }
        }
    }
}
