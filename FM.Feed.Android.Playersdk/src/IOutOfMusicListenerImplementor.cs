/*
 * Adapts a .NET EventHandler to the Java OutOfMusicListener callback: the constructor creates the
 * Java peer, and each onOutOfMusic call from Java raises Handler with the stored sender and empty
 * EventArgs.
 */
using System;
using FM.Feed.Android.Playersdk;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {

	[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/OutOfMusicListenerImplementor")]
	internal sealed partial class IOutOfMusicListenerImplementor : global::Java.Lang.Object, global::FM.Feed.Android.Playersdk.IOutOfMusicListener {

		object sender;

		public IOutOfMusicListenerImplementor (object sender) :
			base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/OutOfMusicListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}
		public System.EventHandler? Handler;
		public void OnOutOfMusic ()
		{
			// Copies Handler to a local so a removal between the null check and the call cannot
			// cause a null invocation.
			var __h = Handler;
			if (__h != null)
				__h (sender, new System.EventArgs ());
		}
		internal static bool __IsEmpty (IOutOfMusicListenerImplementor value)
		{
			return value.Handler == null;
		}
	}
}
