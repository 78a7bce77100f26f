/*
 * Connects the Java DrmSessionEventListener callback interface to .NET in both directions. Managed
 * callers invoke the six event methods, whose default bodies pack the arguments into JNI values
 * and call the Java method of the same name on the object's Java peer. Java calls into managed
 * implementations arrive through the static n_ methods, which the runtime finds through the
 * handler getters named in each Register attribute; these wrap the raw handles and dispatch to the
 * interface method. IDrmSessionEventListenerInvoker wraps Java objects that implement the
 * interface, checking their type on construction and holding a global reference to the object's
 * class until disposal.
 */
using System;
using Android.Runtime;
using Com.Google.Android.Exoplayer2.Source;
using Java.Interop;
using Java.Lang;

namespace Com.Google.Android.Exoplayer2.Drm {

    /// <summary>
    /// The third argument names the invoker type used to wrap Java objects that implement this
    /// interface when they are handed to managed code.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute("com/google/android/exoplayer2/drm/DrmSessionEventListener", "", "Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListenerInvoker")]
    public interface IDrmSessionEventListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Shared lookup table for the interface's Java methods, and the final true marks the peer
        /// as an interface. Every default method body resolves its method ID here by its
        /// "name.signature" key.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/google/android/exoplayer2/drm/DrmSessionEventListener", typeof(IDrmSessionEventListener), true);

        /// <summary>
        /// Cached delegate for Java-to-managed onDrmKeysLoaded calls. It is created on the first
        /// handler request and reused after that, so the same delegate stays referenced.
        /// </summary>
        static Delegate? cb_onDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;

        /// <summary>
        /// The runtime looks this getter up by name from the connector string in OnDrmKeysLoaded's
        /// Register attribute. It wraps n_OnDrmKeysLoaded with JNINativeWrapper.CreateDelegate,
        /// cast to the int-plus-object void marshal type _JniMarshal_PPIL_V, and stores the result
        /// in the cache field.
        /// </summary>
        static Delegate GetOnDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler()
        {
            if (cb_onDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ == null)
                cb_onDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPIL_V)n_OnDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_);
            return cb_onDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;
        }

        /// <summary>
        /// Entry point for Java calls. jnienv and native__this identify the environment and the
        /// Java listener, windowIndex arrives as a plain int, and the MediaPeriodId arrives as a
        /// raw handle.
        /// </summary>
        static void n_OnDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_(IntPtr jnienv, IntPtr native__this, int windowIndex, IntPtr native_mediaPeriodId)
        {
            // DoNotTransfer leaves both references owned by the Java caller, so the wrappers made
            // here do not delete them.
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var media_period_id = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId>(native_mediaPeriodId, JniHandleOwnership.DoNotTransfer)!;
            // Dispatches to the managed implementation of the interface method with the unwrapped
            // arguments.
            __this.OnDrmKeysLoaded (windowIndex, media_period_id);
        }

        /// <summary>
        /// Managed-to-Java direction. The Register attribute ties this method to the Java name and
        /// the JNI signature (int, MediaSource$MediaPeriodId) returning void, and names the handler
        /// getter above for the reverse direction.
        /// </summary>
        [global::Android.Runtime.Register ("onDrmKeysLoaded", "(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V", "GetOnDrmKeysLoaded_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener, fenreVio.ExoPlayer")]
        public unsafe void OnDrmKeysLoaded (int windowIndex, Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
            // Key the peer-member table uses to find and cache the Java method ID. It must match
            // the Java method's name and descriptor exactly for the lookup to find it.
            const string __id = "onDrmKeysLoaded.(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V";
            try {
                // Arguments go on the stack in the order of the Java signature; stackalloc is why
                // the method carries the unsafe modifier.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (windowIndex);
                // A null mediaPeriodId is sent as IntPtr.Zero, which Java receives as null. For
                // example, windowIndex 2 with no period gives the arguments {2, IntPtr.Zero}.
                __args [1] = new JniArgumentValue ((mediaPeriodId == null) ? IntPtr.Zero : mediaPeriodId.Handle);
                // Virtual dispatch on this object's Java peer, so an override in the concrete Java
                // class is the code that runs.
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Keeps the MediaPeriodId wrapper reachable until the Java call has returned or
                // thrown. Without this, the wrapper could be collected and its handle released
                // while the raw handle copied into __args is still in use.
                global::System.GC.KeepAlive (mediaPeriodId);
            }
        }
        /// <summary>
        /// Same cache, handler and entry-point pattern as onDrmKeysLoaded, here for
        /// onDrmKeysRemoved.
        /// </summary>
        static Delegate? cb_onDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;

        static Delegate GetOnDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler()
        {
            // Same lazy fill as the other handler getters: the first call creates the delegate,
            // and later calls return the cached one.
            if (cb_onDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ == null)
                cb_onDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPIL_V)n_OnDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_);
            return cb_onDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;
        }

        static void n_OnDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_(IntPtr jnienv, IntPtr native__this, int windowIndex, IntPtr native_mediaPeriodId)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var media_period_id = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId>(native_mediaPeriodId, JniHandleOwnership.DoNotTransfer)!;
            __this.OnDrmKeysRemoved (windowIndex, media_period_id);
        }

        /// <summary>
        /// Same packing as OnDrmKeysLoaded (the int index, then the period handle or IntPtr.Zero),
        /// calling the Java onDrmKeysRemoved.
        /// </summary>
        [global::Android.Runtime.Register ("onDrmKeysRemoved", "(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V", "GetOnDrmKeysRemoved_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener, fenreVio.ExoPlayer")]
        public unsafe void OnDrmKeysRemoved (int windowIndex, Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
            const string __id = "onDrmKeysRemoved.(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (windowIndex);
                __args [1] = new JniArgumentValue ((mediaPeriodId == null) ? IntPtr.Zero : mediaPeriodId.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (mediaPeriodId);
            }
        }
        /// <summary>
        /// Delegate cache for Java calls of onDrmKeysRestored, filled by the getter below on first
        /// use.
        /// </summary>
        static Delegate? cb_onDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;

        static Delegate GetOnDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler()
        {
            if (cb_onDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ == null)
                cb_onDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPIL_V)n_OnDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_);
            return cb_onDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;
        }

        /// <summary>
        /// Wraps the Java arguments without taking ownership and forwards them to
        /// OnDrmKeysRestored.
        /// </summary>
        static void n_OnDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_(IntPtr jnienv, IntPtr native__this, int windowIndex, IntPtr native_mediaPeriodId)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var media_period_id = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId>(native_mediaPeriodId, JniHandleOwnership.DoNotTransfer)!;
            __this.OnDrmKeysRestored (windowIndex, media_period_id);
        }

        [global::Android.Runtime.Register ("onDrmKeysRestored", "(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V", "GetOnDrmKeysRestored_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener, fenreVio.ExoPlayer")]
        public unsafe void OnDrmKeysRestored (int windowIndex, Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
            const string __id = "onDrmKeysRestored.(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (windowIndex);
                __args [1] = new JniArgumentValue ((mediaPeriodId == null) ? IntPtr.Zero : mediaPeriodId.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (mediaPeriodId);
            }
        }
        /// <summary>
        /// Delegate cache for onDrmSessionAcquired, with the same lazy creation as the other
        /// callbacks.
        /// </summary>
        static Delegate? cb_onDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;

        static Delegate GetOnDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler()
        {
            if (cb_onDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ == null)
                cb_onDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPIL_V)n_OnDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_);
            return cb_onDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;
        }

        static void n_OnDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_(IntPtr jnienv, IntPtr native__this, int windowIndex, IntPtr native_mediaPeriodId)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var media_period_id = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId>(native_mediaPeriodId, JniHandleOwnership.DoNotTransfer)!;
            __this.OnDrmSessionAcquired (windowIndex, media_period_id);
        }

        /// <summary>
        /// Calls the Java onDrmSessionAcquired with the window index and the period handle, a null
        /// period becoming IntPtr.Zero.
        /// </summary>
        [global::Android.Runtime.Register ("onDrmSessionAcquired", "(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V", "GetOnDrmSessionAcquired_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener, fenreVio.ExoPlayer")]
        public unsafe void OnDrmSessionAcquired (int windowIndex, Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
            const string __id = "onDrmSessionAcquired.(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (windowIndex);
                __args [1] = new JniArgumentValue ((mediaPeriodId == null) ? IntPtr.Zero : mediaPeriodId.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (mediaPeriodId);
            }
        }
        /// <summary>
        /// Delegate cache for onDrmSessionManagerError, the only callback here with an extra
        /// java.lang.Exception argument.
        /// </summary>
        static Delegate? cb_onDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_;

        static Delegate GetOnDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_Handler()
        {
            // The marshal type _JniMarshal_PPILL_V adds a second object handle after the int,
            // matching the three-argument native method below.
            if (cb_onDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_ == null)
                cb_onDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPILL_V)n_OnDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_);
            return cb_onDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_;
        }

        static void n_OnDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_(IntPtr jnienv, IntPtr native__this, int windowIndex, IntPtr native_mediaPeriodId, IntPtr native_error)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var media_period_id = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId>(native_mediaPeriodId, JniHandleOwnership.DoNotTransfer)!;
            // The Java exception arrives as a raw handle and is wrapped as Java.Lang.Exception,
            // again without taking ownership.
            var error = global::Java.Lang.Object.GetObject<Java.Lang.Exception>(native_error, JniHandleOwnership.DoNotTransfer)!;
            __this.OnDrmSessionManagerError (windowIndex, media_period_id, error);
        }

        [global::Android.Runtime.Register ("onDrmSessionManagerError", "(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;Ljava/lang/Exception;)V", "GetOnDrmSessionManagerError_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Ljava_lang_Exception_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener, fenreVio.ExoPlayer")]
        public unsafe void OnDrmSessionManagerError (int windowIndex, Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId, Java.Lang.Exception? error)
        {
            const string __id = "onDrmSessionManagerError.(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;Ljava/lang/Exception;)V";
            try {
                // Three slots here: index, period handle and error handle. Each null object is
                // sent as IntPtr.Zero independently of the other.
                JniArgumentValue* __args = stackalloc JniArgumentValue [3];
                __args [0] = new JniArgumentValue (windowIndex);
                __args [1] = new JniArgumentValue ((mediaPeriodId == null) ? IntPtr.Zero : mediaPeriodId.Handle);
                __args [2] = new JniArgumentValue ((error == null) ? IntPtr.Zero : error.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Both object arguments are kept alive past the Java call, since only their raw
                // handles were copied into __args.
                global::System.GC.KeepAlive (mediaPeriodId);
                global::System.GC.KeepAlive (error);
            }
        }
        /// <summary>
        /// Delegate cache for onDrmSessionReleased, following the same pattern as the others.
        /// </summary>
        static Delegate? cb_onDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;

        static Delegate GetOnDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler()
        {
            if (cb_onDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ == null)
                cb_onDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPIL_V)n_OnDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_);
            return cb_onDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_;
        }

        static void n_OnDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_(IntPtr jnienv, IntPtr native__this, int windowIndex, IntPtr native_mediaPeriodId)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var media_period_id = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId>(native_mediaPeriodId, JniHandleOwnership.DoNotTransfer)!;
            __this.OnDrmSessionReleased (windowIndex, media_period_id);
        }

        /// <summary>
        /// Forwards a release event for the given window and period to the Java listener.
        /// </summary>
        [global::Android.Runtime.Register ("onDrmSessionReleased", "(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V", "GetOnDrmSessionReleased_ILcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener, fenreVio.ExoPlayer")]
        public unsafe void OnDrmSessionReleased (int windowIndex, Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId? mediaPeriodId)
        {
            const string __id = "onDrmSessionReleased.(ILcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (windowIndex);
                __args [1] = new JniArgumentValue ((mediaPeriodId == null) ? IntPtr.Zero : mediaPeriodId.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                global::System.GC.KeepAlive (mediaPeriodId);
            }
        }
    }

    /// <summary>
    /// Managed wrapper for a Java object of any class that implements DrmSessionEventListener. It
    /// adds no method bodies of its own, so event calls go through the interface's default methods.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/google/android/exoplayer2/drm/DrmSessionEventListener", DoNotGenerateAcw = true)]
    internal class IDrmSessionEventListenerInvoker : global::Java.Lang.Object, global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener {
        /// <summary>
        /// Member table for the invoker. Its JniPeerType is the Java interface class, which
        /// Validate uses for the instance check.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/exoplayer2/drm/DrmSessionEventListener", typeof (IDrmSessionEventListenerInvoker));

        /// <summary>
        /// Global reference to the wrapped object's own Java class, created in the constructor and
        /// deleted in Dispose.
        /// </summary>
        IntPtr class_ref;
        /// <summary>
        /// Handle of the Java interface class itself, as opposed to class_ref, which holds the
        /// concrete class of this particular object.
        /// </summary>
        static IntPtr java_class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            // Reports the concrete class held in class_ref rather than the interface class.
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Returns the managed peer for handle; transfer decides whether the wrapper takes over the
        /// reference.
        /// </summary>
        public static  global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionEventListener> (handle, transfer);
        }

        /// <summary>
        /// Runs before the base constructor, so a handle whose object does not implement the Java
        /// interface throws InvalidCastException before any wrapper exists. The message carries the
        /// object's actual class name.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle), "com.google.android.exoplayer2.drm.DrmSessionEventListener"));
            return handle;
        }

        protected override void Dispose (bool disposing)
        {
            // Deletes the global class reference once and zeroes it, so a second Dispose call does
            // not delete it again; the base then releases the object reference.
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        public IDrmSessionEventListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass returns a local reference that is valid only in the current JNI
            // frame. It is promoted to a global reference that lives until Dispose, and the local
            // one is deleted at once so it does not occupy the local reference table.
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }
    }
}
