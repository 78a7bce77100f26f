/*
 * Wraps the Java class fm/feed/android/playersdk/SessionUpdateListener$DefaultImpls through JNI so
 * managed code can call its static onUpdatedSessionAvailable method. The shared _members table
 * resolves that Java class, and both the peer-type overrides and the static call use it. New
 * instances come only from existing Java references, through the internal constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using FM.Feed.Android.Playersdk.Models;

namespace FM.Feed.Android.Playersdk
{
	[global::Android.Runtime.Register("fm/feed/android/playersdk/SessionUpdateListener$DefaultImpls", DoNotGenerateAcw = true)]
	public sealed class SessionUpdateListenerDefaultImpls : global::Java.Lang.Object
	{
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		internal SessionUpdateListenerDefaultImpls (IntPtr javaReference, JniHandleOwnership transfer)
			: base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Created once for the type; the class handle, the peer overrides and the static call all
		/// resolve the Java class through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/SessionUpdateListener$DefaultImpls", typeof (SessionUpdateListenerDefaultImpls));
		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SessionUpdateListener.DefaultImpls']/method[@name='onUpdatedSessionAvailable' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.SessionUpdateListener']]"
		[global::Android.Runtime.Register("onUpdatedSessionAvailable", "(Lfm/feed/android/playersdk/SessionUpdateListener;)V", "")]
		public static unsafe void OnUpdatedSessionAvailable (global::FM.Feed.Android.Playersdk.ISessionUpdateListener _this)
		{
			const string __id = "onUpdatedSessionAvailable.(Lfm/feed/android/playersdk/SessionUpdateListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener becomes a null Java reference; otherwise the cast requires _this
				// to be a Java.Lang.Object, or it throws InvalidCastException.
				__args [0] = new JniArgumentValue ((_this == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _this).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
			}
		}

	}

}
