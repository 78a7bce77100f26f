/*
 * Exposes a Java broadcast receiver to .NET: six constant action strings, a forwarded onReceive,
 * and two calls that cancel a notification and set its icons. Its only constructor wraps an
 * existing Java reference, so managed code obtains instances from the Java side rather than
 * creating them. Every call forwards to the Java method named in its id string through the
 * _members table.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using AAMedia = Android.Media;
using Android.Runtime;
using Java.Interop;
using System;
using FM.Feed.Android.Playersdk.Models;

namespace FM.Feed.Android.Playersdk {
    // Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MediaNotificationManager']"
    [global::Android.Runtime.Register ("fm/feed/android/playersdk/MediaNotificationManager", DoNotGenerateAcw=true)]
    public sealed class MediaNotificationManager : global::Android.Content.BroadcastReceiver {

		/// <summary>
		/// Register links each constant to the Java field of the same name, and the string value is
		/// compiled into any caller that uses it; a change on the Java side is not picked up until
		/// callers are rebuilt.
		/// </summary>
		[Register ("ACTION_CANCEL")]
		public const string ActionCancel = (string) "fm.feed.android.playersdk.cancel";

		[Register ("ACTION_DISLIKE")]
		public const string ActionDislike = (string) "fm.feed.android.playersdk.dislike";

		[Register ("ACTION_LIKE")]
		public const string ActionLike = (string) "fm.feed.android.playersdk.like";

		[Register ("ACTION_NEXT")]
		public const string ActionNext = (string) "fm.feed.android.playersdk.next";

		[Register ("ACTION_PAUSE")]
		public const string ActionPause = (string) "fm.feed.android.playersdk.pause";

		[Register ("ACTION_PLAY")]
		public const string ActionPlay = (string) "fm.feed.android.playersdk.play";
		/// <summary>
		/// Exposes the JNI class handle that _members resolved from the receiver's class name.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Every member lookup on a receiver resolves against this class's table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The Java class the runtime compares with the object's own class when choosing how to
		/// dispatch calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Caches method ids for the receiver class; each id string below is resolved in this
		/// table.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/MediaNotificationManager", typeof (MediaNotificationManager));
		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MediaNotificationManager.Companion']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/MediaNotificationManager$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {


			internal static IntPtr class_ref {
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

			/// <summary>
			/// Wraps an existing Java Companion reference under the given ownership transfer.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// The new modifier hides the base type's table, so Companion members resolve against
			/// the nested Java class.
			/// </summary>
			internal static new readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/MediaNotificationManager$Companion", typeof (MediaNotificationManager.Companion));
		}

		/// <summary>
		/// The only constructor wraps an existing Java object, so no new Java receiver is created
		/// from managed code.
		/// </summary>
		internal MediaNotificationManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MediaNotificationManager']/method[@name='cancelNotification' and count(parameter)=0]"
		[Register ("cancelNotification", "()V", "")]
		public unsafe void CancelNotification ()
		{
			const string __id = "cancelNotification.()V";
			// Calls the Java cancelNotification method with no arguments.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MediaNotificationManager']/method[@name='onReceive' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.content.Intent']]"
		[Register ("onReceive", "(Landroid/content/Context;Landroid/content/Intent;)V", "")]
		public override unsafe void OnReceive (global::Android.Content.Context context, global::Android.Content.Intent intent)
		{
			const string __id = "onReceive.(Landroid/content/Context;Landroid/content/Intent;)V";
			// Two slots, context then intent, matching the onReceive signature; a null argument
			// becomes a Java null.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue ((intent == null) ? IntPtr.Zero : ((global::Java.Lang.Object) intent).Handle);
			// Unlike the other calls, this one dispatches virtually on the Java object, so the
			// receiver's own onReceive implementation runs.
			_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MediaNotificationManager']/method[@name='setNotificationIcons' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.NotificationStyle']]"
		[Register ("setNotificationIcons", "(Lfm/feed/android/playersdk/models/NotificationStyle;)V", "")]
		public unsafe void SetNotificationIcons (global::FM.Feed.Android.Playersdk.Models.NotificationStyle ni)
		{
			const string __id = "setNotificationIcons.(Lfm/feed/android/playersdk/models/NotificationStyle;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null style is sent as a Java null reference.
			__args [0] = new JniArgumentValue ((ni == null) ? IntPtr.Zero : ((global::Java.Lang.Object) ni).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}
	}
}
