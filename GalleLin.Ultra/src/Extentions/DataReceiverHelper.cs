/*
 * Fills the shared cache for type T once. On a miss, the loader runs and its result is stored with
 * the consuming window. On a hit, the window is only registered against the existing entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.Extentions
{
    public static class DataReceiverHelper
    {
        public static Task GetServerData<T>(this object instance, ICacheConsumer window, GlobalData globalData, Func<Task<ObservableCollection<T>>> loader) where T : class
        {
            var data = globalData.Cache.Get<T>();
            if (data == null)
            {
                // On a miss the continuation itself is returned, so awaiting it waits for both the
                // load and the store. Loader failures are rethrown inside it through Handle, which
                // faults the returned task.
                return loader.Invoke().ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        t.Exception.Handle(x =>
                        {
                            throw x;
                        });
                        return;
                    }

                    if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
                    {
                        // A null, faulted or cancelled result is not stored.
                        globalData.Cache.AddToCache<T>(window, t.Result);
                    }
                });
            }
            else
            {
                globalData.Cache.AddToCache<T>(window);
            }

            return Task.CompletedTask;
        }
    }
}
