/*
 * Runs commands one after another within each priority level, while different levels proceed
 * independently. Each slot of taskArray holds the tail of one level's chain. Count tracks commands
 * queued or running, so IsEmpty reports when none remain.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalleLin.Communicators.DcdCommunicator
{
    class PriorityQueue
    {
        Task[] taskArray;
        int Count;
        public PriorityQueue(int MaxPriority)
        {
            taskArray = new Task[MaxPriority];
            for (int i = 0; i < MaxPriority; i++)
            {
                taskArray[i] = Task.CompletedTask;
            }
        }

        public async Task Execute(CommandMessageEx.PriorityEnum cmdPriority, DCDObject dcdObject, CommandMessageEx cmnd)
        {
            int priority = (int)cmdPriority;
            try
            {
                Interlocked.Increment(ref Count);
                // Yielding first returns control to the caller before the command is chained.
                await Task.Yield();
                Task t;
                lock (this)
                {
                    // The lock keeps two callers from reading the same tail; ContinueWith runs
                    // even if the previous command failed, so one failure does not stop the chain.
                    t = taskArray[priority] = taskArray[priority].ContinueWith(_ => dcdObject.ProcessCommand(cmnd)).Unwrap();
                }
                await t;
            }
            finally
            {
                Interlocked.Decrement(ref Count);
            }
        }
        public bool IsEmpty
        {
            get { return Count == 0; }
        }
    }
}
