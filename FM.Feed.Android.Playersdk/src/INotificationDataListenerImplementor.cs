/*
 * Implements the listener as a Java-backed object that turns each Java callback into a .NET
 * delegate call. A consumer assigns the three handler fields. Each callback then passes the stored
 * sender plus matching event arguments. __IsEmpty reports whether any handler is still assigned.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {
	[global::Android.Runtime.RegisterAttribute ("mono/fm/feed/android/playersdk/NotificationDataListenerImplementor")]
	internal sealed class INotificationDataListenerImplementor : Java.Lang.Object, INotificationDataListener {
		object sender;

		public global::System.EventHandler<global::FM.Feed.Android.Playersdk.ArtWorkChangedEventArgs> OnArtWorkChangedHandler;
		public global::System.EventHandler OnNotificationStyleChangedHandler;
		public global::System.EventHandler OnPendingIntentChangedHandler;

		/// <summary>
		/// Builds the Java peer through its no-argument constructor and takes ownership of the
		/// returned local reference. It then runs that constructor and finally stores the sender.
		/// </summary>
		public INotificationDataListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/NotificationDataListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public void OnArtWorkChanged (global::Android.Graphics.Bitmap p0)
		{
			// Copying the delegate to a local first keeps a handler removed on another thread
			// between the check and the call from causing a null dereference. With no handler, the
			// callback does nothing.
			var __h = OnArtWorkChangedHandler;
			if (__h != null)
				__h.Invoke (sender, new global::FM.Feed.Android.Playersdk.ArtWorkChangedEventArgs (p0));
		}
		public void OnNotificationStyleChanged ()
		{
			var __h = OnNotificationStyleChangedHandler;
			if (__h != null)
				__h.Invoke (sender, new global::System.EventArgs ());
		}
		public void OnPendingIntentChanged ()
		{
			var __h = OnPendingIntentChangedHandler;
			if (__h != null)
				__h.Invoke (sender, new global::System.EventArgs ());
		}

		/// <summary>
		/// Lets a caller tell whether any subscriber is left; a single non-null handler out of the
		/// three makes this false.
		/// </summary>
		internal static bool __IsEmpty (INotificationDataListenerImplementor value)
		{
			return value.OnArtWorkChangedHandler == null && value.OnNotificationStyleChangedHandler == null && value.OnPendingIntentChangedHandler == null;
		}
	}
}
