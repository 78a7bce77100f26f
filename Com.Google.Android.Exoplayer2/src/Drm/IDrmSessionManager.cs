/*
 * Connects the Java DrmSessionManager interface to .NET. Prepare and Release have default bodies
 * that call the Java methods of the same name on the object's peer, and each has a cached delegate
 * and a static n_ entry point so Java calls reach managed implementations. AcquireSession and
 * GetExoMediaCryptoType have no body, so every managed implementation must supply them. A static
 * property also returns the object from the Java static method getDummyDrmSessionManager.
 */
using System;
using Android.OS;
using Android.Runtime;
using Com.Google.Android.Exoplayer2;
using Java.Interop;
using Java.Lang;

namespace Com.Google.Android.Exoplayer2.Drm {

    [global::Android.Runtime.RegisterAttribute("com/google/android/exoplayer2/drm/DrmSessionManager", "", "Com.Google.Android.Exoplayer2.Drm.IDrmSessionManagerInvoker")]
    public interface IDrmSessionManager : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Member table for the Java interface. The static property and both default methods use it
        /// to resolve method IDs by "name.signature".
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("com/google/android/exoplayer2/drm/DrmSessionManager", typeof(IDrmSessionManager), true);

        [global::System.Obsolete ("deprecated")]
        public static unsafe global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager DummyDrmSessionManager {
            [global::Android.Runtime.Register ("getDummyDrmSessionManager", "()Lcom/google/android/exoplayer2/drm/DrmSessionManager;", "")]
            get {
                const string __id = "getDummyDrmSessionManager.()Lcom/google/android/exoplayer2/drm/DrmSessionManager;";
                // A static call with no arguments, so null is passed as the argument pointer.
                var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
                // TransferLocalRef gives the returned local reference to the wrapper, which
                // releases it.
                return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate? cb_prepare;
#pragma warning disable 0169
        /// <summary>
        /// Found through the connector string in Prepare's Register attribute. On the first call it
        /// creates the delegate for n_Prepare with the no-argument void marshal type, and it reuses
        /// that delegate afterwards.
        /// </summary>
        static Delegate GetPrepareHandler ()
        {
            if (cb_prepare == null)
                cb_prepare = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Prepare);
            return cb_prepare;
        }

        static void n_Prepare (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer keeps ownership of native__this with the Java caller; the call then
            // reaches the managed Prepare.
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Prepare ();
        }
#pragma warning restore 0169

        /// <summary>
        /// Unlike Prepare and Release, the connector here names a handler on
        /// IDrmSessionManagerInvoker, so Java calls of acquireSession are routed through that type.
        /// </summary>
        [global::Android.Runtime.Register ("acquireSession", "(Landroid/os/Looper;Lcom/google/android/exoplayer2/drm/DrmSessionEventListener$EventDispatcher;Lcom/google/android/exoplayer2/Format;)Lcom/google/android/exoplayer2/drm/DrmSession;", "GetAcquireSession_Landroid_os_Looper_Lcom_google_android_exoplayer2_drm_DrmSessionEventListener_EventDispatcher_Lcom_google_android_exoplayer2_Format_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionManagerInvoker, fenreVio.ExoPlayer")]
        Com.Google.Android.Exoplayer2.Drm.IDrmSession? AcquireSession (global::Android.OS.Looper? p0, DrmSessionEventListenerEventDispatcher? p1, global::Com.Google.Android.Exoplayer2.Format? p2);

        [global::Android.Runtime.Register ("getExoMediaCryptoType", "(Lcom/google/android/exoplayer2/Format;)Ljava/lang/Class;", "GetGetExoMediaCryptoType_Lcom_google_android_exoplayer2_Format_Handler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionManagerInvoker, fenreVio.ExoPlayer")]
        Java.Lang.Class? GetExoMediaCryptoType (global::Com.Google.Android.Exoplayer2.Format? p0);

        static Delegate? cb_release;
#pragma warning disable 0169
        /// <summary>
        /// Same lazy delegate creation as GetPrepareHandler, here for release.
        /// </summary>
        static Delegate GetReleaseHandler ()
        {
            if (cb_release == null)
                cb_release = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Release);
            return cb_release;
        }

        static void n_Release (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Release ();
        }
#pragma warning restore 0169

        [global::Android.Runtime.Register ("prepare", "()V", "GetPrepareHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager, fenreVio.ExoPlayer")]
        public unsafe void Prepare ()
        {
            const string __id = "prepare.()V";
            // There are no arguments, so null is passed as the argument pointer. Virtual dispatch
            // runs the Java class's own prepare.
            _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
        }

        [global::Android.Runtime.Register ("release", "()V", "GetReleaseHandler:Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager, fenreVio.ExoPlayer")]
        public unsafe void Release ()
        {
            const string __id = "release.()V";
            // Same call shape as Prepare, invoking the Java release with no arguments.
            _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
        }
    }
}
