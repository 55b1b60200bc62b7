using Microsoft.Extensions.Logging;

namespace GalleLin.ServerCommon
{
    /// <summary>
    /// A first-in first-out queue that Serialize writes to a file beside the program, so what was
    /// left in it at a stop is read back, once, by the next start. Items read back raise no
    /// QueueObjectAdded; the owner checks Count after subscribing.
    /// </summary>
    public class PersistQueue<T> where T : class
    {
        private readonly LinkedList<T> items = new LinkedList<T>();
        private readonly string filePath;
        private readonly ILogger logger;

        /// <summary>
        /// Raised after an Enqueue that made an empty queue non-empty, outside the queue's lock: the
        /// owner's handler drains the queue until it is empty, one drain at a time.
        /// </summary>
        public event EventHandler? QueueObjectAdded;

        public PersistQueue(ILoggerFactory loggerFactory, string fileName)
        {
            logger = loggerFactory.CreateLogger<PersistQueue<T>>();
            filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            try
            {
                if (File.Exists(filePath))
                {
                    if (BinarySerializationHelper.ByteArrayToObject(File.ReadAllBytes(filePath)) is T[] saved)
                    {
                        foreach (var item in saved)
                        {
                            items.AddLast(item);
                        }
                    }
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Queue file {0} can not be read.", filePath);
            }
        }

        public int Count
        {
            get
            {
                lock (items)
                {
                    return items.Count;
                }
            }
        }

        public void Enqueue(T item)
        {
            bool wasEmpty;
            // The owners' handlers lock the queue itself around the Dequeue and the Count check that
            // ends their drain, so an item added there is seen by that drain or starts the next one.
            lock (this)
            lock (items)
            {
                wasEmpty = items.Count == 0;
                items.AddLast(item);
            }
            if (wasEmpty)
                QueueObjectAdded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Puts an item back at the head, as the next one out; raises no QueueObjectAdded.
        /// </summary>
        public void EnqueueFirst(T item)
        {
            lock (items)
            {
                items.AddFirst(item);
            }
        }

        /// <summary>
        /// The head item, left in the queue; null when the queue is empty.
        /// </summary>
        public T? Peek()
        {
            lock (items)
            {
                return items.First?.Value;
            }
        }

        /// <summary>
        /// Removes and returns the head item; null when the queue is empty.
        /// </summary>
        public T? Dequeue()
        {
            lock (items)
            {
                var first = items.First;
                if (first == null)
                {
                    return null;
                }
                items.RemoveFirst();
                return first.Value;
            }
        }

        /// <summary>
        /// Writes the items now in the queue to its file; an empty queue leaves no file.
        /// </summary>
        public void Serialize()
        {
            try
            {
                T[] snapshot;
                lock (items)
                {
                    snapshot = items.ToArray();
                }
                if (snapshot.Length == 0)
                {
                    File.Delete(filePath);
                    return;
                }
                File.WriteAllBytes(filePath, BinarySerializationHelper.ObjectToByteArray(snapshot));
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Queue file {0} can not be written.", filePath);
            }
        }
    }
}
