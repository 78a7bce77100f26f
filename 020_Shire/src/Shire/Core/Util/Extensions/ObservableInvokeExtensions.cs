using System;
using System.Collections.Generic;
using System.Reactive.Linq;

namespace Shire.Core.Util.Extensions
{
    /// <summary>
    /// Subscriptions that also act on the value the caller already holds. The subscription is kept in
    /// the field the caller passes by ref; the one held there before is disposed first.
    /// </summary>
    public static class ObservableInvokeExtensions
    {
        /// <summary>
        /// Calls the action with the current value now, then with each value the source emits.
        /// </summary>
        public static void SubscribeAndInvoke<T>(this IObservable<T> source, T current, Action<T> action, ref IDisposable subscription)
        {
            subscription?.Dispose();
            action(current);
            subscription = source.Subscribe(action);
        }

        /// <summary>
        /// Calls the action once: now when the current value is already there (not null, false or
        /// zero), otherwise with the first value the source emits.
        /// </summary>
        public static void SubscribeOrInvoke<T>(this IObservable<T> source, T current, Action<T> action, ref IDisposable subscription)
        {
            subscription?.Dispose();
            subscription = null;
            if (!EqualityComparer<T>.Default.Equals(current, default(T)))
            {
                action(current);
                return;
            }
            subscription = source.Take(1).Subscribe(action);
        }
    }
}
