// Stand-in for MvvmCross 5.x MvvmCross.Plugins.Messenger: the messenger hub (IMvxMessenger, MvxMessengerHub),
// messages, subscription tokens and the plugin loader that registers the hub. Subscriptions hold their
// action weakly; the token holds it, so a subscription lives as long as its token.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; private set; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action disposeMe;
        // Keeps the subscribed action alive while the token lives.
        private readonly object[] dependentObjects;

        public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
        {
            Id = id;
            this.disposeMe = disposeMe;
            this.dependentObjects = dependentObjects;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            disposeMe();
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;

        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public Guid Id;
            public Type MessageType;
            public bool OnMainThread;
            public Action<object> StrongAction;
            public WeakReference<Action<object>> WeakAction;

            public Action<object> Action
            {
                get
                {
                    if (StrongAction != null)
                        return StrongAction;
                    return WeakAction.TryGetTarget(out var action) ? action : null;
                }
            }
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => SubscribeInternal(deliveryAction, reference, tag, false);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null)
            where TMessage : MvxMessage
            => SubscribeInternal(deliveryAction, reference, tag, true);

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            Remove(subscriptionToken.Id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            List<Subscription> targets;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => s.Action == null);
                // Runtime-type matching lets a subscriber to a base message also get derived
                // messages; the library's hub delivers only to subscribers of the exact published
                // type.
                targets = subscriptions.Where(s => s.MessageType.IsAssignableFrom(message.GetType())).ToList();
            }

            foreach (var subscription in targets)
            {
                var action = subscription.Action;
                if (action == null)
                    continue;
                if (subscription.OnMainThread)
                {
                    if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                        dispatcher.RequestMainThreadAction(() => action(message));
                    else
                        action(message);
                }
                else
                {
                    action(message);
                }
            }
        }

        /// <summary>
        /// The tag is accepted but neither stored nor used here; the library's hub keeps it with
        /// the subscription for its tag queries.
        /// </summary>
        private MvxSubscriptionToken SubscribeInternal<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, string tag, bool onMainThread)
            where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));

            Action<object> action = message => deliveryAction((TMessage)message);
            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                MessageType = typeof(TMessage),
                OnMainThread = onMainThread,
                StrongAction = reference == MvxReference.Strong ? action : null,
                WeakAction = reference == MvxReference.Weak ? new WeakReference<Action<object>>(action) : null
            };
            lock (subscriptions)
                subscriptions.Add(subscription);

            return new MvxSubscriptionToken(subscription.Id, () => Remove(subscription.Id), action, deliveryAction);
        }

        private void Remove(Guid id)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.Id == id);
        }
    }

    /// <summary>Loads the messenger: registers the hub as IMvxMessenger (once).</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (Mvx.CanResolve<IMvxMessenger>())
                return;
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        }
    }
}
