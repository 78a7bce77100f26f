/*
 * Lets managed code call a Java object that implements the ads loader provider interface, and lets
 * Java call a managed implementation of it. The invoker wraps a Java handle only after checking
 * that it implements the interface. It holds a global reference to the object's runtime class and
 * looks up the getAdsLoader method ID on first use. A static handler delegate, created once,
 * routes calls from Java into the managed GetAdsLoader, and the interface's Register attribute
 * ties the Java method to that handler.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2.Source
{
	public partial class DefaultMediaSourceFactory 
	{
		[global::Android.Runtime.Register ("com/google/android/exoplayer2/source/DefaultMediaSourceFactory$AdsLoaderProvider", DoNotGenerateAcw=true)]
		internal class IAdsLoaderProviderInvoker : global::Java.Lang.Object, global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory.IAdsLoaderProvider {

			/// <summary>
			/// Static, so one delegate is shared by every instance; it is built on first request by
			/// the handler getter.
			/// </summary>
			private static Delegate cb_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_;

			/// <summary>
			/// Method ID looked up against this instance's class_ref on the first GetAdsLoader
			/// call, then reused.
			/// </summary>
			IntPtr id_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_;

			/// <summary>
			/// Global reference to the wrapped object's runtime class, owned by this invoker and
			/// released in Dispose.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Class handle of the interface itself, used by Validate for the instance-of check.
			/// </summary>
			static IntPtr java_class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				// Returns the runtime class of the wrapped object, not the interface class.
				get { return class_ref; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			public static global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory.IAdsLoaderProvider GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory.IAdsLoaderProvider> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor because it is evaluated in the base call. It throws
			/// InvalidCastException, naming the object's actual Java class, when the handle does
			/// not implement the interface.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "com.google.android.exoplayer2.source.DefaultMediaSourceFactory.AdsLoaderProvider"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// The global reference is deleted and the field zeroed, so a second Dispose does
				// not delete it again.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IAdsLoaderProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference, which is promoted to a global one so
				// it outlives the current native frame; the local reference is then freed at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			static Delegate GetGetAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_Handler ()
			{
				// The delegate is created on first request and wraps n_GetAdsLoader for calls
				// coming from Java.
				if (cb_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_ == null)
					cb_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_);
				return cb_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_;
			}

			static IntPtr n_GetAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				// Both references belong to the Java caller, so they are wrapped with
				// DoNotTransfer and not freed here. The managed result is turned into a new local
				// handle that is returned to Java.
				global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory.IAdsLoaderProvider __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory.IAdsLoaderProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Com.Google.Android.Exoplayer2.MediaItem.AdsConfiguration p0 = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.MediaItem.AdsConfiguration> (native_p0, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle ( __this.GetAdsLoader (p0));
				return __ret;
			}

			public unsafe global::Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoader GetAdsLoader (global::Com.Google.Android.Exoplayer2.MediaItem.AdsConfiguration p0)
			{
				// Resolves the method on the object's runtime class the first time, then reuses
				// the cached ID.
				if (id_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_ == IntPtr.Zero)
					id_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_ = JNIEnv.GetMethodID (class_ref, "getAdsLoader", "(Lcom/google/android/exoplayer2/MediaItem$AdsConfiguration;)Lcom/google/android/exoplayer2/source/ads/AdsLoader;");
				JValue* __args = stackalloc JValue [1];
				// The single argument is the ads configuration; a null value is passed as a null
				// Java reference.
				__args [0] = new JValue (p0);
				// CallObjectMethod invokes the Java implementation, and the returned local
				// reference is handed to the managed wrapper.
				global::Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoader __ret = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoader> (JNIEnv.CallObjectMethod  (Handle, id_getAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_, __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			}

			/// <summary>
			/// Peer member table for the interface's Java class, shared by the invoker's static and
			/// instance members.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/exoplayer2/source/DefaultMediaSourceFactory$AdsLoaderProvider", typeof (IAdsLoaderProviderInvoker));
		}
		/// <java-name>
		/// com/google/android/exoplayer2/source/DefaultMediaSourceFactory$AdsLoaderProvider
		/// </java-name>
		[global::Android.Runtime.Register ("com/google/android/exoplayer2/source/DefaultMediaSourceFactory$AdsLoaderProvider", "", "Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory/IAdsLoaderProviderInvoker")]
		public interface IAdsLoaderProvider : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {
			/// <summary>
			/// The third Register argument names the handler getter on the invoker, which binds a
			/// managed implementation of this method to the Java interface method.
			/// </summary>
			[global::Android.Runtime.Register ("getAdsLoader", "(Lcom/google/android/exoplayer2/MediaItem$AdsConfiguration;)Lcom/google/an" +
				"droid/exoplayer2/source/ads/AdsLoader;", "GetGetAdsLoader_Lcom_google_android_exoplayer2_MediaItem_AdsConfiguration_Handler:Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory/IAdsLoaderProviderInvoker, fenreVio.ExoPlayer")]
			global::Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoader GetAdsLoader (global::Com.Google.Android.Exoplayer2.MediaItem.AdsConfiguration p0);
		}
	}
}
