/*
 * Maps a Java listener interface to a managed interface with three void callbacks. Each Register
 * attribute ties a member to its Java name and JNI signature, and to the handler method on the
 * invoker type named on the interface.
 */
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {
	[Register ("fm/feed/android/playersdk/NotificationDataListener", "", "FM.Feed.Android.Playersdk.INotificationDataListenerInvoker")]
	public interface INotificationDataListener : global::Android.Runtime.IJavaObject {

		/// <summary>
		/// The signature "(Landroid/graphics/Bitmap;)V" means one Bitmap argument and no return
		/// value.
		/// </summary>
		[Register ("onArtWorkChanged", "(Landroid/graphics/Bitmap;)V", "GetOnArtWorkChanged_Landroid_graphics_Bitmap_Handler:FM.Feed.Android.Playersdk.INotificationDataListenerInvoker, fenreVio.IxnoLor.Android")]
		void OnArtWorkChanged (global::Android.Graphics.Bitmap p0);

		[Register ("onNotificationStyleChanged", "()V", "GetOnNotificationStyleChangedHandler:FM.Feed.Android.Playersdk.INotificationDataListenerInvoker, fenreVio.IxnoLor.Android")]
		void OnNotificationStyleChanged ();

		[Register ("onPendingIntentChanged", "()V", "GetOnPendingIntentChangedHandler:FM.Feed.Android.Playersdk.INotificationDataListenerInvoker, fenreVio.IxnoLor.Android")]
		void OnPendingIntentChanged ();
	}
}
