/*
 * Wraps a Java object that implements the Java MixingAudioPlayer interface so managed code can
 * call it through the IMixingAudioPlayer interface. The constructor checks that the handle is an
 * instance of that interface, then keeps a global reference to the object's runtime class. Each
 * property accessor or method looks up its JNI method ID against that class on first use, caches
 * it per instance, and calls into Java with arguments packed into JValue buffers. The reverse path
 * runs through static n_ callbacks: each turns the incoming Java handle into a managed peer and
 * forwards to the same member on the interface. Dispose releases the cached class reference, after
 * which the method IDs looked up against it should no longer be used.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {

	/// <summary>
	/// DoNotGenerateAcw=true tells the Android build not to emit a Java callable wrapper for this
	/// type, so it binds only to the existing Java interface named in the attribute and never
	/// defines a new Java class.
	/// </summary>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/MixingAudioPlayer", DoNotGenerateAcw=true)]
	internal class IMixingAudioPlayerInvoker : global::Java.Lang.Object, global::FM.Feed.Android.Playersdk.IMixingAudioPlayer {
		/// <summary>
		/// Shared by every instance; it resolves the Java interface type once and reports the
		/// managed peer type used by ThresholdType. java_class_ref reads its class handle from
		/// here.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/MixingAudioPlayer", typeof (IMixingAudioPlayerInvoker));

		/// <summary>
		/// Global reference to the runtime class of the wrapped object, not of the interface. Every
		/// GetMethodID call uses it, so methods resolve on the concrete class. It is zero before
		/// the constructor sets it and after Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Class handle of the interface type itself. Only Validate uses it, to test whether an
		/// arbitrary handle implements the interface before any instance exists.
		/// </summary>
		static IntPtr java_class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returns the shared peer members, so base-class member lookups go through the interface
		/// type rather than this wrapper's own type.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the concrete runtime class held in class_ref, which the base class uses when it
		/// needs the class for non-virtual dispatch.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Reports the managed peer type recorded in _members, not this invoker type.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed object for a Java handle. Depending on transfer, the returned
		/// wrapper may take over ownership of the handle, so callers must not delete the reference
		/// themselves once it is transferred.
		/// </summary>
		public static new global::FM.Feed.Android.Playersdk.IMixingAudioPlayer GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor call, so it fires before the base class wraps the
		/// handle. For a handle whose class does not implement the interface, it throws
		/// InvalidCastException naming the actual Java class and the expected interface, and no
		/// wrapper is created.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new global::System.InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.MixingAudioPlayer"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference at most once. Zeroing it afterwards means a second
		/// Dispose skips the delete instead of releasing the same reference twice. The base
		/// disposal then releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Order matters: Validate checks the handle, the base constructor wraps it according to
		/// transfer, and only then can Handle be used to fetch the object's class.
		/// </summary>
		public IMixingAudioPlayerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. Promoting it to a global reference lets class_ref outlive this call and be
			// used from later calls. The local reference is then deleted so it does not occupy a
			// slot in the local reference table.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (Handle);
			class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed getter path. It is static, so all instances
		/// share one delegate. It is created lazily on the first call to the handler below.
		/// </summary>
		static Delegate cb_getBTrimmingEnabled;
#pragma warning disable 0169
		/// <summary>
		/// Creates the callback delegate once and then returns the cached one. There is no lock, so
		/// two threads racing here may each create a delegate; either result wraps the same method.
		/// </summary>
		static Delegate GetGetBTrimmingEnabledHandler ()
		{
			if (cb_getBTrimmingEnabled == null)
				cb_getBTrimmingEnabled = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_GetBTrimmingEnabled);
			return cb_getBTrimmingEnabled;
		}

		/// <summary>
		/// Entry point used when Java calls getBTrimmingEnabled on a managed implementation.
		/// native__this is borrowed from the caller (DoNotTransfer), so the peer lookup does not
		/// take ownership of the reference, and the call is forwarded to the interface property.
		/// </summary>
		static bool n_GetBTrimmingEnabled (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.BTrimmingEnabled;
		}
#pragma warning restore 0169

		static Delegate cb_setBTrimmingEnabled_Z;
#pragma warning disable 0169
		static Delegate GetSetBTrimmingEnabled_ZHandler ()
		{
			if (cb_setBTrimmingEnabled_Z == null)
				cb_setBTrimmingEnabled_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SetBTrimmingEnabled_Z);
			return cb_setBTrimmingEnabled_Z;
		}

		/// <summary>
		/// Setter counterpart: the Java boolean arrives already converted to a managed bool and is
		/// assigned to the managed implementation's property.
		/// </summary>
		static void n_SetBTrimmingEnabled_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.BTrimmingEnabled = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance method ID caches. IntPtr.Zero means the ID has not been looked up yet; each
		/// accessor resolves its own ID on first use against class_ref.
		/// </summary>
		IntPtr id_getBTrimmingEnabled;
		IntPtr id_setBTrimmingEnabled_Z;
		public unsafe bool BTrimmingEnabled {
			get {
				if (id_getBTrimmingEnabled == IntPtr.Zero)
					id_getBTrimmingEnabled = JNIEnv.GetMethodID (class_ref, "getBTrimmingEnabled", "()Z");
				return JNIEnv.CallBooleanMethod  (Handle, id_getBTrimmingEnabled);
			}
			set {
				if (id_setBTrimmingEnabled_Z == IntPtr.Zero)
					id_setBTrimmingEnabled_Z = JNIEnv.GetMethodID (class_ref, "setBTrimmingEnabled", "(Z)V");
				// One stack-allocated JValue holds the single boolean argument for (Z)V. The
				// buffer lives only for the duration of the call, which is why the property is
				// marked unsafe.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setBTrimmingEnabled_Z, __args);
			}
		}

		static Delegate cb_getCurrentPlay;
#pragma warning disable 0169
		static Delegate GetGetCurrentPlayHandler ()
		{
			if (cb_getCurrentPlay == null)
				cb_getCurrentPlay = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCurrentPlay);
			return cb_getCurrentPlay;
		}

		static IntPtr n_GetCurrentPlay (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The managed result is turned into a new local JNI reference handed back to Java,
			// which then owns it for the rest of the native call.
			return JNIEnv.ToLocalJniHandle (__this.CurrentPlay);
		}
#pragma warning restore 0169

		IntPtr id_getCurrentPlay;
		/// <summary>
		/// Read-only because only a getter is bound for the Java method.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play CurrentPlay {
			get {
				if (id_getCurrentPlay == IntPtr.Zero)
					id_getCurrentPlay = JNIEnv.GetMethodID (class_ref, "getCurrentPlay", "()Lfm/feed/android/playersdk/models/Play;");
				// CallObjectMethod returns a local reference. TransferLocalRef gives it to the
				// returned wrapper, which releases it, so no separate DeleteLocalRef is needed
				// here.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (JNIEnv.CallObjectMethod  (Handle, id_getCurrentPlay), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getCurrentPlayDuration;
#pragma warning disable 0169
		static Delegate GetGetCurrentPlayDurationHandler ()
		{
			if (cb_getCurrentPlayDuration == null)
				cb_getCurrentPlayDuration = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetCurrentPlayDuration);
			return cb_getCurrentPlayDuration;
		}

		static float n_GetCurrentPlayDuration (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.CurrentPlayDuration;
		}
#pragma warning restore 0169

		IntPtr id_getCurrentPlayDuration;
		/// <summary>
		/// Not unsafe because there are no arguments to stackalloc. The ()F signature returns a
		/// Java float directly through CallFloatMethod.
		/// </summary>
		public float CurrentPlayDuration {
			get {
				if (id_getCurrentPlayDuration == IntPtr.Zero)
					id_getCurrentPlayDuration = JNIEnv.GetMethodID (class_ref, "getCurrentPlayDuration", "()F");
				return JNIEnv.CallFloatMethod  (Handle, id_getCurrentPlayDuration);
			}
		}

		static Delegate cb_getCurrentPlayTime;
#pragma warning disable 0169
		static Delegate GetGetCurrentPlayTimeHandler ()
		{
			if (cb_getCurrentPlayTime == null)
				cb_getCurrentPlayTime = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetCurrentPlayTime);
			return cb_getCurrentPlayTime;
		}

		static float n_GetCurrentPlayTime (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.CurrentPlayTime;
		}
#pragma warning restore 0169

		IntPtr id_getCurrentPlayTime;
		/// <summary>
		/// Same pattern as CurrentPlayDuration: a cached ID and a no-argument float call, with no
		/// conversion of the result.
		/// </summary>
		public float CurrentPlayTime {
			get {
				if (id_getCurrentPlayTime == IntPtr.Zero)
					id_getCurrentPlayTime = JNIEnv.GetMethodID (class_ref, "getCurrentPlayTime", "()F");
				return JNIEnv.CallFloatMethod  (Handle, id_getCurrentPlayTime);
			}
		}

		static Delegate cb_getFadeDuration;
#pragma warning disable 0169
		static Delegate GetGetFadeDurationHandler ()
		{
			if (cb_getFadeDuration == null)
				cb_getFadeDuration = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetFadeDuration);
			return cb_getFadeDuration;
		}

		static float n_GetFadeDuration (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.FadeDuration;
		}
#pragma warning restore 0169

		static Delegate cb_setFadeDuration_F;
#pragma warning disable 0169
		static Delegate GetSetFadeDuration_FHandler ()
		{
			if (cb_setFadeDuration_F == null)
				cb_setFadeDuration_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetFadeDuration_F);
			return cb_setFadeDuration_F;
		}

		/// <summary>
		/// The Java float p0 is passed straight to the managed setter. No range check is done here,
		/// so whatever value Java supplies reaches the implementation.
		/// </summary>
		static void n_SetFadeDuration_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.FadeDuration = p0;
		}
#pragma warning restore 0169

		IntPtr id_getFadeDuration;
		IntPtr id_setFadeDuration_F;
		/// <summary>
		/// Float getter and setter with separate cached IDs. The setter packs the value into one
		/// JValue matching the (F)V signature.
		/// </summary>
		public unsafe float FadeDuration {
			get {
				if (id_getFadeDuration == IntPtr.Zero)
					id_getFadeDuration = JNIEnv.GetMethodID (class_ref, "getFadeDuration", "()F");
				return JNIEnv.CallFloatMethod  (Handle, id_getFadeDuration);
			}
			set {
				if (id_setFadeDuration_F == IntPtr.Zero)
					id_setFadeDuration_F = JNIEnv.GetMethodID (class_ref, "setFadeDuration", "(F)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setFadeDuration_F, __args);
			}
		}

		/// <summary>
		/// Same callback-caching pattern as the other properties, here for the event listener
		/// getter.
		/// </summary>
		static Delegate cb_getMEventListener;
#pragma warning disable 0169
		static Delegate GetGetMEventListenerHandler ()
		{
			if (cb_getMEventListener == null)
				cb_getMEventListener = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMEventListener);
			return cb_getMEventListener;
		}

		static IntPtr n_GetMEventListener (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.MEventListener);
		}
#pragma warning restore 0169

		static Delegate cb_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_;
#pragma warning disable 0169
		static Delegate GetSetMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_Handler ()
		{
			if (cb_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_ == null)
				cb_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_);
			return cb_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_;
		}

		/// <summary>
		/// Both the player and the listener argument are borrowed references from Java. Each is
		/// wrapped with DoNotTransfer, so neither is deleted when the managed wrappers are
		/// released.
		/// </summary>
		static void n_SetMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListener p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListener> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.MEventListener = p0;
		}
#pragma warning restore 0169

		IntPtr id_getMEventListener;
		IntPtr id_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_;
		public unsafe global::FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListener MEventListener {
			get {
				if (id_getMEventListener == IntPtr.Zero)
					id_getMEventListener = JNIEnv.GetMethodID (class_ref, "getMEventListener", "()Lfm/feed/android/playersdk/MixingAudioPlayer$EventListener;");
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListener> (JNIEnv.CallObjectMethod  (Handle, id_getMEventListener), JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_ == IntPtr.Zero)
					id_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_ = JNIEnv.GetMethodID (class_ref, "setMEventListener", "(Lfm/feed/android/playersdk/MixingAudioPlayer$EventListener;)V");
				JValue* __args = stackalloc JValue [1];
				// A null listener becomes IntPtr.Zero, so Java receives null. Any other value is
				// cast to Java.Lang.Object to reach its Handle, so an implementation that is not a
				// Java.Lang.Object subclass throws InvalidCastException here.
				__args [0] = new JValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object)value).Handle);
				JNIEnv.CallVoidMethod (Handle, id_setMEventListener_Lfm_feed_android_playersdk_MixingAudioPlayer_EventListener_, __args);
			}
		}

		static Delegate cb_getState;
#pragma warning disable 0169
		static Delegate GetGetStateHandler ()
		{
			if (cb_getState == null)
				cb_getState = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetState);
			return cb_getState;
		}

		static IntPtr n_GetState (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.State);
		}
#pragma warning restore 0169

		static Delegate cb_setState_Lfm_feed_android_playersdk_State_;
#pragma warning disable 0169
		static Delegate GetSetState_Lfm_feed_android_playersdk_State_Handler ()
		{
			if (cb_setState_Lfm_feed_android_playersdk_State_ == null)
				cb_setState_Lfm_feed_android_playersdk_State_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetState_Lfm_feed_android_playersdk_State_);
			return cb_setState_Lfm_feed_android_playersdk_State_;
		}

		/// <summary>
		/// Converts the Java State argument to its managed wrapper without taking ownership, then
		/// assigns it through the interface.
		/// </summary>
		static void n_SetState_Lfm_feed_android_playersdk_State_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::FM.Feed.Android.Playersdk.State p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.State> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.State = p0;
		}
#pragma warning restore 0169

		IntPtr id_getState;
		IntPtr id_setState_Lfm_feed_android_playersdk_State_;
		public unsafe global::FM.Feed.Android.Playersdk.State State {
			get {
				if (id_getState == IntPtr.Zero)
					id_getState = JNIEnv.GetMethodID (class_ref, "getState", "()Lfm/feed/android/playersdk/State;");
				// The returned local reference is transferred to the State wrapper, in the same
				// way as CurrentPlay.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.State> (JNIEnv.CallObjectMethod  (Handle, id_getState), JniHandleOwnership.TransferLocalRef);
			}
			set {
				if (id_setState_Lfm_feed_android_playersdk_State_ == IntPtr.Zero)
					id_setState_Lfm_feed_android_playersdk_State_ = JNIEnv.GetMethodID (class_ref, "setState", "(Lfm/feed/android/playersdk/State;)V");
				JValue* __args = stackalloc JValue [1];
				// Same null-to-zero handling as the listener setter: null clears the Java field,
				// and a non-null value must be a Java.Lang.Object.
				__args [0] = new JValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object)value).Handle);
				JNIEnv.CallVoidMethod (Handle, id_setState_Lfm_feed_android_playersdk_State_, __args);
			}
		}

		static Delegate cb_getVolume;
#pragma warning disable 0169
		static Delegate GetGetVolumeHandler ()
		{
			if (cb_getVolume == null)
				cb_getVolume = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetVolume);
			return cb_getVolume;
		}

		static float n_GetVolume (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.Volume;
		}
#pragma warning restore 0169

		static Delegate cb_setVolume_F;
#pragma warning disable 0169
		static Delegate GetSetVolume_FHandler ()
		{
			if (cb_setVolume_F == null)
				cb_setVolume_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SetVolume_F);
			return cb_setVolume_F;
		}

		/// <summary>
		/// Float volume forwarded unchanged from Java to the managed setter.
		/// </summary>
		static void n_SetVolume_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Volume = p0;
		}
#pragma warning restore 0169

		IntPtr id_getVolume;
		IntPtr id_setVolume_F;
		/// <summary>
		/// Getter and setter share the float marshalling used by FadeDuration. The ()F and (F)V
		/// signatures must match the Java methods' float type.
		/// </summary>
		public unsafe float Volume {
			get {
				if (id_getVolume == IntPtr.Zero)
					id_getVolume = JNIEnv.GetMethodID (class_ref, "getVolume", "()F");
				return JNIEnv.CallFloatMethod  (Handle, id_getVolume);
			}
			set {
				if (id_setVolume_F == IntPtr.Zero)
					id_setVolume_F = JNIEnv.GetMethodID (class_ref, "setVolume", "(F)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (value);
				JNIEnv.CallVoidMethod (Handle, id_setVolume_F, __args);
			}
		}

		static Delegate cb_addAudioAsset_Lfm_feed_android_playersdk_models_Play_;
#pragma warning disable 0169
		static Delegate GetAddAudioAsset_Lfm_feed_android_playersdk_models_Play_Handler ()
		{
			if (cb_addAudioAsset_Lfm_feed_android_playersdk_models_Play_ == null)
				cb_addAudioAsset_Lfm_feed_android_playersdk_models_Play_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AddAudioAsset_Lfm_feed_android_playersdk_models_Play_);
			return cb_addAudioAsset_Lfm_feed_android_playersdk_models_Play_;
		}

		/// <summary>
		/// Wraps the incoming Play handle without taking ownership before passing it to
		/// AddAudioAsset on the managed implementation.
		/// </summary>
		static void n_AddAudioAsset_Lfm_feed_android_playersdk_models_Play_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::FM.Feed.Android.Playersdk.Models.Play p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.AddAudioAsset (p0);
		}
#pragma warning restore 0169

		IntPtr id_addAudioAsset_Lfm_feed_android_playersdk_models_Play_;
		/// <summary>
		/// Passes a Play object to Java. A null p0 is sent as a Java null rather than raising an
		/// error on the managed side; what Java does with null is up to the Java method.
		/// </summary>
		public unsafe void AddAudioAsset (global::FM.Feed.Android.Playersdk.Models.Play p0)
		{
			if (id_addAudioAsset_Lfm_feed_android_playersdk_models_Play_ == IntPtr.Zero)
				id_addAudioAsset_Lfm_feed_android_playersdk_models_Play_ = JNIEnv.GetMethodID (class_ref, "addAudioAsset", "(Lfm/feed/android/playersdk/models/Play;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_addAudioAsset_Lfm_feed_android_playersdk_models_Play_, __args);
		}

		static Delegate cb_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_;
#pragma warning disable 0169
		static Delegate GetCacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_Handler ()
		{
			if (cb_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_ == null)
				cb_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_CacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_);
			return cb_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_;
		}

		/// <summary>
		/// Three arguments arrive from Java: a string handle that is copied into a managed string,
		/// a plain int, and a listener handle wrapped without taking ownership.
		/// </summary>
		static void n_CacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::FM.Feed.Android.Playersdk.ICacheMediaListener p2 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.ICacheMediaListener> (native_p2, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.CacheMedia (p0, p1, p2);
		}
#pragma warning restore 0169

		IntPtr id_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_;
		/// <summary>
		/// Calls cacheMedia with a string, an int and a listener, matching the signature
		/// (Ljava/lang/String;ILfm/.../CacheMediaListener;)V, in that order.
		/// </summary>
		public unsafe void CacheMedia (string p0, int p1, global::FM.Feed.Android.Playersdk.ICacheMediaListener p2)
		{
			if (id_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_ == IntPtr.Zero)
				id_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_ = JNIEnv.GetMethodID (class_ref, "cacheMedia", "(Ljava/lang/String;ILfm/feed/android/playersdk/CacheMediaListener;)V");
			// NewString creates a Java string as a local reference. It has to live until the call
			// returns, so it is deleted only afterwards.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// Three JValue slots, filled in signature order. Swapping any two would pass the wrong
			// type to the Java method.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// A null listener is sent as Java null. Otherwise its Handle is borrowed, and
			// ownership stays with the managed wrapper.
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
			JNIEnv.CallVoidMethod (Handle, id_cacheMedia_Ljava_lang_String_ILfm_feed_android_playersdk_CacheMediaListener_, __args);
			// Releases the temporary string reference so repeated calls do not accumulate local
			// references in the current frame.
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_destroy;
#pragma warning disable 0169
		static Delegate GetDestroyHandler ()
		{
			if (cb_destroy == null)
				cb_destroy = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Destroy);
			return cb_destroy;
		}

		/// <summary>
		/// Forwards a Java destroy call to the managed implementation. There are no arguments to
		/// convert.
		/// </summary>
		static void n_Destroy (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Destroy ();
		}
#pragma warning restore 0169

		IntPtr id_destroy;
		/// <summary>
		/// No-argument void call. It uses the CallVoidMethod overload without an argument array, so
		/// no unsafe buffer is needed. Calling members after this is governed by the Java object,
		/// not by this wrapper.
		/// </summary>
		public void Destroy ()
		{
			if (id_destroy == IntPtr.Zero)
				id_destroy = JNIEnv.GetMethodID (class_ref, "destroy", "()V");
			JNIEnv.CallVoidMethod (Handle, id_destroy);
		}

		static Delegate cb_flush;
#pragma warning disable 0169
		static Delegate GetFlushHandler ()
		{
			if (cb_flush == null)
				cb_flush = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Flush);
			return cb_flush;
		}

		static void n_Flush (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Flush ();
		}
#pragma warning restore 0169

		IntPtr id_flush;
		/// <summary>
		/// Same no-argument pattern as Destroy, invoking the Java flush method on the wrapped
		/// object.
		/// </summary>
		public void Flush ()
		{
			if (id_flush == IntPtr.Zero)
				id_flush = JNIEnv.GetMethodID (class_ref, "flush", "()V");
			JNIEnv.CallVoidMethod (Handle, id_flush);
		}

		static Delegate cb_flushAndIncludeCurrent_Z;
#pragma warning disable 0169
		static Delegate GetFlushAndIncludeCurrent_ZHandler ()
		{
			if (cb_flushAndIncludeCurrent_Z == null)
				cb_flushAndIncludeCurrent_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_FlushAndIncludeCurrent_Z);
			return cb_flushAndIncludeCurrent_Z;
		}

		static void n_FlushAndIncludeCurrent_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.FlushAndIncludeCurrent (p0);
		}
#pragma warning restore 0169

		IntPtr id_flushAndIncludeCurrent_Z;
		/// <summary>
		/// The bool goes through a single JValue to match the (Z)V signature of
		/// flushAndIncludeCurrent.
		/// </summary>
		public unsafe void FlushAndIncludeCurrent (bool p0)
		{
			if (id_flushAndIncludeCurrent_Z == IntPtr.Zero)
				id_flushAndIncludeCurrent_Z = JNIEnv.GetMethodID (class_ref, "flushAndIncludeCurrent", "(Z)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_flushAndIncludeCurrent_Z, __args);
		}

		static Delegate cb_maxSeekableLengthInSeconds;
#pragma warning disable 0169
		static Delegate GetMaxSeekableLengthInSecondsHandler ()
		{
			if (cb_maxSeekableLengthInSeconds == null)
				cb_maxSeekableLengthInSeconds = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_MaxSeekableLengthInSeconds);
			return cb_maxSeekableLengthInSeconds;
		}

		/// <summary>
		/// The Java method name has no get prefix, and it is exposed as a method rather than a
		/// property, so the callback invokes it as a call.
		/// </summary>
		static float n_MaxSeekableLengthInSeconds (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			return __this.MaxSeekableLengthInSeconds ();
		}
#pragma warning restore 0169

		IntPtr id_maxSeekableLengthInSeconds;
		/// <summary>
		/// Returns the Java float from maxSeekableLengthInSeconds unchanged. Its meaning and range
		/// come entirely from the Java side.
		/// </summary>
		public float MaxSeekableLengthInSeconds ()
		{
			if (id_maxSeekableLengthInSeconds == IntPtr.Zero)
				id_maxSeekableLengthInSeconds = JNIEnv.GetMethodID (class_ref, "maxSeekableLengthInSeconds", "()F");
			return JNIEnv.CallFloatMethod  (Handle, id_maxSeekableLengthInSeconds);
		}

		static Delegate cb_pause;
#pragma warning disable 0169
		static Delegate GetPauseHandler ()
		{
			if (cb_pause == null)
				cb_pause = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Pause);
			return cb_pause;
		}

		static void n_Pause (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Pause ();
		}
#pragma warning restore 0169

		IntPtr id_pause;
		/// <summary>
		/// Forwards pause to Java with no arguments. The method ID is cached after the first call.
		/// </summary>
		public void Pause ()
		{
			if (id_pause == IntPtr.Zero)
				id_pause = JNIEnv.GetMethodID (class_ref, "pause", "()V");
			JNIEnv.CallVoidMethod (Handle, id_pause);
		}

		static Delegate cb_play;
#pragma warning disable 0169
		static Delegate GetPlayHandler ()
		{
			if (cb_play == null)
				cb_play = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Play);
			return cb_play;
		}

		static void n_Play (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Play ();
		}
#pragma warning restore 0169

		IntPtr id_play;
		/// <summary>
		/// Forwards play to Java with no arguments. As with every member here, the ID lookup uses
		/// the concrete class in class_ref.
		/// </summary>
		public void Play ()
		{
			if (id_play == IntPtr.Zero)
				id_play = JNIEnv.GetMethodID (class_ref, "play", "()V");
			JNIEnv.CallVoidMethod (Handle, id_play);
		}

		static Delegate cb_prepareTrack_Lfm_feed_android_playersdk_models_Play_;
#pragma warning disable 0169
		static Delegate GetPrepareTrack_Lfm_feed_android_playersdk_models_Play_Handler ()
		{
			if (cb_prepareTrack_Lfm_feed_android_playersdk_models_Play_ == null)
				cb_prepareTrack_Lfm_feed_android_playersdk_models_Play_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_PrepareTrack_Lfm_feed_android_playersdk_models_Play_);
			return cb_prepareTrack_Lfm_feed_android_playersdk_models_Play_;
		}

		static void n_PrepareTrack_Lfm_feed_android_playersdk_models_Play_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			global::FM.Feed.Android.Playersdk.Models.Play p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.PrepareTrack (p0);
		}
#pragma warning restore 0169

		IntPtr id_prepareTrack_Lfm_feed_android_playersdk_models_Play_;
		/// <summary>
		/// Same null-to-zero handling for Play as AddAudioAsset, but it invokes prepareTrack with
		/// the (L...Play;)V signature.
		/// </summary>
		public unsafe void PrepareTrack (global::FM.Feed.Android.Playersdk.Models.Play p0)
		{
			if (id_prepareTrack_Lfm_feed_android_playersdk_models_Play_ == IntPtr.Zero)
				id_prepareTrack_Lfm_feed_android_playersdk_models_Play_ = JNIEnv.GetMethodID (class_ref, "prepareTrack", "(Lfm/feed/android/playersdk/models/Play;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_prepareTrack_Lfm_feed_android_playersdk_models_Play_, __args);
		}

		static Delegate cb_removeCached_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRemoveCached_Ljava_lang_String_Handler ()
		{
			if (cb_removeCached_Ljava_lang_String_ == null)
				cb_removeCached_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RemoveCached_Ljava_lang_String_);
			return cb_removeCached_Ljava_lang_String_;
		}

		static void n_RemoveCached_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// The Java string is copied into a managed string. Because DoNotTransfer is used, the
			// reference stays owned by the Java caller.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RemoveCached (p0);
		}
#pragma warning restore 0169

		IntPtr id_removeCached_Ljava_lang_String_;
		/// <summary>
		/// Creates a temporary Java string for the one argument, calls removeCached, then deletes
		/// the local reference after the call.
		/// </summary>
		public unsafe void RemoveCached (string p0)
		{
			if (id_removeCached_Ljava_lang_String_ == IntPtr.Zero)
				id_removeCached_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "removeCached", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (Handle, id_removeCached_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate cb_seekTo_F;
#pragma warning disable 0169
		static Delegate GetSeekTo_FHandler ()
		{
			if (cb_seekTo_F == null)
				cb_seekTo_F = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, float>) n_SeekTo_F);
			return cb_seekTo_F;
		}

		static void n_SeekTo_F (IntPtr jnienv, IntPtr native__this, float p0)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SeekTo (p0);
		}
#pragma warning restore 0169

		IntPtr id_seekTo_F;
		/// <summary>
		/// The float p0 is passed in one JValue matching (F)V. Any value, including a negative one,
		/// is sent to Java without checking.
		/// </summary>
		public unsafe void SeekTo (float p0)
		{
			if (id_seekTo_F == IntPtr.Zero)
				id_seekTo_F = JNIEnv.GetMethodID (class_ref, "seekTo", "(F)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_seekTo_F, __args);
		}

		static Delegate cb_skip;
#pragma warning disable 0169
		static Delegate GetSkipHandler ()
		{
			if (cb_skip == null)
				cb_skip = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Skip);
			return cb_skip;
		}

		static void n_Skip (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.Skip ();
		}
#pragma warning restore 0169

		IntPtr id_skip;
		/// <summary>
		/// Forwards skip to Java with no arguments. It follows the same lazy ID lookup as the other
		/// void methods.
		/// </summary>
		public void Skip ()
		{
			if (id_skip == IntPtr.Zero)
				id_skip = JNIEnv.GetMethodID (class_ref, "skip", "()V");
			JNIEnv.CallVoidMethod (Handle, id_skip);
		}

		static Delegate cb_skipWithCrossFade;
#pragma warning disable 0169
		static Delegate GetSkipWithCrossFadeHandler ()
		{
			if (cb_skipWithCrossFade == null)
				cb_skipWithCrossFade = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SkipWithCrossFade);
			return cb_skipWithCrossFade;
		}

		static void n_SkipWithCrossFade (IntPtr jnienv, IntPtr native__this)
		{
			global::FM.Feed.Android.Playersdk.IMixingAudioPlayer __this = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayer> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			__this.SkipWithCrossFade ();
		}
#pragma warning restore 0169

		IntPtr id_skipWithCrossFade;
		/// <summary>
		/// No-argument call to skipWithCrossFade. The managed side adds nothing to it, and any
		/// crossfade behaviour lives in the Java implementation.
		/// </summary>
		public void SkipWithCrossFade ()
		{
			if (id_skipWithCrossFade == IntPtr.Zero)
				id_skipWithCrossFade = JNIEnv.GetMethodID (class_ref, "skipWithCrossFade", "()V");
			JNIEnv.CallVoidMethod (Handle, id_skipWithCrossFade);
		}
	}
}
