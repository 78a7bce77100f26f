/*
 * Declares the .NET view of a Java listener interface with three void callbacks: one takes a
 * nullable Bitmap, and two take no arguments. Each Register attribute pairs a Java method name and
 * JNI signature with a handler factory on the invoker class. The runtime uses that factory to
 * route calls made from Java to a .NET implementation of the interface.
 */
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {
	[global::Android.Runtime.RegisterAttribute ("fm/feed/android/playersdk/NotificationDataListener", DoNotGenerateAcw=true)]
	public partial interface INotificationDataListener : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {

		[global::Android.Runtime.Register ("onArtWorkChanged", "(Landroid/graphics/Bitmap;)V", "GetOnArtWorkChanged_Landroid_graphics_Bitmap_Handler:FM.Feed.Android.Playersdk.INotificationDataListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnArtWorkChanged (global::Android.Graphics.Bitmap? p0);

		[global::Android.Runtime.Register ("onNotificationStyleChanged", "()V", "GetOnNotificationStyleChangedHandler:FM.Feed.Android.Playersdk.INotificationDataListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnNotificationStyleChanged ();

		[global::Android.Runtime.Register ("onPendingIntentChanged", "()V", "GetOnPendingIntentChangedHandler:FM.Feed.Android.Playersdk.INotificationDataListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnPendingIntentChanged ();
	}
}
