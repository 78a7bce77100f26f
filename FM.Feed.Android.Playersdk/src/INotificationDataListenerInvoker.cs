/*
 * Wraps a Java object that implements the listener interface so .NET code can call it. It also
 * supplies the static entry points that let Java calls reach a .NET implementation. For outbound
 * calls, each Java method ID is looked up on first use against a global reference to the object's
 * class, then invoked through JNI. For inbound calls, a cached native delegate per method finds
 * the managed peer of the Java object and calls the interface method on it. The global class
 * reference is taken in the constructor and released in Dispose.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	[global::Android.Runtime.RegisterAttribute ("fm/feed/android/playersdk/NotificationDataListener", DoNotGenerateAcw=true)]
	internal class INotificationDataListenerInvoker : Java.Lang.Object, INotificationDataListener {
		IntPtr class_ref;

		/// <summary>
		/// This is the class handle of the Java interface type, held by _members; Validate checks
		/// incoming handles against it.
		/// </summary>
		static nint java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override nint ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed listener for a raw JNI handle, applying the given ownership
		/// transfer. It hides the base GetObject so the result is typed as the interface.
		/// </summary>
		public static new global::FM.Feed.Android.Playersdk.INotificationDataListener? GetObject (nint handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.INotificationDataListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor because it is evaluated as the base call's argument. A
		/// handle whose Java object does not implement the interface throws InvalidCastException
		/// naming its actual class, so no wrapper is built around it.
		/// </summary>
		static nint Validate (nint handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref)) {
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.NotificationDataListener"));
			}

			return handle;
		}

		/// <summary>
		/// Deletes the class global reference at most once, because zeroing it afterwards makes a
		/// second Dispose skip the delete.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// The object's class arrives as a local reference. It is promoted to a global one so it
		/// stays valid across calls and threads, and the local one is released at once.
		/// </summary>
		public INotificationDataListenerInvoker (nint handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_onArtWorkChanged_Landroid_graphics_Bitmap_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the JNI-callable delegate on first request and reuses it afterwards; the
		/// Register attribute on the interface names this method.
		/// </summary>
		static Delegate GetOnArtWorkChanged_Landroid_graphics_Bitmap_Handler ()
		{
			if (cb_onArtWorkChanged_Landroid_graphics_Bitmap_ == null)
				cb_onArtWorkChanged_Landroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnArtWorkChanged_Landroid_graphics_Bitmap_);
			return cb_onArtWorkChanged_Landroid_graphics_Bitmap_;
		}

		/// <summary>
		/// Resolves the managed objects for the Java receiver and the Bitmap without taking
		/// ownership of the JNI references, since the caller owns them. A null Java bitmap arrives
		/// as a null argument.
		/// </summary>
		static void n_OnArtWorkChanged_Landroid_graphics_Bitmap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::FM.Feed.Android.Playersdk.INotificationDataListener __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.INotificationDataListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			global::Android.Graphics.Bitmap? p0 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.OnArtWorkChanged (p0);
		}
#pragma warning restore 0169

		IntPtr id_onArtWorkChanged_Landroid_graphics_Bitmap_;
		/// <summary>
		/// The method ID is cached per instance after the first lookup, with zero meaning it has
		/// not been looked up yet. The single Bitmap argument goes into a one-element JValue array
		/// on the stack to match the "(Landroid/graphics/Bitmap;)V" signature.
		/// </summary>
		public unsafe void OnArtWorkChanged (global::Android.Graphics.Bitmap? p0)
		{
			if (id_onArtWorkChanged_Landroid_graphics_Bitmap_ == IntPtr.Zero)
				id_onArtWorkChanged_Landroid_graphics_Bitmap_ = JNIEnv.GetMethodID (class_ref, "onArtWorkChanged", "(Landroid/graphics/Bitmap;)V");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onArtWorkChanged_Landroid_graphics_Bitmap_, __args);
		}

		static Delegate? cb_onNotificationStyleChanged;
#pragma warning disable 0169
		static Delegate GetOnNotificationStyleChangedHandler ()
		{
			if (cb_onNotificationStyleChanged == null)
				cb_onNotificationStyleChanged = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnNotificationStyleChanged);
			return cb_onNotificationStyleChanged;
		}

		/// <summary>
		/// Works the same way as the artwork bridge, but there is no argument to convert.
		/// </summary>
		static void n_OnNotificationStyleChanged (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.INotificationDataListener __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.INotificationDataListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnNotificationStyleChanged ();
		}
#pragma warning restore 0169

		IntPtr id_onNotificationStyleChanged;
		/// <summary>
		/// Looks up the method ID only on the first call, then calls the Java method with no
		/// arguments.
		/// </summary>
		public void OnNotificationStyleChanged ()
		{
			if (id_onNotificationStyleChanged == IntPtr.Zero)
				id_onNotificationStyleChanged = JNIEnv.GetMethodID (class_ref, "onNotificationStyleChanged", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onNotificationStyleChanged);
		}

		static Delegate? cb_onPendingIntentChanged;
#pragma warning disable 0169
		static Delegate GetOnPendingIntentChangedHandler ()
		{
			if (cb_onPendingIntentChanged == null)
				cb_onPendingIntentChanged = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnPendingIntentChanged);
			return cb_onPendingIntentChanged;
		}

		static void n_OnPendingIntentChanged (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.INotificationDataListener __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.INotificationDataListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnPendingIntentChanged ();
		}
#pragma warning restore 0169

		IntPtr id_onPendingIntentChanged;
		public void OnPendingIntentChanged ()
		{
			if (id_onPendingIntentChanged == IntPtr.Zero)
				id_onPendingIntentChanged = JNIEnv.GetMethodID (class_ref, "onPendingIntentChanged", "()V");
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPendingIntentChanged);
		}

		/// <summary>
		/// Binds the Java interface name to this invoker type; java_class_ref, JniPeerMembers and
		/// ThresholdType all read from it.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/NotificationDataListener", typeof (INotificationDataListenerInvoker));
	}
}
