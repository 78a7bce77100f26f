using System;
using System.ComponentModel;
using System.Reactive.Linq;

namespace Wolf.Core.Util
{
    public static class NotifyPropertyChangedExtensions
    {
        /// <summary>
        /// The value of the named property each time the source reports it changed (read by reflection,
        /// so the name must match a public property of the source's type).
        /// </summary>
        public static IObservable<T> ToObservable<T>(this INotifyPropertyChanged source, string propertyName)
        {
            var property = source.GetType().GetProperty(propertyName);

            return Observable.FromEventPattern<PropertyChangedEventHandler, PropertyChangedEventArgs>(
                                 h => source.PropertyChanged += h,
                                 h => source.PropertyChanged -= h)
                             .Where(e => string.IsNullOrEmpty(e.EventArgs.PropertyName) || e.EventArgs.PropertyName == propertyName)
                             .Select(_ => (T)property.GetValue(source));
        }

        /// <summary>
        /// The field's value each time it is set.
        /// </summary>
        public static IObservable<T> ToObservable<T>(this MvvmCross.FieldBinding.INotifyChange<T> source)
        {
            return Observable.FromEventPattern<EventHandler, EventArgs>(
                                 h => source.Changed += h,
                                 h => source.Changed -= h)
                             .Select(_ => source.Value);
        }
    }
}
