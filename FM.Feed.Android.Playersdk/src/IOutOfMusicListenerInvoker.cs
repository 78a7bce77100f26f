/*
 * Wraps a Java object that implements OutOfMusicListener so .NET code can call it, and supplies
 * the native callback that routes Java calls to a managed implementation. The constructor checks
 * the handle's type and keeps a global reference to its Java class, which the method ID lookup and
 * ThresholdClass use and Dispose releases. n_OnOutOfMusic, obtained through
 * GetOnOutOfMusicHandler, resolves the managed peer and calls its OnOutOfMusic.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {

	// Metadata.xml XPath interface reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='OutOfMusicListener']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/OutOfMusicListener", DoNotGenerateAcw=true)]
	internal partial class IOutOfMusicListenerInvoker : global::Java.Lang.Object, global::FM.Feed.Android.Playersdk.IOutOfMusicListener {

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/OutOfMusicListener", typeof (IOutOfMusicListenerInvoker));

		public static global::FM.Feed.Android.Playersdk.IOutOfMusicListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IOutOfMusicListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Rejects handles whose Java object is not an OutOfMusicListener with
			// InvalidCastException, before the base constructor takes ownership of the handle.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.OutOfMusicListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IOutOfMusicListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference, which is valid only during the current
			// native frame, so it is promoted to a global one and the local reference is freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_onOutOfMusic;
#pragma warning disable 0169
		static Delegate GetOnOutOfMusicHandler ()
		{
			// Creates the wrapped delegate on the first request and returns the same cached
			// delegate afterwards.
			if (cb_onOutOfMusic is null)
				cb_onOutOfMusic = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnOutOfMusic);
			return cb_onOutOfMusic;
		}

		static void n_OnOutOfMusic (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IOutOfMusicListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnOutOfMusic ();
		}
#pragma warning restore 0169

		IntPtr id_onOutOfMusic;
		public void OnOutOfMusic ()
		{
			// The method ID is looked up once per instance against class_ref and cached for later
			// calls.
			if (id_onOutOfMusic == IntPtr.Zero)
				id_onOutOfMusic = JNIEnv.GetMethodID (class_ref, "onOutOfMusic", "()V");
			JNIEnv.CallVoidMethod  (Handle, id_onOutOfMusic);
		}

		private IntPtr class_ref;
		// XAJavaInterop1 - Static bridge for Java.Lang.Object<T> subclasses
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		private static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
	}
}
