/*
 * Wraps a Java paging-metadata object for .NET for Android. A static JNI member table resolves the
 * Java class. The constructor either creates the Java instance or adopts one that already exists.
 * Each property calls a Java getter through JNI on every read, and nothing is cached on the
 * managed side.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk.Models
{
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='PageInfo']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/models/PageInfo", DoNotGenerateAcw=true)]
	public class PageInfo : global::Java.Lang.Object {
		/// <summary>
		/// Cached lookup of the Java class and its method IDs by JNI name. The constructor and
		/// every getter below go through it, and a subclass declares its own table.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/models/PageInfo", typeof (PageInfo));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this class's Java handle and managed type to the runtime. A subclass overrides
		/// this and ThresholdType together so that the pair matches its own member table.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Adopts an existing Java reference. The transfer argument tells whether the wrapper takes
		/// ownership of that handle.
		/// </summary>
		protected PageInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='PageInfo']/constructor[@name='PageInfo' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe PageInfo () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already present when the runtime builds this wrapper for an object that
			// was created on the Java side. In that case no second Java object is made.
			if (Handle != IntPtr.Zero)
				return;

			var __o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The new local reference must be attached before FinishCreateInstance runs the Java
			// no-argument constructor on it.
			SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='PageInfo']/method[@name='getPage' and count(parameter)=0]"
		public unsafe global::Java.Lang.Integer Page {
			[Register ("getPage", "()Ljava/lang/Integer;", "")]
			get {
				// Calls getPage without virtual dispatch and wraps the returned local reference as
				// a boxed Java Integer. A null from Java stays null here rather than becoming
				// zero.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getPage.()Ljava/lang/Integer;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='PageInfo']/method[@name='getPerPageResults' and count(parameter)=0]"
		public unsafe global::Java.Lang.Integer PerPageResults {
			[Register ("getPerPageResults", "()Ljava/lang/Integer;", "")]
			get {
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getPerPageResults.()Ljava/lang/Integer;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='PageInfo']/method[@name='getTotal' and count(parameter)=0]"
		public unsafe global::Java.Lang.Integer Total {
			[Register ("getTotal", "()Ljava/lang/Integer;", "")]
			get {
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getTotal.()Ljava/lang/Integer;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
