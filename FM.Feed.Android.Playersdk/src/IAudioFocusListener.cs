/*
 * Connects the Java listener type `fm/feed/android/playersdk/AudioFocusListener` to the managed
 * `IAudioFocusListener` interface in both directions. `IAudioFocusListenerInvoker` wraps an
 * existing Java object and calls its methods through JNI. Its static `n_` callbacks go the other
 * way: they take a call arriving from Java, find the managed peer and forward the call to it.
 * `IAudioFocusListenerImplementor` is a Java-registered managed object that turns each listener
 * callback into an `EventHandler` invocation with a stored sender.
 */
using System;
using Android.Runtime;
using Java.Interop;


namespace FM.Feed.Android.Playersdk {
	/// <summary>
	/// <para>Listener for audio focus updates.</para>
	/// </summary>
	/// <java-name>fm/feed/android/playersdk/AudioFocusListener</java-name>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/AudioFocusListener", DoNotGenerateAcw=true)]
	internal class IAudioFocusListenerInvoker : global::Java.Lang.Object, IAudioFocusListener {
		/// <summary>
		/// Read from `_members`. `Validate` uses it to check a handle's type before any peer
		/// exists.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// A global reference to the wrapped object's runtime class, which may be a subclass.
		/// Method IDs are looked up against it, and `Dispose` releases it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the base lookup and returns the managed peer for the handle, typed as the listener
		/// interface. `transfer` decides whether the handle's reference is taken over.
		/// </summary>
		public static new IAudioFocusListener? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAudioFocusListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle of the wrong Java type throws
		/// `InvalidCastException` before any peer is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.AudioFocusListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The field is zeroed after deletion, so a second `Dispose` call does not delete the
			// same global reference twice.
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

	public IAudioFocusListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
	{
				// `GetObjectClass` yields a local reference, which is promoted to a global one so
				// it stays valid outside the current JNI frame. The `finally` block frees the
				// local reference even if `NewGlobalRef` throws.
				var type = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				try {
					this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (type);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (type);
				}
	}

	/// <summary>
	/// One delegate shared by all instances, built on first request by the getter below. The same
	/// pattern repeats for the other two callbacks.
	/// </summary>
	static Delegate? cb_musicPausedDueToAudioFocusLost_Z;
#pragma warning disable 0169
	static Delegate GetMusicPausedDueToAudioFocusLost_ZHandler ()
	{
		if (cb_musicPausedDueToAudioFocusLost_Z == null)
			cb_musicPausedDueToAudioFocusLost_Z = JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr, bool>) n_MusicPausedDueToAudioFocusLost_Z);
		return cb_musicPausedDueToAudioFocusLost_Z;
	}

	/// <summary>
	/// Called from Java. Finds the managed peer of `native__this` without taking ownership of the
	/// handle and forwards the boolean. The `!` assumes a peer is found.
	/// </summary>
	static void n_MusicPausedDueToAudioFocusLost_Z (IntPtr jnienv, IntPtr native__this, bool p0)
	{
		global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.IAudioFocusListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.MusicPausedDueToAudioFocusLost (p0);
	}
#pragma warning restore 0169

	/// <summary>
	/// Cached per instance and looked up once by name and JNI signature. `(Z)V` means one boolean
	/// argument and a void return.
	/// </summary>
	IntPtr id_musicPausedDueToAudioFocusLost_Z;
	public unsafe void MusicPausedDueToAudioFocusLost (bool p0)
	{
		if (id_musicPausedDueToAudioFocusLost_Z == IntPtr.Zero)
			id_musicPausedDueToAudioFocusLost_Z = JNIEnv.GetMethodID (class_ref, "musicPausedDueToAudioFocusLost", "(Z)V");
		// A one-element argument array on the stack holding the boolean, passed to
		// `CallVoidMethod`.
		JValue* __args = stackalloc JValue [1];
		__args [0] = new JValue (p0);
		JNIEnv.CallVoidMethod (Handle, id_musicPausedDueToAudioFocusLost_Z, __args);
	}

	static Delegate? cb_musicWillBeResumedDueToAudioFocusGain;
#pragma warning disable 0169
	static Delegate GetMusicWillBeResumedDueToAudioFocusGainHandler ()
	{
		if (cb_musicWillBeResumedDueToAudioFocusGain == null)
			cb_musicWillBeResumedDueToAudioFocusGain = JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr>) n_MusicWillBeResumedDueToAudioFocusGain);
		return cb_musicWillBeResumedDueToAudioFocusGain;
	}

	static void n_MusicWillBeResumedDueToAudioFocusGain (IntPtr jnienv, IntPtr native__this)
	{
		global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.IAudioFocusListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.MusicWillBeResumedDueToAudioFocusGain ();
	}
#pragma warning restore 0169

	IntPtr id_musicWillBeResumedDueToAudioFocusGain;
	public void MusicWillBeResumedDueToAudioFocusGain ()
	{
		// The signature `()V` takes no arguments, so no argument array is built for this call.
		if (id_musicWillBeResumedDueToAudioFocusGain == IntPtr.Zero)
			id_musicWillBeResumedDueToAudioFocusGain = JNIEnv.GetMethodID (class_ref, "musicWillBeResumedDueToAudioFocusGain", "()V");
		JNIEnv.CallVoidMethod (Handle, id_musicWillBeResumedDueToAudioFocusGain);
	}

	static Delegate? cb_volumeChangedDueToTransientLossOrGain_F;
#pragma warning disable 0169
	static Delegate GetVolumeChangedDueToTransientLossOrGain_FHandler ()
	{
		if (cb_volumeChangedDueToTransientLossOrGain_F == null)
			cb_volumeChangedDueToTransientLossOrGain_F = JNINativeWrapper.CreateDelegate ((global::System.Action<IntPtr, IntPtr, float>) n_VolumeChangedDueToTransientLossOrGain_F);
		return cb_volumeChangedDueToTransientLossOrGain_F;
	}

	static void n_VolumeChangedDueToTransientLossOrGain_F (IntPtr jnienv, IntPtr native__this, float p0)
	{
		global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.IAudioFocusListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!.VolumeChangedDueToTransientLossOrGain (p0);
	}
#pragma warning restore 0169

	IntPtr id_volumeChangedDueToTransientLossOrGain_F;
	public unsafe void VolumeChangedDueToTransientLossOrGain (float p0)
	{
		// `(F)V` means one float argument and a void return. The lookup is cached like the other
		// method IDs.
		if (id_volumeChangedDueToTransientLossOrGain_F == IntPtr.Zero)
			id_volumeChangedDueToTransientLossOrGain_F = JNIEnv.GetMethodID (class_ref, "volumeChangedDueToTransientLossOrGain", "(F)V");
		JValue* __args = stackalloc JValue [1];
		__args [0] = new JValue (p0);
		JNIEnv.CallVoidMethod (Handle, id_volumeChangedDueToTransientLossOrGain_F, __args);
	}

		/// <summary>
		/// Maps the Java type name to this invoker class. `java_class_ref`, `JniPeerMembers` and
		/// `ThresholdType` are all read from it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/AudioFocusListener", typeof (IAudioFocusListenerInvoker));
	}

	/// <summary>
	/// <para>Listener for audio focus updates.</para>
	/// </summary>
	/// <java-name>fm/feed/android/playersdk/AudioFocusListener</java-name>
	[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/AudioFocusListenerImplementor")]
	internal sealed class IAudioFocusListenerImplementor : global::Java.Lang.Object, IAudioFocusListener {
		/// <summary>
		/// Passed as the first argument to every handler. A null given to the constructor is stored
		/// as null, because the `!` only silences the compiler warning.
		/// </summary>
		object sender;

		/// <summary>
		/// `StartCreateInstance` starts the Java object through its no-argument constructor and
		/// hands over a local reference, which the base constructor takes over.
		/// `FinishCreateInstance` then completes construction on that handle.
		/// </summary>
		public IAudioFocusListenerImplementor (object? sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/AudioFocusListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
		this.sender = sender!;
		}

		public EventHandler<MusicPausedDueToAudioFocusLostEventArgs>? MusicPausedDueToAudioFocusLostHandler;
		public void MusicPausedDueToAudioFocusLost (bool p0)
		{
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot cause a null invocation.
			var __h = MusicPausedDueToAudioFocusLostHandler;
			if (__h != null)
				__h (sender, new MusicPausedDueToAudioFocusLostEventArgs (p0));
		}

		public EventHandler? MusicWillBeResumedDueToAudioFocusGainHandler;
		public void MusicWillBeResumedDueToAudioFocusGain ()
		{
			// Always sends a new, empty `EventArgs`, since this callback carries no data.
			var __h = MusicWillBeResumedDueToAudioFocusGainHandler;
			if (__h != null)
				__h (sender, new EventArgs ());
		}

		public EventHandler<VolumeChangedDueToTransientLossOrGainEventArgs>? VolumeChangedDueToTransientLossOrGainHandler;
		public void VolumeChangedDueToTransientLossOrGain (float p0)
		{
			// The float from Java is wrapped in event args unchanged, without checks or scaling.
			var __h = VolumeChangedDueToTransientLossOrGainHandler;
			if (__h != null)
				__h (sender, new VolumeChangedDueToTransientLossOrGainEventArgs (p0));
		}

		/// <summary>
		/// Returns true only when none of the three handlers is attached, for example after every
		/// subscriber has been removed.
		/// </summary>
		internal static bool __IsEmpty (IAudioFocusListenerImplementor value)
		{
			return value.MusicPausedDueToAudioFocusLostHandler == null && value.MusicWillBeResumedDueToAudioFocusGainHandler == null && value.VolumeChangedDueToTransientLossOrGainHandler == null;
		}
	}

}
