/*
 * Exposes the ExoPlayer Java DrmSession interface to C# through JNI, in both directions.
 * IDrmSession declares the session members and the integer state codes. Calls on a Java object
 * that reaches managed code only through this interface go through IDrmSessionInvoker, which looks
 * up Java method IDs on the object's runtime class and calls them. When Java calls a managed
 * implementation instead, the Register attributes name static handler getters. Their cached
 * delegates turn the native this pointer back into the managed peer and forward the call.
 * DrmSessionDrmSessionException wraps the Java exception type that the Error property returns.
 */
using Android.Runtime;
using Com.Google.Android.Exoplayer2.Drm;
using Java.Interop;
using Java.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace Com.Google.Android.Exoplayer2.Drm
{
    /// <summary>
    /// The third Register argument names IDrmSessionInvoker, the type used to wrap Java objects
    /// that implement this interface but have no managed class of their own.
    /// </summary>
    [Register("com/google/android/exoplayer2/drm/DrmSession", "", "Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker")]
    public interface IDrmSession : IJavaObject, IDisposable, IJavaPeerable
    {
        /// <summary>
        /// Set once in the static constructor and shared by the default method and the static
        /// ReplaceSession call; it resolves the Java DrmSession type.
        /// </summary>
        private static readonly JniPeerMembers _members;

        /// <summary>
        /// Session state codes as returned by State: 0 released, 1 error, 2 opening, 3 opened, 4
        /// opened with keys; compare State against these rather than against bare numbers.
        /// </summary>
        [Register("STATE_ERROR")]
        public const int StateError = 1;

        [Register("STATE_OPENED")]
        public const int StateOpened = 3;

        [Register("STATE_OPENED_WITH_KEYS")]
        public const int StateOpenedWithKeys = 4;

        [Register("STATE_OPENING")]
        public const int StateOpening = 2;

        [Register("STATE_RELEASED")]
        public const int StateReleased = 0;

        /// <summary>
        /// Java-to-managed delegate for playClearSamplesWithoutKeys; created on the first request
        /// and reused after that.
        /// </summary>
        private static Delegate cb_playClearSamplesWithoutKeys;

        static IDrmSession()
        {
            _members = new XAPeerMembers("com/google/android/exoplayer2/drm/DrmSession", typeof(IDrmSession), true);
        }

        /// <summary>
        /// The invoker wraps the Java object that getError returns in
        /// DrmSessionDrmSessionException.
        /// </summary>
        DrmSessionDrmSessionException Error
        {
            [Register("getError", "()Lcom/google/android/exoplayer2/drm/DrmSession$DrmSessionException;", "GetGetErrorHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
            get;
        }

        IExoMediaCrypto MediaCrypto
        {
            [Register("getMediaCrypto", "()Lcom/google/android/exoplayer2/drm/ExoMediaCrypto;", "GetGetMediaCryptoHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
            get;
        }

        UUID SchemeUuid
        {
            [Register("getSchemeUuid", "()Ljava/util/UUID;", "GetGetSchemeUuidHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
            get;
        }

        int State
        {
            [Register("getState", "()I", "GetGetStateHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// The invoker passes the dispatcher on as its raw handle, or as a null Java reference when
        /// the argument is null.
        /// </summary>
        [Register("acquire", "(Lcom/google/android/exoplayer2/drm/DrmSessionEventListener$EventDispatcher;)V", "GetAcquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
        void Acquire(DrmSessionEventListenerEventDispatcher p0);

        /// <summary>
        /// Through the invoker the Java byte array is copied into a new managed array, so changing
        /// the result does not touch the Java side.
        /// </summary>
        [Register("getOfflineLicenseKeySetId", "()[B", "GetGetOfflineLicenseKeySetIdHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
        byte[] GetOfflineLicenseKeySetId();

        /// <summary>
        /// Through the invoker the returned Java Map is wrapped as a JavaDictionary of string keys
        /// and values.
        /// </summary>
        [Register("queryKeyStatus", "()Ljava/util/Map;", "GetQueryKeyStatusHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
        IDictionary<string, string> QueryKeyStatus();

        [Register("release", "(Lcom/google/android/exoplayer2/drm/DrmSessionEventListener$EventDispatcher;)V", "GetRelease_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionInvoker, fenreVio.ExoPlayer")]
        void Release(DrmSessionEventListenerEventDispatcher p0);

        /// <summary>
        /// Handler getter that the Register attribute on PlayClearSamplesWithoutKeys names, used
        /// when Java calls a managed implementation; the delegate is built on first use and cached
        /// in the static field.
        /// </summary>
        private static Delegate GetPlayClearSamplesWithoutKeysHandler()
        {
            if (cb_playClearSamplesWithoutKeys == null)
                cb_playClearSamplesWithoutKeys = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_PlayClearSamplesWithoutKeys));
            return cb_playClearSamplesWithoutKeys;
        }

        /// <summary>
        /// Entry point from Java: maps native__this to its managed peer without taking ownership of
        /// the reference, then returns that peer's answer as a JNI boolean.
        /// </summary>
        private static bool n_PlayClearSamplesWithoutKeys(IntPtr jnienv, IntPtr native__this)
        {
            var session = Java.Lang.Object.GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return session.PlayClearSamplesWithoutKeys();
        }

        /// <summary>
        /// Default interface implementation: dispatches playClearSamplesWithoutKeys virtually on
        /// the Java object, so any override in the Java class is the one that runs.
        /// </summary>
        [Register("playClearSamplesWithoutKeys", "()Z", "GetPlayClearSamplesWithoutKeysHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSession, fenreVio.ExoPlayer")]
        public unsafe bool PlayClearSamplesWithoutKeys()
        {
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("playClearSamplesWithoutKeys.()Z", this, null);
        }

        /// <summary>
        /// Static helper that forwards to the Java replaceSession. Null arguments become null Java
        /// references. A non-null argument must derive from Java.Lang.Object, because its Handle is
        /// read through that cast.
        /// </summary>
        [Register("replaceSession", "(Lcom/google/android/exoplayer2/drm/DrmSession;Lcom/google/android/exoplayer2/drm/DrmSession;)V", "")]
        public static unsafe void ReplaceSession(IDrmSession previousSession, IDrmSession newSession)
        {
            try
            {
                // Arguments are packed into a stack array in the order of the Java signature, with
                // the previous session first.
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(previousSession == null ? IntPtr.Zero : ((Java.Lang.Object)previousSession).Handle);
                args[1] = new JniArgumentValue(newSession == null ? IntPtr.Zero : ((Java.Lang.Object)newSession).Handle);
                _members.StaticMethods.InvokeVoidMethod("replaceSession.(Lcom/google/android/exoplayer2/drm/DrmSession;Lcom/google/android/exoplayer2/drm/DrmSession;)V", args);
            }
            finally
            {
                // KeepAlive holds both managed wrappers until the call returns, so the collector
                // cannot finalize them and free the handles that were copied into args.
                GC.KeepAlive(previousSession);
                GC.KeepAlive(newSession);
            }
        }
    }

    /// <summary>
    /// Wraps a Java object that implements DrmSession and has no managed class. Each interface
    /// member becomes a JNI call on that object.
    /// </summary>
    [Register("com/google/android/exoplayer2/drm/DrmSession", DoNotGenerateAcw = true)]
    internal class IDrmSessionInvoker : Java.Lang.Object, IDrmSession
    {
        /// <summary>
        /// Refers to the interface type and backs java_class_ref, which Validate checks incoming
        /// handles against.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/google/android/exoplayer2/drm/DrmSession", typeof(IDrmSessionInvoker));

        /// <summary>
        /// Global reference to the runtime class of the wrapped object. This instance owns it,
        /// frees it in Dispose, and looks up every method ID on it.
        /// </summary>
        private IntPtr class_ref;

        /// <summary>
        /// Each cb_ field caches one member's Java-to-managed delegate and is shared by all
        /// instances. Each id_ field caches a JNI method ID per instance and stays zero until that
        /// member is first called.
        /// </summary>
        private static Delegate cb_getError;
        private IntPtr id_getError;
        private static Delegate cb_getMediaCrypto;
        private IntPtr id_getMediaCrypto;
        private static Delegate cb_getSchemeUuid;
        private IntPtr id_getSchemeUuid;
        private static Delegate cb_getState;
        private IntPtr id_getState;
        private static Delegate cb_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_;
        private IntPtr id_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_;
        private static Delegate cb_getOfflineLicenseKeySetId;
        private IntPtr id_getOfflineLicenseKeySetId;
        private static Delegate cb_queryKeyStatus;
        private IntPtr id_queryKeyStatus;
        private static Delegate cb_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_;
        private IntPtr id_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_;

        /// <summary>
        /// Class handle of the DrmSession interface itself, not of the wrapped object's class.
        /// </summary>
        private static IntPtr java_class_ref => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => class_ref;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Validate runs before the base constructor, so a handle of the wrong type throws before
        /// this wrapper takes it over.
        /// </summary>
        public IDrmSessionInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
        {
            // GetObjectClass returns a local reference that is only valid in the current JNI
            // frame. It is therefore promoted to a global reference, and the local one is deleted
            // at once.
            IntPtr localClass = JNIEnv.GetObjectClass(Handle);
            class_ref = JNIEnv.NewGlobalRef(localClass);
            JNIEnv.DeleteLocalRef(localClass);
        }

        /// <summary>
        /// Maps a JNI handle to an IDrmSession through the runtime's peer lookup, applying the
        /// given ownership mode.
        /// </summary>
        public static IDrmSession GetObject(IntPtr handle, JniHandleOwnership transfer)
        {
            return GetObject<IDrmSession>(handle, transfer);
        }

        /// <summary>
        /// Example: a handle to an object whose class does not implement DrmSession fails
        /// IsInstanceOf. The exception message then names that object's class and
        /// com.google.android.exoplayer2.drm.DrmSession.
        /// </summary>
        private static IntPtr Validate(IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                    JNIEnv.GetClassNameFromInstance(handle), "com.google.android.exoplayer2.drm.DrmSession"));
            return handle;
        }

        protected override void Dispose(bool disposing)
        {
            // The global reference is deleted once and then zeroed, so a second Dispose skips the
            // delete; the base class then releases the object handle itself.
            if (class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef(class_ref);
            class_ref = IntPtr.Zero;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handler getter that the interface's Register attribute names for getError; the delegate
        /// is built on first use and cached in the static field.
        /// </summary>
        private static Delegate GetGetErrorHandler()
        {
            if (cb_getError == null)
                cb_getError = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetError));
            return cb_getError;
        }

        /// <summary>
        /// Called from Java: the peer lookup does not take ownership of native__this, and the
        /// result goes back as a new local reference for the Java caller.
        /// </summary>
        private static IntPtr n_GetError(IntPtr jnienv, IntPtr native__this)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(session.Error);
        }

        public DrmSessionDrmSessionException Error
        {
            get
            {
                // The method ID is resolved on the first call and reused afterwards.
                // TransferLocalRef hands the returned local reference to the new wrapper, so the
                // call does not leave a reference behind.
                if (id_getError == IntPtr.Zero)
                    id_getError = JNIEnv.GetMethodID(class_ref, "getError", "()Lcom/google/android/exoplayer2/drm/DrmSession$DrmSessionException;");
                return GetObject<DrmSessionDrmSessionException>(JNIEnv.CallObjectMethod(Handle, id_getError), JniHandleOwnership.TransferLocalRef);
            }
        }

        private static Delegate GetGetMediaCryptoHandler()
        {
            if (cb_getMediaCrypto == null)
                cb_getMediaCrypto = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetMediaCrypto));
            return cb_getMediaCrypto;
        }

        private static IntPtr n_GetMediaCrypto(IntPtr jnienv, IntPtr native__this)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(session.MediaCrypto);
        }

        /// <summary>
        /// Same lookup-and-call pattern as Error; the result is wrapped as IExoMediaCrypto.
        /// </summary>
        public IExoMediaCrypto MediaCrypto
        {
            get
            {
                if (id_getMediaCrypto == IntPtr.Zero)
                    id_getMediaCrypto = JNIEnv.GetMethodID(class_ref, "getMediaCrypto", "()Lcom/google/android/exoplayer2/drm/ExoMediaCrypto;");
                return GetObject<IExoMediaCrypto>(JNIEnv.CallObjectMethod(Handle, id_getMediaCrypto), JniHandleOwnership.TransferLocalRef);
            }
        }

        private static Delegate GetGetSchemeUuidHandler()
        {
            if (cb_getSchemeUuid == null)
                cb_getSchemeUuid = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetSchemeUuid));
            return cb_getSchemeUuid;
        }

        private static IntPtr n_GetSchemeUuid(IntPtr jnienv, IntPtr native__this)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(session.SchemeUuid);
        }

        /// <summary>
        /// Yields a wrapper around java.util.UUID, not a System.Guid.
        /// </summary>
        public UUID SchemeUuid
        {
            get
            {
                if (id_getSchemeUuid == IntPtr.Zero)
                    id_getSchemeUuid = JNIEnv.GetMethodID(class_ref, "getSchemeUuid", "()Ljava/util/UUID;");
                return GetObject<UUID>(JNIEnv.CallObjectMethod(Handle, id_getSchemeUuid), JniHandleOwnership.TransferLocalRef);
            }
        }

        private static Delegate GetGetStateHandler()
        {
            if (cb_getState == null)
                cb_getState = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetState));
            return cb_getState;
        }

        /// <summary>
        /// An int needs no marshalling, so the managed value goes back to Java unchanged.
        /// </summary>
        private static int n_GetState(IntPtr jnienv, IntPtr native__this)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return session.State;
        }

        public int State
        {
            get
            {
                if (id_getState == IntPtr.Zero)
                    id_getState = JNIEnv.GetMethodID(class_ref, "getState", "()I");
                // CallIntMethod returns the primitive directly, so there is no reference to
                // release here.
                return JNIEnv.CallIntMethod(Handle, id_getState);
            }
        }

        private static Delegate GetAcquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_Handler()
        {
            if (cb_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ == null)
                cb_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_Acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_));
            return cb_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_;
        }

        /// <summary>
        /// Both the session and the dispatcher are looked up without taking ownership, because the
        /// references belong to the Java caller.
        /// </summary>
        private static void n_Acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var dispatcher = GetObject<DrmSessionEventListenerEventDispatcher>(native_p0, JniHandleOwnership.DoNotTransfer);
            session.Acquire(dispatcher);
        }

        public unsafe void Acquire(DrmSessionEventListenerEventDispatcher p0)
        {
            if (id_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ == IntPtr.Zero)
                id_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ = JNIEnv.GetMethodID(class_ref, "acquire", "(Lcom/google/android/exoplayer2/drm/DrmSessionEventListener$EventDispatcher;)V");
            // The dispatcher handle goes into a one-element stack array; a null dispatcher becomes
            // a null Java reference.
            JValue* args = stackalloc JValue[1];
            args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
            JNIEnv.CallVoidMethod(Handle, id_acquire_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_, args);
        }

        private static Delegate GetGetOfflineLicenseKeySetIdHandler()
        {
            if (cb_getOfflineLicenseKeySetId == null)
                cb_getOfflineLicenseKeySetId = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetOfflineLicenseKeySetId));
            return cb_getOfflineLicenseKeySetId;
        }

        private static IntPtr n_GetOfflineLicenseKeySetId(IntPtr jnienv, IntPtr native__this)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewArray copies the managed byte array into a new Java array for the Java caller.
            return JNIEnv.NewArray(session.GetOfflineLicenseKeySetId());
        }

        public byte[] GetOfflineLicenseKeySetId()
        {
            if (id_getOfflineLicenseKeySetId == IntPtr.Zero)
                id_getOfflineLicenseKeySetId = JNIEnv.GetMethodID(class_ref, "getOfflineLicenseKeySetId", "()[B");
            // GetArray copies the Java byte array into a managed byte array; TransferLocalRef lets
            // it release the local reference afterwards.
            return (byte[])JNIEnv.GetArray(JNIEnv.CallObjectMethod(Handle, id_getOfflineLicenseKeySetId), JniHandleOwnership.TransferLocalRef, typeof(byte));
        }

        private static Delegate GetQueryKeyStatusHandler()
        {
            if (cb_queryKeyStatus == null)
                cb_queryKeyStatus = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_QueryKeyStatus));
            return cb_queryKeyStatus;
        }

        private static IntPtr n_QueryKeyStatus(IntPtr jnienv, IntPtr native__this)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle turns the managed dictionary into a Java Map handle for the caller.
            return JavaDictionary<string, string>.ToLocalJniHandle(session.QueryKeyStatus());
        }

        public IDictionary<string, string> QueryKeyStatus()
        {
            if (id_queryKeyStatus == IntPtr.Zero)
                id_queryKeyStatus = JNIEnv.GetMethodID(class_ref, "queryKeyStatus", "()Ljava/util/Map;");
            // FromJniHandle wraps the returned Java Map, and TransferLocalRef gives that wrapper
            // ownership of the reference.
            return JavaDictionary<string, string>.FromJniHandle(JNIEnv.CallObjectMethod(Handle, id_queryKeyStatus), JniHandleOwnership.TransferLocalRef);
        }

        private static Delegate GetRelease_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_Handler()
        {
            if (cb_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ == null)
                cb_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_Release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_));
            return cb_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_;
        }

        /// <summary>
        /// Same ownership handling as the acquire entry point, forwarding to Release.
        /// </summary>
        private static void n_Release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var session = GetObject<IDrmSession>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var dispatcher = GetObject<DrmSessionEventListenerEventDispatcher>(native_p0, JniHandleOwnership.DoNotTransfer);
            session.Release(dispatcher);
        }

        public unsafe void Release(DrmSessionEventListenerEventDispatcher p0)
        {
            if (id_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ == IntPtr.Zero)
                id_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_ = JNIEnv.GetMethodID(class_ref, "release", "(Lcom/google/android/exoplayer2/drm/DrmSessionEventListener$EventDispatcher;)V");
            // Packs the dispatcher the same way as Acquire, then calls the Java release method.
            JValue* args = stackalloc JValue[1];
            args[0] = new JValue(p0 == null ? IntPtr.Zero : p0.Handle);
            JNIEnv.CallVoidMethod(Handle, id_release_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_, args);
        }
    }

    /// <summary>
    /// Managed peer of the Java DrmSession$DrmSessionException, the type that Error returns.
    /// </summary>
    [Register("com/google/android/exoplayer2/drm/DrmSession$DrmSessionException", DoNotGenerateAcw = true)]
    public class DrmSessionDrmSessionException : Java.IO.IOException
    {
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/google/android/exoplayer2/drm/DrmSession$DrmSessionException", typeof(DrmSessionDrmSessionException));

        /// <summary>
        /// Taken from _members; unlike the invoker, this type holds no per-instance class
        /// reference, so ThresholdClass returns the same static handle.
        /// </summary>
        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers => _members;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Used to wrap an existing Java exception object; the handle and ownership mode go
        /// straight to the base class.
        /// </summary>
        protected DrmSessionDrmSessionException(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates a new Java exception with the given cause; a null cause becomes a null Java
        /// reference.
        /// </summary>
        [Register(".ctor", "(Ljava/lang/Throwable;)V", "")]
        public unsafe DrmSessionDrmSessionException(Java.Lang.Throwable cause) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // Returns early if the base constructor already bound this wrapper to a Java object,
            // so no second Java instance is created.
            if (Handle != IntPtr.Zero)
                return;

            const string signature = "(Ljava/lang/Throwable;)V";
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(cause == null ? IntPtr.Zero : cause.Handle);
                // StartCreateInstance gets a Java instance for GetType(). SetHandle binds this
                // wrapper to it and takes over the local reference. FinishCreateInstance then
                // completes construction with the same signature and arguments.
                var instance = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
                SetHandle(instance.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance(signature, this, args);
            }
            finally
            {
                // Keeps cause reachable until the Java constructor has used its handle.
                GC.KeepAlive(cause);
            }
        }
    }
}
