/*
 * Exposes the Java TrackResults class to managed code as a subclass of PageInfo. Construction and
 * property reads go through the static _members JNI member table. Creating an instance builds a
 * new Java object only when no handle is attached yet. The AudioFiles getter wraps the list
 * returned by Java's getAudioFiles.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk.Models {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='TrackResults']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/models/TrackResults", DoNotGenerateAcw=true)]
	public sealed class TrackResults : global::FM.Feed.Android.Playersdk.Models.PageInfo {
		/// <summary>
		/// Same handle that ThresholdClass returns: the Java class reference held by _members.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		internal TrackResults (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='TrackResults']/constructor[@name='TrackResults' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe TrackResults ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java object is already attached, so no new one is created.
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
			// The handle must be bound to this wrapper before FinishCreateInstance runs the Java
			// constructor against it.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}


		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.AudioFile> AudioFiles {
			[global::Android.Runtime.Register ("getAudioFiles", "()Ljava/util/List;", "")]
			get {
				// The call is non-virtual, and TransferLocalRef gives the local reference to the
				// new list wrapper built on each read.
				return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.AudioFile>.FromJniHandle (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getAudioFiles.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// One table per type, shared by all instances.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/models/TrackResults", typeof (TrackResults));
	}
}
