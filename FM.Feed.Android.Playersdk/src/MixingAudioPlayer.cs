/*
 * Bridges a Java event-listener interface for a mixing audio player into .NET in both directions.
 * IMixingAudioPlayerEventListener declares the six callbacks.
 * IMixingAudioPlayerEventListenerInvoker wraps a Java object that implements the listener, so
 * managed calls reach it through JNI. Its static n_ methods are the entry points Java uses to call
 * a managed implementation: they turn JNI handles into managed peers before dispatching.
 * IMixingAudioPlayerEventListenerImplementor is a Java-visible object that turns each callback
 * into an EventHandler call with a stored sender. The abstract MixingAudioPlayer exposes
 * completion-code constants and a Companion object read from a Java static field.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath interface reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='MixingAudioPlayer.EventListener']"
	[Register ("fm/feed/android/playersdk/MixingAudioPlayer$EventListener", "", "FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListenerInvoker")]
	public partial interface IMixingAudioPlayerEventListener : global::Android.Runtime.IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='MixingAudioPlayer.EventListener']/method[@name='onPlayFailedToPrepare' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Play'] and parameter[2][@type='java.lang.Exception']]"
		[Register ("onPlayFailedToPrepare", "(Lfm/feed/android/playersdk/models/Play;Ljava/lang/Exception;)V", "GetOnPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_Handler:FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnPlayFailedToPrepare (global::FM.Feed.Android.Playersdk.Models.Play? p0, global::Java.Lang.Exception? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='MixingAudioPlayer.EventListener']/method[@name='onPlayItemBeganPlayback' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='fm.feed.android.playersdk.models.Play'] and parameter[3][@type='long']]"
		[Register ("onPlayItemBeganPlayback", "(ILfm/feed/android/playersdk/models/Play;J)V", "GetOnPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_JHandler:FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnPlayItemBeganPlayback (int p0, global::FM.Feed.Android.Playersdk.Models.Play? p1, long p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='MixingAudioPlayer.EventListener']/method[@name='onPlayItemFinishedPlayback' and count(parameter)=3 and parameter[1][@type='fm.feed.android.playersdk.models.Play'] and parameter[2][@type='int'] and parameter[3][@type='java.lang.Exception']]"
		[Register ("onPlayItemFinishedPlayback", "(Lfm/feed/android/playersdk/models/Play;ILjava/lang/Exception;)V", "GetOnPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_Handler:FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnPlayItemFinishedPlayback (global::FM.Feed.Android.Playersdk.Models.Play? p0, int p1, global::Java.Lang.Exception? p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='MixingAudioPlayer.EventListener']/method[@name='onPlayItemReadyForPlayback' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[Register ("onPlayItemReadyForPlayback", "(Lfm/feed/android/playersdk/models/Play;)V", "GetOnPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_Handler:FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnPlayItemReadyForPlayback (global::FM.Feed.Android.Playersdk.Models.Play? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='MixingAudioPlayer.EventListener']/method[@name='onPlayerStateChanged' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.State']]"
		[Register ("onPlayerStateChanged", "(Lfm/feed/android/playersdk/State;)V", "GetOnPlayerStateChanged_Lfm_feed_android_playersdk_State_Handler:FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnPlayerStateChanged (global::FM.Feed.Android.Playersdk.State? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='MixingAudioPlayer.EventListener']/method[@name='onProgressUpdate' and count(parameter)=3 and parameter[1][@type='fm.feed.android.playersdk.models.Play'] and parameter[2][@type='float'] and parameter[3][@type='float']]"
		[Register ("onProgressUpdate", "(Lfm/feed/android/playersdk/models/Play;FF)V", "GetOnProgressUpdate_Lfm_feed_android_playersdk_models_Play_FFHandler:FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListenerInvoker, fenreVio.Feed.FM.Android")]
		void OnProgressUpdate (global::FM.Feed.Android.Playersdk.Models.Play? p0, float p1, float p2);

	}

	/// <summary>
	/// Managed proxy used when a Java object implementing EventListener reaches .NET; every
	/// interface method is forwarded to that Java object by a JNI call on its handle.
	/// </summary>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/MixingAudioPlayer$EventListener", DoNotGenerateAcw=true)]
	internal class IMixingAudioPlayerEventListenerInvoker : global::Java.Lang.Object, IMixingAudioPlayerEventListener {
		/// <summary>
		/// Global reference to the concrete Java class of the wrapped instance; the constructor
		/// takes it and Dispose releases it, and the method IDs below are resolved against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed peer for the handle, reusing one if it already exists; transfer says
		/// whether the caller's JNI reference is handed over to the peer.
		/// </summary>
		public static IMixingAudioPlayerEventListener? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IMixingAudioPlayerEventListener> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base-constructor argument, so a handle whose Java object does not
		/// implement the listener interface throws InvalidCastException before any peer is built;
		/// the message names the actual Java class and the expected interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.MixingAudioPlayer.EventListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deletes the global class reference at most once; clearing it afterwards keeps a
			// repeated Dispose from deleting it twice, and base.Dispose then releases the instance
			// handle.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IMixingAudioPlayerEventListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that dies with the current JNI frame, so it
			// is promoted to a global one and the local copy is deleted at once to keep the
			// local-reference table from growing.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Delegate cache for the Java-to-managed path; the getter named in the interface's
		/// Register attribute returns it when the runtime binds the native method for a managed
		/// implementer.
		/// </summary>
		static Delegate? cb_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate lazily on first request and then returns the same instance,
		/// wrapping the static n_ method with JNINativeWrapper.CreateDelegate so it can serve as
		/// the JNI native implementation.
		/// </summary>
		static Delegate GetOnPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_Handler ()
		{
			if (cb_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_ == null)
				cb_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_);
			return cb_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_;
		}

		/// <summary>
		/// Called from Java with the JNI environment and the Java this; every handle is mapped with
		/// DoNotTransfer because Java still owns those references, and a zero handle maps to null
		/// before the managed implementation is called.
		/// </summary>
		static unsafe void n_OnPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			IMixingAudioPlayerEventListener? __this = global::Java.Lang.Object.GetObject<IMixingAudioPlayerEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::FM.Feed.Android.Playersdk.Models.Play? p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Exception? p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPlayFailedToPrepare (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance JNI method ID, looked up by name and signature on first use; zero means it
		/// has not been resolved yet.
		/// </summary>
		IntPtr id_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_;
		public unsafe void OnPlayFailedToPrepare (global::FM.Feed.Android.Playersdk.Models.Play? p0, global::Java.Lang.Exception? p1)
		{
			if (id_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_ == IntPtr.Zero)
				id_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "onPlayFailedToPrepare", "(Lfm/feed/android/playersdk/models/Play;Ljava/lang/Exception;)V");
			// Arguments are packed in the order of the JNI signature; a null managed argument
			// becomes a null JNI reference, and the exception is cast to Throwable only to reach
			// its Handle.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p1).Handle);
			// The call goes to the Java object's own implementation, so the behaviour is whatever
			// the Java listener defines.
			JNIEnv.CallVoidMethod (Handle, id_onPlayFailedToPrepare_Lfm_feed_android_playersdk_models_Play_Ljava_lang_Exception_, __args);
		}

		/// <summary>
		/// Same lazy delegate cache as above, for the callback whose signature mixes an int, a Play
		/// and a long.
		/// </summary>
		static Delegate? cb_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J;
#pragma warning disable 0169
		static Delegate GetOnPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_JHandler ()
		{
			if (cb_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J == null)
				cb_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr, long>) n_OnPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J);
			return cb_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J;
		}

		/// <summary>
		/// The int and long arrive as plain JNI values and need no mapping; only the Play handle is
		/// turned into a managed peer.
		/// </summary>
		static unsafe void n_OnPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1, long p2)
		{
			IMixingAudioPlayerEventListener? __this = global::Java.Lang.Object.GetObject<IMixingAudioPlayerEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::FM.Feed.Android.Playersdk.Models.Play? p1 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnPlayItemBeganPlayback (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for onPlayItemBeganPlayback, resolved on first call.
		/// </summary>
		IntPtr id_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J;
		public unsafe void OnPlayItemBeganPlayback (int p0, global::FM.Feed.Android.Playersdk.Models.Play? p1, long p2)
		{
			if (id_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J == IntPtr.Zero)
				id_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J = JNIEnv.GetMethodID (class_ref, "onPlayItemBeganPlayback", "(ILfm/feed/android/playersdk/models/Play;J)V");
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (Handle, id_onPlayItemBeganPlayback_ILfm_feed_android_playersdk_models_Play_J, __args);
		}

		/// <summary>
		/// Lazy delegate cache for the finished-playback callback, whose argument order is Play,
		/// int, then exception.
		/// </summary>
		static Delegate? cb_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_;
#pragma warning disable 0169
		static Delegate GetOnPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_Handler ()
		{
			if (cb_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_ == null)
				cb_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OnPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_);
			return cb_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_;
		}

		/// <summary>
		/// Maps the Play and the exception handles without taking ownership; the int p1 is passed
		/// through unchanged.
		/// </summary>
		static unsafe void n_OnPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, IntPtr native_p2)
		{
			IMixingAudioPlayerEventListener? __this = global::Java.Lang.Object.GetObject<IMixingAudioPlayerEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::FM.Feed.Android.Playersdk.Models.Play? p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Java.Lang.Exception? p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.OnPlayItemFinishedPlayback (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for onPlayItemFinishedPlayback.
		/// </summary>
		IntPtr id_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_;
		public unsafe void OnPlayItemFinishedPlayback (global::FM.Feed.Android.Playersdk.Models.Play? p0, int p1, global::Java.Lang.Exception? p2)
		{
			if (id_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_ == IntPtr.Zero)
				id_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "onPlayItemFinishedPlayback", "(Lfm/feed/android/playersdk/models/Play;ILjava/lang/Exception;)V");
			// Slot 1 carries the int by value between the two object references, matching the
			// signature's order.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p2).Handle);
			JNIEnv.CallVoidMethod (Handle, id_onPlayItemFinishedPlayback_Lfm_feed_android_playersdk_models_Play_ILjava_lang_Exception_, __args);
		}

		/// <summary>
		/// Lazy delegate cache for the one-argument ready-for-playback callback.
		/// </summary>
		static Delegate? cb_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_;
#pragma warning disable 0169
		static Delegate GetOnPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_Handler ()
		{
			if (cb_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_ == null)
				cb_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_);
			return cb_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_;
		}

		/// <summary>
		/// Wraps the single Play handle and forwards it to the managed listener.
		/// </summary>
		static unsafe void n_OnPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IMixingAudioPlayerEventListener? __this = global::Java.Lang.Object.GetObject<IMixingAudioPlayerEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::FM.Feed.Android.Playersdk.Models.Play? p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPlayItemReadyForPlayback (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for onPlayItemReadyForPlayback.
		/// </summary>
		IntPtr id_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_;
		public unsafe void OnPlayItemReadyForPlayback (global::FM.Feed.Android.Playersdk.Models.Play? p0)
		{
			if (id_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_ == IntPtr.Zero)
				id_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_ = JNIEnv.GetMethodID (class_ref, "onPlayItemReadyForPlayback", "(Lfm/feed/android/playersdk/models/Play;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_onPlayItemReadyForPlayback_Lfm_feed_android_playersdk_models_Play_, __args);
		}

		/// <summary>
		/// Lazy delegate cache for the state-change callback, which carries a State object.
		/// </summary>
		static Delegate? cb_onPlayerStateChanged_Lfm_feed_android_playersdk_State_;
#pragma warning disable 0169
		static Delegate GetOnPlayerStateChanged_Lfm_feed_android_playersdk_State_Handler ()
		{
			if (cb_onPlayerStateChanged_Lfm_feed_android_playersdk_State_ == null)
				cb_onPlayerStateChanged_Lfm_feed_android_playersdk_State_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnPlayerStateChanged_Lfm_feed_android_playersdk_State_);
			return cb_onPlayerStateChanged_Lfm_feed_android_playersdk_State_;
		}

		/// <summary>
		/// The State handle is mapped to its managed peer type before dispatch.
		/// </summary>
		static unsafe void n_OnPlayerStateChanged_Lfm_feed_android_playersdk_State_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			IMixingAudioPlayerEventListener? __this = global::Java.Lang.Object.GetObject<IMixingAudioPlayerEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::FM.Feed.Android.Playersdk.State? p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.State> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnPlayerStateChanged (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for onPlayerStateChanged.
		/// </summary>
		IntPtr id_onPlayerStateChanged_Lfm_feed_android_playersdk_State_;
		public unsafe void OnPlayerStateChanged (global::FM.Feed.Android.Playersdk.State? p0)
		{
			if (id_onPlayerStateChanged_Lfm_feed_android_playersdk_State_ == IntPtr.Zero)
				id_onPlayerStateChanged_Lfm_feed_android_playersdk_State_ = JNIEnv.GetMethodID (class_ref, "onPlayerStateChanged", "(Lfm/feed/android/playersdk/State;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_onPlayerStateChanged_Lfm_feed_android_playersdk_State_, __args);
		}

		/// <summary>
		/// Lazy delegate cache for the progress callback, which takes a Play and two floats.
		/// </summary>
		static Delegate? cb_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF;
#pragma warning disable 0169
		static Delegate GetOnProgressUpdate_Lfm_feed_android_playersdk_models_Play_FFHandler ()
		{
			if (cb_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF == null)
				cb_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, float, float>) n_OnProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF);
			return cb_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF;
		}

		/// <summary>
		/// The two floats come through as plain values, and only the Play handle needs mapping.
		/// </summary>
		static unsafe void n_OnProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, float p1, float p2)
		{
			IMixingAudioPlayerEventListener? __this = global::Java.Lang.Object.GetObject<IMixingAudioPlayerEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::FM.Feed.Android.Playersdk.Models.Play? p0 = global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.OnProgressUpdate (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached method ID for onProgressUpdate.
		/// </summary>
		IntPtr id_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF;
		public unsafe void OnProgressUpdate (global::FM.Feed.Android.Playersdk.Models.Play? p0, float p1, float p2)
		{
			if (id_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF == IntPtr.Zero)
				id_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF = JNIEnv.GetMethodID (class_ref, "onProgressUpdate", "(Lfm/feed/android/playersdk/models/Play;FF)V");
			// FF in the signature stands for the two float slots that follow the Play reference.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (Handle, id_onProgressUpdate_Lfm_feed_android_playersdk_models_Play_FF, __args);
		}

		/// <summary>
		/// Describes the Java interface type itself; Validate uses its class handle to check
		/// incoming instances.
		/// </summary>
		internal static new readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/MixingAudioPlayer$EventListener", typeof (IMixingAudioPlayerEventListenerInvoker));
		/// <summary>
		/// The interface class, as opposed to class_ref, which is the concrete class of the wrapped
		/// object.
		/// </summary>
		static IntPtr java_class_ref => _members.JniPeerType.PeerReference.Handle;
		public override global::Java.Interop.JniPeerMembers? JniPeerMembers => _members;
		/// <summary>
		/// Reports the concrete class captured in the constructor to the Java.Lang.Object base,
		/// paired with the managed type from _members.
		/// </summary>
		protected override IntPtr ThresholdClass => class_ref;
		protected override global::System.Type ThresholdType => _members.ManagedPeerType;
	}

	/// <summary>
	/// Java-callable object that implements the listener by raising .NET events; each callback
	/// reads one handler field and invokes it with the stored sender.
	/// </summary>
	[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/MixingAudioPlayer_EventListenerImplementor")]
	internal sealed class IMixingAudioPlayerEventListenerImplementor : global::Java.Lang.Object, IMixingAudioPlayerEventListener {
		/// <summary>
		/// Object passed as the sender argument of every handler; it is set once in the
		/// constructor.
		/// </summary>
		object sender;

		/// <summary>
		/// The Java instance is created in two steps: StartCreateInstance supplies the handle that
		/// the base takes over as a local reference, and FinishCreateInstance then runs the
		/// no-argument Java constructor on that bound handle.
		/// </summary>
		public IMixingAudioPlayerEventListenerImplementor (object sender) : base (
			global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/MixingAudioPlayer_EventListenerImplementor", "()V"),
			JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			// Assigned after the Java constructor has run, so it is set before any later callback
			// reads it.
			this.sender = sender;
		}

#pragma warning disable 0169
		/// <summary>
		/// Public delegate field; subscribers combine into it, and null means no subscriber, in
		/// which case the callback does nothing.
		/// </summary>
		public EventHandler<PlayFailedToPrepareEventArgs>? OnPlayFailedToPrepareHandler;
#pragma warning restore 0169

		public void OnPlayFailedToPrepare (global::FM.Feed.Android.Playersdk.Models.Play? p0, global::Java.Lang.Exception? p1)
		{
			// Copying the field into a local before the null check means a handler removed between
			// the check and the call cannot cause a NullReferenceException.
			global::System.EventHandler<PlayFailedToPrepareEventArgs>? handler = this.OnPlayFailedToPrepareHandler;
			if (handler != null)
				handler (this.sender, new global::FM.Feed.Android.Playersdk.PlayFailedToPrepareEventArgs (p0, p1));
		}

#pragma warning disable 0169
		/// <summary>
		/// Handler for the began-playback callback; null means the event is ignored.
		/// </summary>
		public EventHandler<MixingAudioPlayerPlaybackBeganEventArgs>? OnPlayItemBeganPlaybackHandler;
#pragma warning restore 0169

		public void OnPlayItemBeganPlayback (int p0, global::FM.Feed.Android.Playersdk.Models.Play? p1, long p2)
		{
			// Same local-copy pattern; all three values go into
			// MixingAudioPlayerPlaybackBeganEventArgs in their original order.
			global::System.EventHandler<MixingAudioPlayerPlaybackBeganEventArgs>? handler = this.OnPlayItemBeganPlaybackHandler;
			if (handler != null)
				handler (this.sender, new global::FM.Feed.Android.Playersdk.MixingAudioPlayerPlaybackBeganEventArgs (p0, p1, p2));
		}

#pragma warning disable 0169
		/// <summary>
		/// Handler for the finished-playback callback.
		/// </summary>
		public EventHandler<PlayItemFinishedPlaybackEventArgs>? OnPlayItemFinishedPlaybackHandler;
#pragma warning restore 0169

		public void OnPlayItemFinishedPlayback (global::FM.Feed.Android.Playersdk.Models.Play? p0, int p1, global::Java.Lang.Exception? p2)
		{
			// Forwards the Play, the int and the possibly null exception unchanged.
			global::System.EventHandler<PlayItemFinishedPlaybackEventArgs>? handler = this.OnPlayItemFinishedPlaybackHandler;
			if (handler != null)
				handler (this.sender, new global::FM.Feed.Android.Playersdk.PlayItemFinishedPlaybackEventArgs (p0, p1, p2));
		}

#pragma warning disable 0169
		/// <summary>
		/// Handler for the ready-for-playback callback.
		/// </summary>
		public EventHandler<PlayItemReadyForPlaybackEventArgs>? OnPlayItemReadyForPlaybackHandler;
#pragma warning restore 0169

		public void OnPlayItemReadyForPlayback (global::FM.Feed.Android.Playersdk.Models.Play? p0)
		{
			global::System.EventHandler<PlayItemReadyForPlaybackEventArgs>? handler = this.OnPlayItemReadyForPlaybackHandler;
			if (handler != null)
				handler (this.sender, new global::FM.Feed.Android.Playersdk.PlayItemReadyForPlaybackEventArgs (p0));
		}

#pragma warning disable 0169
		/// <summary>
		/// Handler for the state-change callback.
		/// </summary>
		public EventHandler<MixingAudioPlayerPlayerStateChangedEventArgs>? OnPlayerStateChangedHandler;
#pragma warning restore 0169

		public void OnPlayerStateChanged (global::FM.Feed.Android.Playersdk.State? p0)
		{
			global::System.EventHandler<MixingAudioPlayerPlayerStateChangedEventArgs>? handler = this.OnPlayerStateChangedHandler;
			if (handler != null)
				handler (this.sender, new global::FM.Feed.Android.Playersdk.MixingAudioPlayerPlayerStateChangedEventArgs (p0));
		}

#pragma warning disable 0169
		/// <summary>
		/// Handler for the progress callback; it receives the Play and both floats.
		/// </summary>
		public EventHandler<MixingAudioPlayerProgressUpdateEventArgs>? OnProgressUpdateHandler;
#pragma warning restore 0169

		public void OnProgressUpdate (global::FM.Feed.Android.Playersdk.Models.Play? p0, float p1, float p2)
		{
			global::System.EventHandler<MixingAudioPlayerProgressUpdateEventArgs>? handler = this.OnProgressUpdateHandler;
			if (handler != null)
				handler (this.sender, new global::FM.Feed.Android.Playersdk.MixingAudioPlayerProgressUpdateEventArgs (p0, p1, p2));
		}

		/// <summary>
		/// True only when all six handler fields are null; with a single subscriber left on any one
		/// event it returns false.
		/// </summary>
		internal static bool __IsEmpty (IMixingAudioPlayerEventListenerImplementor value)
		{
			return value.OnPlayFailedToPrepareHandler == null && value.OnPlayItemBeganPlaybackHandler == null && value.OnPlayItemFinishedPlaybackHandler == null && value.OnPlayItemReadyForPlaybackHandler == null && value.OnPlayerStateChangedHandler == null && value.OnProgressUpdateHandler == null;
		}

	}

	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/MixingAudioPlayer", DoNotGenerateAcw=true)]
	public abstract class MixingAudioPlayer : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer']/field[@name='PLAY_COMPLETION_ERROR']"
		[Register ("PLAY_COMPLETION_ERROR")]
		public const int PlayCompletionError = 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer']/field[@name='PLAY_COMPLETION_FLUSHED']"
		[Register ("PLAY_COMPLETION_FLUSHED")]
		public const int PlayCompletionFlushed = 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer']/field[@name='PLAY_COMPLETION_REACHED_END']"
		[Register ("PLAY_COMPLETION_REACHED_END")]
		public const int PlayCompletionReachedEnd = 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer']/field[@name='PLAY_COMPLETION_SKIPPED']"
		[Register ("PLAY_COMPLETION_SKIPPED")]
		public const int PlayCompletionSkipped = 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer']/field[@name='Companion']"
		[Register ("Companion")]
		public static global::FM.Feed.Android.Playersdk.MixingAudioPlayerCompanion Companion {
			// Reads the Java static field again on every access instead of caching the peer.
			get {
				// The id has the form "field name.JNI type", which _members uses to find the
				// static field.
				const string __id = "Companion.Lfm/feed/android/playersdk/MixingAudioPlayer$Companion;";
				// The local reference returned by the field read is handed to the peer with
				// TransferLocalRef, and the result is asserted non-null.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.MixingAudioPlayerCompanion> (_members.StaticFields.GetObjectValue (__id).Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// The only constructor is internal, so code outside this assembly cannot derive from or
		/// create the class; instances exist only as wrappers of Java objects.
		/// </summary>
		internal MixingAudioPlayer ()
		{
		}

		/// <summary>
		/// Peer description of the Java class, used here only for the static field lookup in
		/// Companion.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/MixingAudioPlayer", typeof (MixingAudioPlayer));
	}
}
