// Stand-in for MvvmCross 5.x MvvmCross.Platform.WeakSubscription: event subscriptions that hold the handler's
// target weakly (the subscriber can be collected while the source lives), ended by disposing them.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Platform.WeakSubscription
{
    /// <summary>Subscribes to a named event of a source; calls the handler while its target lives.</summary>
    public class MvxWeakEventSubscription<TSource, TEventArgs> : IDisposable where TSource : class
    {
        private readonly WeakReference<TSource> sourceReference;
        private readonly WeakReference targetReference;
        private readonly MethodInfo eventHandlerMethodInfo;
        private readonly EventInfo sourceEventInfo;
        private readonly Delegate ourEventHandler;
        private bool subscribed;

        protected MvxWeakEventSubscription(TSource source, EventInfo sourceEventInfo, Delegate targetEventHandler)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            this.sourceEventInfo = sourceEventInfo ?? throw new ArgumentException("Event not found on " + typeof(TSource).Name);
            sourceReference = new WeakReference<TSource>(source);
            eventHandlerMethodInfo = targetEventHandler.GetMethodInfo();
            // A handler with no target, such as a static method, is kept with a null reference and
            // is still called in OnSourceEvent; in MvvmCross the target is always held weakly, so
            // such a handler counts as collected and the subscription ends at the first event.
            targetReference = targetEventHandler.Target == null ? null : new WeakReference(targetEventHandler.Target);
            ourEventHandler = CreateEventHandler(sourceEventInfo.EventHandlerType);
            AddEventHandler();
        }

        protected MvxWeakEventSubscription(TSource source, string sourceEventName, Delegate targetEventHandler)
            : this(source, FindEvent(sourceEventName), targetEventHandler)
        {
        }

        private static EventInfo FindEvent(string name)
        {
            var eventInfo = typeof(TSource).GetEvent(name);
            if (eventInfo == null && typeof(TSource).IsInterface)
            {
                foreach (var parent in typeof(TSource).GetInterfaces())
                {
                    eventInfo = parent.GetEvent(name);
                    if (eventInfo != null)
                        break;
                }
            }
            return eventInfo;
        }

        private Delegate CreateEventHandler(Type eventHandlerType)
        {
            Action<object, TEventArgs> handler = OnSourceEvent;
            return Delegate.CreateDelegate(eventHandlerType, handler.Target, handler.GetMethodInfo());
        }

        protected void OnSourceEvent(object sender, TEventArgs e)
        {
            object target = null;
            if (targetReference != null)
            {
                target = targetReference.Target;
                if (target == null)
                {
                    RemoveEventHandler();
                    return;
                }
            }
            eventHandlerMethodInfo.Invoke(target, new object[] { sender, e });
        }

        public void Dispose()
        {
            RemoveEventHandler();
        }

        private void AddEventHandler()
        {
            if (subscribed)
                return;
            if (sourceReference.TryGetTarget(out var source))
            {
                sourceEventInfo.AddEventHandler(source, ourEventHandler);
                subscribed = true;
            }
        }

        private void RemoveEventHandler()
        {
            if (!subscribed)
                return;
            if (sourceReference.TryGetTarget(out var source))
                sourceEventInfo.RemoveEventHandler(source, ourEventHandler);
            subscribed = false;
        }
    }

    public class MvxNotifyCollectionChangedEventSubscription : MvxWeakEventSubscription<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>
    {
        public MvxNotifyCollectionChangedEventSubscription(INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> targetEventHandler)
            : base(source, nameof(INotifyCollectionChanged.CollectionChanged), targetEventHandler)
        {
        }
    }

    public class MvxCanExecuteChangedEventSubscription : MvxWeakEventSubscription<ICommand, EventArgs>
    {
        public MvxCanExecuteChangedEventSubscription(ICommand source, EventHandler<EventArgs> targetEventHandler)
            : base(source, nameof(ICommand.CanExecuteChanged), targetEventHandler)
        {
        }
    }

    /// <summary>
    /// Here TValue is the event args type itself, so the handler is an EventHandler&lt;TValue&gt;;
    /// MvvmCross instead subscribes to events whose args are MvxValueEventArgs&lt;TValue&gt;, which
    /// wrap the value.
    /// </summary>
    public class MvxValueEventSubscription<TSource, TValue> : MvxWeakEventSubscription<TSource, TValue>
        where TSource : class
    {
        public MvxValueEventSubscription(TSource source, string eventName, EventHandler<TValue> targetEventHandler)
            : base(source, eventName, targetEventHandler)
        {
        }
    }

    public class MvxNonGenericEventSubscription<TSource> : MvxWeakEventSubscription<TSource, EventArgs>
        where TSource : class
    {
        public MvxNonGenericEventSubscription(TSource source, string eventName, EventHandler targetEventHandler)
            : base(source, eventName, targetEventHandler)
        {
        }
    }

    public static class MvxWeakSubscriptionExtensionMethods
    {
        public static MvxNotifyCollectionChangedEventSubscription WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
            => new MvxNotifyCollectionChangedEventSubscription(source, eventHandler);

        public static MvxCanExecuteChangedEventSubscription WeakSubscribe(this ICommand source, EventHandler<EventArgs> eventHandler)
            => new MvxCanExecuteChangedEventSubscription(source, eventHandler);

        public static IDisposable WeakSubscribe<TSource, TValue>(this TSource source, string eventName, EventHandler<TValue> eventHandler)
            where TSource : class
            => new MvxValueEventSubscription<TSource, TValue>(source, eventName, eventHandler);

        public static MvxNonGenericEventSubscription<TSource> WeakSubscribe<TSource>(this TSource source, string eventName, EventHandler eventHandler)
            where TSource : class
            => new MvxNonGenericEventSubscription<TSource>(source, eventName, eventHandler);
    }
}
