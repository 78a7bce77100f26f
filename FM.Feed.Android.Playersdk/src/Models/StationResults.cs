/*
 * Binds a Java class from the player SDK's models package to a managed type, so C# code can create
 * instances and read their station list through JNI. One static peer-members table, keyed by the
 * Java class name, supplies the class handle, the peer type and the method lookups that every
 * member uses. The constructor creates the Java object and then attaches it to this wrapper. The
 * Stations getter calls the Java getter and wraps the list it returns.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk.Models {

	[Register ("fm/feed/android/playersdk/models/StationResults", DoNotGenerateAcw=true)]
	public sealed class StationResults : global::FM.Feed.Android.Playersdk.Models.PageInfo {

		internal new static IntPtr class_ref {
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

		internal StationResults (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		internal new static readonly JniPeerMembers _members =  new XAPeerMembers ("fm/feed/android/playersdk/models/StationResults", typeof (StationResults));
		
		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='StationResults']/constructor[@name='StationResults' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe StationResults () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer is already attached, so no second Java object is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// TransferLocalRef hands the new local JNI reference to this wrapper, which takes
				// ownership of it.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='StationResults']/method[@name='getStations' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> Stations {
			[Register ("getStations", "()Ljava/util/List;", "")]
			get {
				const string __id = "getStations.()Ljava/util/List;";
				try {
					// Calls the Java getStations implementation directly, without virtual
					// dispatch.
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					// Wraps the returned local reference as a typed Station list and takes
					// ownership of that reference.
					return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

	}
}
