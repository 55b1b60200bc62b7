/*
 * Two semaphores hold the state. roomEmpty has one slot, held by a writer or by all readers
 * together. readerMutex serialises changes to the reader count, so only the first reader in takes
 * roomEmpty and only the last one out returns it. The sync and async methods share these fields
 * and may be mixed.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// Many readers or one writer. Unlike ReaderWriterLockSlim it is not tied to a thread, so a
    /// lock may be taken before an await and let go after it.
    /// </summary>
    internal class AsyncReaderWriterLock
    {
        private readonly SemaphoreSlim roomEmpty = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim readerMutex = new SemaphoreSlim(1, 1);
        /// <summary>
        /// The number of readers inside; it changes only while readerMutex is held.
        /// </summary>
        private int readers;

        public void EnterReadLock()
        {
            readerMutex.Wait();
            try
            {
                if (++readers == 1)
                {
                    // The first reader waits here for a writer to leave and still holds
                    // readerMutex, so later readers queue behind it.
                    roomEmpty.Wait();
                }
            }
            finally
            {
                readerMutex.Release();
            }
        }

        public void ExitReadLock()
        {
            readerMutex.Wait();
            try
            {
                if (--readers == 0)
                {
                    roomEmpty.Release();
                }
            }
            finally
            {
                readerMutex.Release();
            }
        }

        public async Task EnterReadLockAsync()
        {
            await readerMutex.WaitAsync();
            try
            {
                if (++readers == 1)
                {
                    await roomEmpty.WaitAsync();
                }
            }
            finally
            {
                readerMutex.Release();
            }
        }

        public async Task ExitReadLockAsync()
        {
            await readerMutex.WaitAsync();
            try
            {
                if (--readers == 0)
                {
                    roomEmpty.Release();
                }
            }
            finally
            {
                readerMutex.Release();
            }
        }

        public void EnterWriteLock()
        {
            roomEmpty.Wait();
        }

        public Task EnterWriteLockAsync()
        {
            return roomEmpty.WaitAsync();
        }

        public void ExitWriteLock()
        {
            // Each exit must follow a matching enter: releasing a slot that is already free would
            // exceed the semaphore's maximum of one and throw SemaphoreFullException.
            roomEmpty.Release();
        }
    }
}
