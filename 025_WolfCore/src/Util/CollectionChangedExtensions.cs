using System;
using System.Collections.Specialized;
using System.Reactive;
using System.Reactive.Linq;

namespace Wolf.Core.Util
{
    public static class CollectionChangedExtensions
    {
        /// <summary>
        /// Each change of the collection (add, remove, replace, reset) as it is raised.
        /// </summary>
        public static IObservable<EventPattern<NotifyCollectionChangedEventArgs>> ObservableEvent(this INotifyCollectionChanged collection)
        {
            return Observable.FromEventPattern<NotifyCollectionChangedEventHandler, NotifyCollectionChangedEventArgs>(
                h => collection.CollectionChanged += h,
                h => collection.CollectionChanged -= h);
        }
    }
}
