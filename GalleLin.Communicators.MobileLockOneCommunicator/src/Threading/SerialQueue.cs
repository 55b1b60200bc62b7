namespace Threading;
using System;
using System.Threading.Tasks;

/// <summary>
/// Queue to execute asynchronous methods in a series.
/// </summary>
public class SerialQueue
{
    readonly object _locker = new object();
    /// <summary>
    /// Only the newest task is held, and weakly, so finished work is not kept alive; when none is
    /// held, the next job starts on the thread pool.
    /// </summary>
    readonly WeakReference<Task> _lastTask = new WeakReference<Task>(null);

    public Task Enqueue(Action action)
    {
        // Wrapping the action as a function puts it on the same chain as every other job.
        return Enqueue(() =>
        {
            action();
            return true;
        });
    }

    public Task<T> Enqueue<T>(Func<T> function)
    {
        // Reading and replacing the last task under one lock stops two callers from chaining onto
        // the same task.
        lock (_locker)
        {
            Task task;
            // The continuation runs whatever the previous outcome, so a failed or cancelled job
            // does not block later ones.
            var newTask = _lastTask.TryGetTarget(out task)
                ? task.ContinueWith(_ => function(), TaskContinuationOptions.ExecuteSynchronously)
                : Task.Run(function);
            _lastTask.SetTarget(newTask);
            return newTask;
        }
    }

    /// <summary>Enqueues an async action on SerialQueue. Returns a task to be awaited.</summary>
    public Task Enqueue(Func<Task> asyncAction)
    {
        lock (_locker)
        {
            Task task;
            // Unwrap makes the next job wait until the async work finishes, not just until it
            // starts.
            var newTask = _lastTask.TryGetTarget(out task)
                ? task.ContinueWith(_ => asyncAction(), TaskContinuationOptions.ExecuteSynchronously).Unwrap()
                : Task.Run(asyncAction);
            _lastTask.SetTarget(newTask);
            return newTask;
        }
    }

    /// <summary>Enqueues an async function on SerialQueue. Returns a Task&lt;T&gt; to be awaited.</summary>
    public Task<T> Enqueue<T>(Func<Task<T>> asyncFunction)
    {
        lock (_locker)
        {
            Task task;
            var newTask = _lastTask.TryGetTarget(out task)
                ? task.ContinueWith(_ => asyncFunction(), TaskContinuationOptions.ExecuteSynchronously).Unwrap()
                : Task.Run(asyncFunction);
            _lastTask.SetTarget(newTask);
            return newTask;
        }
    }
}
