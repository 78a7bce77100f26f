/*
 * Binds the Java class named in its registration to a sealed managed peer that extends PageInfo,
 * so managed code can create or wrap that Java object and read its play lists over JNI. Every
 * member goes through the shared _members table, which resolves the Java class and its methods.
 */
using System.Collections.Generic;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk.Models
{
    [global::Android.Runtime.RegisterAttribute("fm/feed/android/playersdk/models/PlaylistResults", DoNotGenerateAcw = true)]
    public sealed class PlaylistResults : PageInfo
    {
        internal static new nint class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        protected override nint ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java object; transfer says whether this peer takes over the given
        /// reference.
        /// </summary>
        internal PlaylistResults(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        [global::Android.Runtime.RegisterAttribute (".ctor", "()V", "")]
        public unsafe PlaylistResults () : base (global::System.IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
        {
            // A handle already set here means the Java object exists, so a second one must not be
            // created.
            if (((global::Java.Lang.Object) this).Handle != global::System.IntPtr.Zero)
                return;

            // The Java no-argument constructor runs in two steps, and FinishCreateInstance must
            // follow StartCreateInstance; this peer takes over the returned local reference.
            SetHandle (_members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null).Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        public unsafe  System.Collections.Generic.IList<PlayList> PlayLists {
            [global::Android.Runtime.RegisterAttribute ("getPlayLists", "()Ljava/util/List;", "")]
            get {
                const string __id = "getPlayLists.()Ljava/util/List;";
                // Each read calls the Java getter again, skipping overrides, and wraps the
                // returned list.
                return global::Android.Runtime.JavaList<PlayList>.FromJniHandle (_members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
        internal static new readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/models/PlaylistResults", typeof (PlaylistResults));
    }
}
