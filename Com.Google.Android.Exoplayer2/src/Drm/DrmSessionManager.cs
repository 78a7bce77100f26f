/*
 * Exposes two static IDrmSessionManager instances read from static fields of the Java
 * DrmSessionManager type. Each property getter looks up its field by name and type descriptor
 * through the shared peer-member table, then wraps the returned reference as a managed
 * IDrmSessionManager.
 */
using Com.Google.Android.Exoplayer2.Drm;

namespace Com.Google.Android.Exoplayer2.Drm {
    /// <summary>
    /// Use the 'Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager' type.
    /// This class will be removed in a future release.
    /// </summary>
    [global::Android.Runtime.Register ("com/google/android/exoplayer2/drm/DrmSessionManager", DoNotGenerateAcw = true)]
    [global::System.Obsolete("Use the 'Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager' type. This class will be removed in a future release.")]
    public abstract class DrmSessionManager : global::Java.Lang.Object {
        /// <summary>
        /// Peer-member table for the Java DrmSessionManager class. Both getters below resolve their
        /// static fields through it, using "NAME.descriptor" keys.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/google/android/exoplayer2/drm/DrmSessionManager", typeof (DrmSessionManager));

        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot create or derive from
        /// this class; it only holds the static members.
        /// </summary>
        internal DrmSessionManager ()
        {
        }

        /// <summary>
        /// Use 'Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager.DrmUnsupported'.
        /// This class will be removed in a future release.
        /// </summary>
        [global::Android.Runtime.Register ("DRM_UNSUPPORTED")]
        [global::System.Obsolete("Use 'Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager.DrmUnsupported'. This class will be removed in a future release.")]
        public static global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager DrmUnsupported {
            get {
                const string __id = "DRM_UNSUPPORTED.Lcom/google/android/exoplayer2/drm/DrmSessionManager;";
                var __v = _members.StaticFields.GetObjectValue (__id);
                // TransferLocalRef hands the local reference from the field read to the wrapper,
                // which then becomes responsible for releasing it.
                return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager> (__v.Handle, (global::Android.Runtime.JniHandleOwnership) global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// deprecated
        /// </summary>
        [global::System.Obsolete("deprecated")]
        [global::Android.Runtime.Register ("DUMMY")]
        public static global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager Dummy {
            get {
                // Same lookup as DrmUnsupported, keyed on the DUMMY field with the same
                // DrmSessionManager type descriptor.
                const string __id = "DUMMY.Lcom/google/android/exoplayer2/drm/DrmSessionManager;";
                var __v = _members.StaticFields.GetObjectValue (__id);
                return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager> (__v.Handle, (global::Android.Runtime.JniHandleOwnership) global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
