/*
 * Exposes a Java results-page class to .NET so managed code can create one and read its artist
 * list. A static peer-members object, keyed by the Java class name, supplies the class handle, the
 * managed type and the method invokers that the members use. The public constructor creates a new
 * Java object through JNI, while the internal one wraps an existing handle.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;

namespace FM.Feed.Android.Playersdk.Models
{
    /// <summary>
    /// Represents the ArtistResults containing a collection of <see cref="Artist"/>.
    /// </summary>
    [Register("fm/feed/android/playersdk/models/ArtistResults", DoNotGenerateAcw = true)]
    public sealed class ArtistResults : PageInfo
    {
        /// <summary>
        /// A single static instance serves all ArtistResults objects, and its Java class name
        /// matches the one in the Register attribute.
        /// </summary>
        internal static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("fm/feed/android/playersdk/models/ArtistResults", typeof(ArtistResults));

        internal static IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        public override Java.Interop.JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        protected override IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        protected override Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <inheritdoc />
        [Register(".ctor", "()V", "")]
        public unsafe ArtistResults()
            : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
            {
                return;
            }

            Java.Interop.JniObjectReference reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            // The handle has to be set before FinishCreateInstance runs the Java no-argument
            // constructor on this object, and TransferLocalRef gives this object ownership of the
            // local reference.
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        /// <inheritdoc />
        internal ArtistResults(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// Gets the artist list of these results.
        /// </summary>
        /// <returns>The artist list of these results.</returns>
        public unsafe global::System.Collections.Generic.IList<Artist> Artists
        {
            [Register("getArtists", "()Ljava/util/List;", "")]
            get
            {
                // Each read makes a fresh non-virtual JNI call to getArtists and wraps the
                // returned local reference in a new JavaList, which takes ownership of that
                // reference.
                return global::Android.Runtime.JavaList<Artist>.FromJniHandle(_members.InstanceMethods.InvokeNonvirtualObjectMethod("getArtists.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
