/*
 * Wraps a Java result page of releases and extends the paging wrapper. Page, PerPageResults and
 * Total still run through the base class's getters and member table. Releases is read through this
 * class's own table.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk.Models
{
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='ReleaseResults']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/models/ReleaseResults", DoNotGenerateAcw=true)]
	public sealed class ReleaseResults : global::FM.Feed.Android.Playersdk.Models.PageInfo {
		/// <summary>
		/// The new keyword hides the base table, so this constructor and Releases resolve against
		/// the ReleaseResults Java class instead of PageInfo.
		/// </summary>
		internal static new readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/models/ReleaseResults", typeof (ReleaseResults));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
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

		internal ReleaseResults (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='ReleaseResults']/constructor[@name='ReleaseResults' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ReleaseResults () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// This is the same guard as in the base class: creation is skipped when the runtime
			// has already attached a Java object.
			if (Handle != IntPtr.Zero)
				return;

			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='ReleaseResults']/method[@name='getReleases' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Release> Releases {
			[Register ("getReleases", "()Ljava/util/List;", "")]
			get {
				// Each read calls getReleases again and wraps the returned java.util.List as a
				// fresh IList of Release. Callers that read it more than once should keep the
				// result.
				return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Release>.FromJniHandle (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getReleases.()Ljava/util/List;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
