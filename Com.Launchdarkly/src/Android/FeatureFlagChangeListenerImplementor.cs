/*
 * Bridges a Java flag-change listener interface to a .NET event. A Java peer is created through
 * JNI, and each OnFeatureFlagChange call from Java passes its string to the Handler delegate as
 * FeatureFlagChangeEventArgs, along with the stored sender.
 */
using System;
using Android.Runtime;

namespace Com.Launchdarkly.Android
{
    public class FeatureFlagChangeEventArgs : EventArgs
    {
        private string p0;
        public FeatureFlagChangeEventArgs(string p0)
        {
            this.p0 = p0;
        }

        public string P0 { get { return p0; } }
    }

    [global::Android.Runtime.RegisterAttribute("mono/com/launchdarkly/android/FeatureFlagChangeListenerImplementor")]
    internal sealed class IFeatureFlagChangeListenerImplementor : global::Java.Lang.Object, global::Com.Launchdarkly.Android.IFeatureFlagChangeListener
    {
        object sender;

        public IFeatureFlagChangeListenerImplementor(object sender) : base(
            global::Android.Runtime.JNIEnv.StartCreateInstance("mono/com/launchdarkly/android/FeatureFlagChangeListenerImplementor", "()V"),
            JniHandleOwnership.TransferLocalRef)
        {
            // Completes the Java instance that was started in the base constructor call, using the
            // Handle that call produced.
            global::Android.Runtime.JNIEnv.FinishCreateInstance(((global::Java.Lang.Object)this).Handle, "()V");
            this.sender = sender;
        }

        public EventHandler<FeatureFlagChangeEventArgs> Handler;
        public void OnFeatureFlagChange(string p0)
        {
            // Copying Handler to a local means a concurrent unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var __h = Handler;
            if (__h != null)
                __h(sender, new FeatureFlagChangeEventArgs(p0));
        }

        internal static bool __IsEmpty(IFeatureFlagChangeListenerImplementor value)
        {
            // True when no delegate is attached, in which case OnFeatureFlagChange does nothing.
            return value.Handler == null;
        }
    }
}
