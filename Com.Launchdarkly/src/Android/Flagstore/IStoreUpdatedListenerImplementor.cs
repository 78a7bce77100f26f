/*
 * Adapts a managed event handler to the Java StoreUpdatedListener interface: a Java peer object is
 * created, and each store-update call from Java is forwarded to Handler together with the stored
 * sender.
 */
using Android.Runtime;
using Android.Util;
using Com.Launchdarkly.Android.Flagstore;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace Com.Launchdarkly.Android.Flagstore
{
    [Register("mono/com/launchdarkly/android/flagstore/StoreUpdatedListenerImplementor")]
    sealed class IStoreUpdatedListenerImplementor : Java.Lang.Object, IStoreUpdatedListener
    {
        /// <summary>
        /// Two-step peer creation: StartCreateInstance makes the Java object, and
        /// FinishCreateInstance runs its no-argument constructor once the managed wrapper is bound.
        /// </summary>
        public IStoreUpdatedListenerImplementor(object sender) :
            base (JNIEnv.StartCreateInstance("mono/com/launchdarkly/android/flagstore/StoreUpdatedListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
        {
            JNIEnv.FinishCreateInstance(((IJavaObject)this).Handle, "()V");
            this.sender = sender;
        }
        object sender;
        public EventHandler<StoreUpdatedEventArgs> Handler;

        /// <summary>
        /// Copies Handler into a local first, so it is checked and called as one value; nothing
        /// happens if no handler is set.
        /// </summary>
        public void OnStoreUpdate(IList<Pair> p0)
        {
            EventHandler<StoreUpdatedEventArgs> handler = this.Handler;
            if (handler != null)
                handler(this.sender, new StoreUpdatedEventArgs (p0));

        }
        /// <summary>
        /// True when no handler is attached.
        /// </summary>
        internal static bool __IsEmpty(IStoreUpdatedListenerImplementor value)
        {
            return value.Handler == null;
        }
    }
}
