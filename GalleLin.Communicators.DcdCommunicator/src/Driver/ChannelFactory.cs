/*
 * Keeps two tables under one lock on the factory: channels by key, and the key each controller
 * uses. GetChannel moves a controller off its old channel when the key changes, then creates the
 * channel on the key's first use. FreeChannel stops a channel once no controller maps to its key.
 * RemoveAll empties both tables under the lock, then stops every channel outside it.
 */
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Communicators.DcdCommunicator.Driver
{
    /// <summary>
    /// The channels of the company. Sites reached at the same address, port and mode share one
    /// channel; a channel stops when its last site lets it go.
    /// </summary>
    internal class ChannelFactory
    {
        private readonly Dictionary<string, ChannelObject> channels = new Dictionary<string, ChannelObject>();
        private readonly Dictionary<ControllerObject, string> users = new Dictionary<ControllerObject, string>();

        public ChannelObject GetChannel(ControllerObject controller, string address, int port, ChannelObject.ConnectionModeType mode)
        {
            // Mode is part of the key, so one address and port under two modes gives two separate
            // channels.
            string key = string.Format("{0}:{1}:{2}", mode, address, port);
            lock (this)
            {
                if (users.TryGetValue(controller, out var usedKey) && usedKey != key)
                {
                    // Dropping the old key first may stop the old channel if this was its last
                    // user; the lock is re-entrant, so this nested call does not block.
                    FreeChannel(controller);
                }
                if (!channels.TryGetValue(key, out var channel))
                {
                    channel = new ChannelObject(address, port, mode);
                    channels.Add(key, channel);
                }
                // The indexer, not Add, so a repeated call with the same key updates rather than
                // throws.
                users[controller] = key;
                return channel;
            }
        }

        public void FreeChannel(ControllerObject controller)
        {
            lock (this)
            {
                // An unknown controller, such as one already freed, returns here.
                if (!users.Remove(controller, out var key))
                {
                    return;
                }
                // ContainsValue scans every user; the channel is stopped only when none still uses
                // the key.
                if (!users.ContainsValue(key) && channels.Remove(key, out var channel))
                {
                    // The stop task is not awaited, so the lock is not held while the channel
                    // winds down.
                    _ = channel.Stop();
                }
            }
        }

        public void RemoveAll()
        {
            List<ChannelObject> removed;
            lock (this)
            {
                // A copy, so the channels are stopped after the lock is released.
                removed = channels.Values.ToList();
                channels.Clear();
                users.Clear();
            }
            // Blocks until each channel has stopped, one after another.
            removed.ForEach(channel => channel.Stop().GetAwaiter().GetResult());
        }
    }
}
