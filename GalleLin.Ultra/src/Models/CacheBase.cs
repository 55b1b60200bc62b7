/*
 * Lets a derived cache object react to changes in observable collections by attaching its
 * overridable CollectionChanged_EventHandler, and records each element type it attached for, so no
 * type is subscribed twice. ControlRemovedFromParent later walks that record and calls the generic
 * UnsubscribeFromEvent for each type through reflection. That method detaches from the collection
 * that globalData.Cache returns for the type, and the record is then cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace GalleLin.Ultra.Models
{
    public class CacheBase : DependencyObject
    {
        protected GlobalData globalData { get; }

        protected List<Type> subsribedToEvents;

        public CacheBase(GlobalData globalData)
        {
            this.subsribedToEvents = new List<Type>();
            this.globalData = globalData;
        }

        protected virtual void CollectionChanged_EventHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        protected void SubscribeToEvents<T>(ObservableCollection<T> collection)
        {
            if (collection == null)
            {
                return;
            }
            // Keyed by element type only, so a second collection with the same element type is not
            // subscribed.
            if (subsribedToEvents.Contains(typeof(T)))
            {
                return;
            }
            collection.CollectionChanged += CollectionChanged_EventHandler;
            subsribedToEvents.Add(typeof(T));
        }


        public void ControlRemovedFromParent()
        {
            // NonPublic plus Instance finds the protected generic method, and MakeGenericMethod
            // then closes it over each recorded type.
            var method = typeof(CacheBase).GetMethod(nameof(UnsubscribeFromEvent)
                , System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

            foreach (var subscribedType in subsribedToEvents)
            {
                var generic = method?.MakeGenericMethod(subscribedType);
                if (generic == null)
                {
                    continue;
                }
                generic.Invoke(this, null);
            }
            // Cleared so that later calls to SubscribeToEvents can attach again.
            subsribedToEvents.Clear();

        }

        protected virtual void UnsubscribeFromEvent<T>() where T : class
        {
            var collection = globalData.Cache.Get<T>();
            if(collection != null)
            {
                collection.CollectionChanged -= CollectionChanged_EventHandler;
            }
        }
    }
}
