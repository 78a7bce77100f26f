/*
 * Lets managed code hand Java a DrmSessionEventListener object: the constructor creates a Java
 * instance of the registered class and binds it to this managed object. All six event methods have
 * empty bodies, so Java calls that reach them take no action.
 */
using System;
using Android.Runtime;
using Com.Google.Android.Exoplayer2.Source;
using Java.Interop;
using Java.Lang;

namespace Com.Google.Android.Exoplayer2.Drm {
    [Register ("mono/com/google/android/exoplayer2/drm/DrmSessionEventListenerImplementor")]
    internal sealed class IDrmSessionEventListenerImplementor : Java.Lang.Object, global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener {
        object sender;
        /// <summary>
        /// The Java object is built in two steps. StartCreateInstance, with the no-argument "()V"
        /// constructor signature, supplies a local reference that the base takes over, and
        /// FinishCreateInstance runs that constructor once the handle is bound to this object.
        /// </summary>
        public IDrmSessionEventListenerImplementor (object sender)
            : base (
                global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/google/android/exoplayer2/drm/DrmSessionEventListenerImplementor", "()V"),
                JniHandleOwnership.TransferLocalRef)
        {
            global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
            this.sender = sender;
        }

        public void OnDrmKeysLoaded (int windowIndex, global::Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
        }

        public void OnDrmKeysRemoved (int windowIndex, global::Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
        }

        public void OnDrmKeysRestored (int windowIndex, global::Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
        }

        public void OnDrmSessionAcquired (int windowIndex, global::Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
        }

        public void OnDrmSessionManagerError (int windowIndex, global::Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId, global::Java.Lang.Exception? error)
        {
        }

        public void OnDrmSessionReleased (int windowIndex, global::Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
        }

        /// <summary>
        /// Returns true for any value, null included, since none of the callbacks do any work.
        /// </summary>
        internal static bool __IsEmpty (global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListenerImplementor value)
        {
            return true;
        }
    }
}
