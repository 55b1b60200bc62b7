using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;

namespace GalleLin.Communicators.DcdCommunicator
{
    /// <summary>
    /// Commands a controller schedules for itself (updates after a reconnect, a download after a
    /// cold reset, a reader check). Each waits the given number of seconds; the polling loop calls
    /// Throw when the controller has no history waiting, and the due commands then go into the
    /// communicator's command queue like any other command.
    /// </summary>
    internal class DelayCommands
    {
        private readonly List<Tuple<CommandMessage, DateTime>> commands = new List<Tuple<CommandMessage, DateTime>>();

        public void Add(CommandMessage command, int delaySeconds)
        {
            lock (commands)
            {
                commands.Add(Tuple.Create(command, DateTime.Now.AddSeconds(delaySeconds)));
            }
        }

        /// <summary>
        /// Drops the waiting commands with the same command, object and object type.
        /// </summary>
        public void Remove(CommandMessage command)
        {
            lock (commands)
            {
                commands.RemoveAll(item => item.Item1.CommandID == command.CommandID
                    && item.Item1.ObjectID == command.ObjectID
                    && item.Item1.ObjectType == command.ObjectType);
            }
        }

        public void Clear()
        {
            lock (commands)
            {
                commands.Clear();
            }
        }

        /// <summary>
        /// Hands the commands whose time has come to the communicator, in the order they were
        /// added; they run after the poll, not inside it.
        /// </summary>
        public void Throw()
        {
            CommandMessage[] due;
            var now = DateTime.Now;
            lock (commands)
            {
                due = commands.Where(item => item.Item2 <= now).Select(item => item.Item1).ToArray();
                commands.RemoveAll(item => item.Item2 <= now);
            }
            var communicator = DcdCommunicator.Instance;
            if (due.Length > 0 && communicator != null)
            {
                _ = communicator.SendCommandMessageAsync(due);
            }
        }
    }
}
