using System.Collections.Generic;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// A queue shared between threads. Dequeue gives default (null) when the queue is empty.
    /// </summary>
    public class SyncQueue<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();

        public int Count
        {
            get
            {
                lock (_queue)
                {
                    return _queue.Count;
                }
            }
        }

        public void Enqueue(T item)
        {
            lock (_queue)
            {
                _queue.Enqueue(item);
            }
        }

        public T Dequeue()
        {
            lock (_queue)
            {
                return _queue.Count > 0 ? _queue.Dequeue() : default;
            }
        }
    }
}
