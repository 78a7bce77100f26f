/*
 * Turns Android broadcasts into an observable stream. The receiver registers itself on a context
 * once per filter and pushes each received intent into a subject. It records those contexts so
 * that disposal can unregister from all of them. Intents flow only after StartListening, and
 * StopListening or disposal ends registration.
 */
namespace Shire.Android.Util
{
    using global::Android.Content;
    using fenreVio.Extensions.Android;
    using System;
    using System.Collections.Generic;
    using System.Reactive.Subjects;

    public class RxBroadcastReceiverWrapper : BroadcastReceiver
    {
        private readonly IntentFilter[] filters;
        private readonly Subject<Intent> whenBroadcastReceived = new Subject<Intent>();
        /// <summary>
        /// As a set, it records a context only once even when it is started twice; StopListening
        /// drops it.
        /// </summary>
        private readonly HashSet<Context> contexts = new HashSet<Context>();

        public RxBroadcastReceiverWrapper(params IntentFilter[] filters)
        {
            this.filters = filters;
        }

        public IObservable<Intent> WhenBroadcastReceived => this.whenBroadcastReceived;

        public void StartListening(Context context)
        {
            contexts.Add(context);
            foreach (var filter in filters)
            {
                context.RegisterReceiver(this, filter);
            }
        }

        public void StopListening(Context context)
        {
            contexts.Remove(context);
            context.SafelyUnregisterReceiver(this);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Subscribers run synchronously inside OnReceive.
            this.whenBroadcastReceived.OnNext(intent);
        }

        protected override void Dispose(bool disposing)
        {
            foreach (var context in contexts)
            {
                context?.SafelyUnregisterReceiver(this);
            }

            contexts?.Clear();

            base.Dispose(disposing);
        }
    }
}
