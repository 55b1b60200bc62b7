/*
 * Throttles outgoing packets by tracking tags that have been sent but not yet answered. Minus
 * records a tag before sending and blocks, for up to 10 s, while more than 100 tags are
 * outstanding; Plus removes a tag when its answer arrives and wakes one waiting sender. A timer
 * started in the constructor drops tags that have waited more than 3 minutes, and these also wake
 * a sender. All state is guarded by _lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.Logging;
using GalleLin.Common;

namespace GalleLin.Communicators.MercuryCommunicator
{

    public class SendingQueue
    {
        /// <summary>
        /// Capacity threshold: Minus waits only when more than this many tags are outstanding.
        /// </summary>
        const int lenSize = 100;

        private object _lock = new object();
        /// <summary>
        /// 3 * 1000 * 60 = 180000 ms; an entry older than this is dropped by the timer as
        /// unanswered.
        /// </summary>
        private const int _period = 3 * 1000 * 60; // таймаут ответа, 3 минуты
        private Timer _timer;

        private readonly object Sync;
        private int size = lenSize;
        private Dictionary<ulong, DateTime> q = new Dictionary<ulong, DateTime>();

        private readonly ILogger<SendingQueue> _logger = CommunicatorSettings.Default.GetLogger<SendingQueue>();

        public SendingQueue(object o)
        {
            Sync = o;
            // The first tick runs immediately, then every 10 s.
            _timer = new Timer(_Timer, 0, dueTime: 0, period: 10 * 1000);
        }

        /// <summary>
        /// Удалить из очереди, вызывается когда получен ответ от контроллера
        /// </summary>
        /// <param name="tag"></param>
        public void Plus(ulong tag)
        {
            lock (_lock)
            {
                // Unknown or already removed tags are ignored, so a duplicate answer neither
                // changes the count nor wakes a sender.
                if (q.ContainsKey(tag))
                {
                    q.Remove(tag);
                    size++;
                    // Wakes one thread blocked in Minus, which can then add its tag.
                    Monitor.Pulse(_lock);
                }
            }
        }

        /// <summary>
        /// Добавить в очередь, вызывается перед отправкой пакета
        /// </summary>
        /// <param name="tag"></param>
        public void Minus(ulong tag)
        {
            lock (_lock)
            {
                // With 101 or more tags outstanding, the caller waits (releasing the lock) for a
                // Pulse; after 10 s without one, it logs and returns without recording the tag. A
                // single Pulse is enough to let it proceed, so it does not check the count again.
                if (q.Count > lenSize && !Monitor.Wait(_lock, millisecondsTimeout: 10 * 1000))
                {
                    _logger.LogError("SendingQueue.Minus(): wait timeout");
                    return;
                }

                // Re-adding a tag that is already pending keeps its original timestamp, so its
                // timeout is not extended.
                if (!q.ContainsKey(tag))
                {
                    q[tag] = DateTime.Now;
                    size--;
                }
            }
        }

        /// <summary>
        /// Очищает словарь
        /// </summary>
        public void Clear()
        {
            lock (_lock)
            {
                size = lenSize;
                q.Clear();
                Monitor.Pulse(_lock);
            }
        }

        /// <summary>
        /// Периодически удаляет ключи, если произошел тайм-аут
        /// </summary>
        /// <param name="o"></param>
        private void _Timer(object o)
        {
            lock (_lock)
            {
                try
                {
                    List<ulong> keys = new List<ulong>();
                    foreach (var pair in q)
                    {
                        // Example: an entry recorded 181 s ago exceeds 180000 ms and is removed;
                        // each removal also pulses one waiting sender.
                        if ((DateTime.Now - pair.Value).TotalMilliseconds > _period)
                        {
                            _logger.LogWarning("SendingQueue.OnTimer(): tad({0}) no answer", pair.Key);
                            keys.Add(pair.Key);
                            size++;
                            Monitor.Pulse(_lock);
                        }
                    }

                    // Removal happens after the scan because the dictionary cannot change while it
                    // is being enumerated.
                    foreach (ulong key in keys)
                    {
                        q.Remove(key);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "SendingQueue.OnTimer(): ");
                }
            }
        }

        /// <summary>
        /// Clears all entries, which wakes one waiter, and stops the timer.
        /// </summary>
        public void Close()
        {
            lock (_lock)
            {
                Clear();
                size = int.MaxValue;
                _timer.Dispose();
            }
        }
    }

}
