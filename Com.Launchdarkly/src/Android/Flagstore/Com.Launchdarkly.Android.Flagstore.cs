/*
 * Lets managed code call Java objects that implement the Java FlagStoreManager and FlagUpdate
 * interfaces through JNI, and lets Java call back into managed implementations of the same
 * interfaces. Each invoker's constructor checks that the handle is an instance of the interface,
 * then keeps a global reference to the object's concrete class, which every method-ID lookup uses
 * and Dispose releases. For each interface method, the public instance member looks up and caches
 * its JNI method ID on first use, marshals arguments and calls into Java. The static n_ callbacks
 * go the other way: they resolve the managed implementation from the Java handle, convert
 * arguments, and return results as new local references. The Get…Handler methods build each
 * callback delegate once and cache it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;

namespace Com.Launchdarkly.Android.Flagstore
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.android.flagstore']/interface[@name='FlagStoreManager']"
	[global::Android.Runtime.Register ("com/launchdarkly/android/flagstore/FlagStoreManager", DoNotGenerateAcw=true)]
	internal class IFlagStoreManagerInvoker : global::Java.Lang.Object, IFlagStoreManager {
		/// <summary>
		/// Peer-member table bound to the Java interface name; java_class_ref, JniPeerMembers and
		/// ThresholdType all read from it.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/android/flagstore/FlagStoreManager", typeof (IFlagStoreManagerInvoker));

		/// <summary>
		/// Handle of the interface class itself, used only by Validate for the instance check;
		/// unlike class_ref it is not the wrapped object's concrete class.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Global reference to the wrapped object's concrete class. It is set in the constructor
		/// and cleared in Dispose, and every GetMethodID call below resolves against it, so no
		/// method can be called after Dispose.
		/// </summary>
		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Returns the managed wrapper for the handle; transfer states whether the caller's
		/// reference is handed over or only borrowed.
		/// </summary>
		public static IFlagStoreManager? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IFlagStoreManager> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base-constructor argument, so a handle of the wrong type throws
		/// InvalidCastException, naming the actual Java class, before any wrapper state exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.launchdarkly.android.flagstore.FlagStoreManager"));
			return handle;
		}

		/// <summary>
		/// Deletes the class global reference and resets it to zero, so a repeated Dispose skips
		/// the delete, then lets the base release the object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// GetObjectClass yields a local reference that is only valid in the current JNI frame, so
		/// it is promoted to a global one that lives as long as the wrapper, and the local one is
		/// deleted at once.
		/// </summary>
		public IFlagStoreManagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Cached callback delegate; null until its Get…Handler method is first called.
		/// </summary>
		static Delegate? cb_getCurrentUserStore;
#pragma warning disable 0169
		/// <summary>
		/// Wraps n_GetCurrentUserStore with JNINativeWrapper.CreateDelegate on the first call and
		/// returns the same delegate on every later call.
		/// </summary>
		static Delegate GetGetCurrentUserStoreHandler ()
		{
			if (cb_getCurrentUserStore == null)
				cb_getCurrentUserStore = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetCurrentUserStore);
			return cb_getCurrentUserStore;
		}

		/// <summary>
		/// Java-to-managed path: looks up the managed implementation for native__this without
		/// taking ownership, reads CurrentUserStore and hands it back as a new local reference the
		/// Java caller receives.
		/// </summary>
		static IntPtr n_GetCurrentUserStore (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.CurrentUserStore);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cached per instance; zero means getCurrentUserStore has not been looked up
		/// yet.
		/// </summary>
		IntPtr id_getCurrentUserStore;
		public global::Com.Launchdarkly.Android.Flagstore.IFlagStore CurrentUserStore {
			// Looks up getCurrentUserStore (no arguments, returns FlagStore) once, then calls it;
			// TransferLocalRef gives the returned local reference to the wrapper, so nothing is
			// deleted here.
			get {
				if (id_getCurrentUserStore == IntPtr.Zero)
					id_getCurrentUserStore = JNIEnv.GetMethodID (class_ref, "getCurrentUserStore", "()Lcom/launchdarkly/android/flagstore/FlagStore;");
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStore> (JNIEnv.CallObjectMethod (Handle, id_getCurrentUserStore), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		static Delegate? cb_getListenersByKey_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetGetListenersByKey_Ljava_lang_String_Handler ()
		{
			if (cb_getListenersByKey_Ljava_lang_String_ == null)
				cb_getListenersByKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_GetListenersByKey_Ljava_lang_String_);
			return cb_getListenersByKey_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the key handle to a managed string, calls the managed GetListenersByKey, and
		/// converts the returned collection into a Java collection handle for the caller.
		/// </summary>
		static IntPtr n_GetListenersByKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			IntPtr __ret = JavaCollection<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener>.ToLocalJniHandle (__this.GetListenersByKey (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_getListenersByKey_Ljava_lang_String_;
		/// <summary>
		/// The key becomes a new Java string local reference held in a one-slot stack array; it has
		/// to stay live for the call and is deleted only after CallObjectMethod returns, while the
		/// returned collection takes over the result's local reference.
		/// </summary>
		public unsafe global::System.Collections.Generic.ICollection<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener> GetListenersByKey (string? p0)
		{
			if (id_getListenersByKey_Ljava_lang_String_ == IntPtr.Zero)
				id_getListenersByKey_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getListenersByKey", "(Ljava/lang/String;)Ljava/util/Collection;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			var __rm = JavaCollection<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener>.FromJniHandle (JNIEnv.CallObjectMethod (Handle, id_getListenersByKey_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __rm;
		}

		static Delegate? cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
#pragma warning disable 0169
		static Delegate GetRegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler ()
		{
			if (cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == null)
				cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_);
			return cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		}

		/// <summary>
		/// Callback for registerAllFlagsListener: the listener handle is borrowed (DoNotTransfer)
		/// and passed through as-is, possibly null.
		/// </summary>
		static void n_RegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Android.ILDAllFlagsListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDAllFlagsListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterAllFlagsListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		/// <summary>
		/// A null listener is sent as IntPtr.Zero; otherwise the listener's existing handle is
		/// passed without creating a new reference, so unlike the string methods nothing needs
		/// deleting after the call.
		/// </summary>
		public unsafe void RegisterAllFlagsListener (global::Com.Launchdarkly.Android.ILDAllFlagsListener? p0)
		{
			if (id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == IntPtr.Zero)
				id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNIEnv.GetMethodID (class_ref, "registerAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_, __args);
		}

		static Delegate? cb_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
#pragma warning disable 0169
		static Delegate GetRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler ()
		{
			if (cb_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == null)
				cb_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_);
			return cb_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		}

		/// <summary>
		/// Callback taking a key and a listener: the key is copied into a managed string, the
		/// listener handle is borrowed, and both go to the managed RegisterListener.
		/// </summary>
		static void n_RegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Android.IFeatureFlagChangeListener? p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.RegisterListener (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		/// <summary>
		/// Two-slot argument array: slot 0 is a fresh local string reference for the key, slot 1
		/// the listener's borrowed handle or IntPtr.Zero. Only the key's reference is created here,
		/// so only it is deleted after the call.
		/// </summary>
		public unsafe void RegisterListener (string? p0, global::Com.Launchdarkly.Android.IFeatureFlagChangeListener? p1)
		{
			if (id_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == IntPtr.Zero)
				id_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNIEnv.GetMethodID (class_ref, "registerListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (Handle, id_registerListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate? cb_switchToUser_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSwitchToUser_Ljava_lang_String_Handler ()
		{
			if (cb_switchToUser_Ljava_lang_String_ == null)
				cb_switchToUser_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SwitchToUser_Ljava_lang_String_);
			return cb_switchToUser_Ljava_lang_String_;
		}

		/// <summary>
		/// Callback for switchToUser: converts the key handle to a managed string and forwards it.
		/// </summary>
		static void n_SwitchToUser_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.SwitchToUser (p0);
		}
#pragma warning restore 0169

		IntPtr id_switchToUser_Ljava_lang_String_;
		/// <summary>
		/// Sends the string as a temporary local reference that is released once switchToUser
		/// returns.
		/// </summary>
		public unsafe void SwitchToUser (string? p0)
		{
			if (id_switchToUser_Ljava_lang_String_ == IntPtr.Zero)
				id_switchToUser_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "switchToUser", "(Ljava/lang/String;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod (Handle, id_switchToUser_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate? cb_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
#pragma warning disable 0169
		static Delegate GetUnRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler ()
		{
			if (cb_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == null)
				cb_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_UnRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_);
			return cb_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		}

		/// <summary>
		/// Same conversion as the registerListener callback, forwarding to the managed
		/// UnRegisterListener.
		/// </summary>
		static void n_UnRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Android.IFeatureFlagChangeListener? p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.UnRegisterListener (p0, p1);
		}
#pragma warning restore 0169

		IntPtr id_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		public unsafe void UnRegisterListener (string? p0, global::Com.Launchdarkly.Android.IFeatureFlagChangeListener? p1)
		{
			// The Java name is spelled unRegisterListener, with a capital R, unlike
			// unregisterAllFlagsListener below; GetMethodID matches names exactly, so each
			// spelling must stay as written.
			if (id_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == IntPtr.Zero)
				id_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNIEnv.GetMethodID (class_ref, "unRegisterListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod (Handle, id_unRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		static Delegate? cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
#pragma warning disable 0169
		static Delegate GetUnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler ()
		{
			if (cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == null)
				cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_);
			return cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		}

		/// <summary>
		/// Callback for unregisterAllFlagsListener: borrows the listener handle and forwards it,
		/// possibly null.
		/// </summary>
		static void n_UnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagStoreManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Android.ILDAllFlagsListener? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDAllFlagsListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterAllFlagsListener (p0);
		}
#pragma warning restore 0169

		IntPtr id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		/// <summary>
		/// Marshals like RegisterAllFlagsListener: a null listener becomes IntPtr.Zero and no
		/// reference is created or deleted.
		/// </summary>
		public unsafe void UnregisterAllFlagsListener (global::Com.Launchdarkly.Android.ILDAllFlagsListener? p0)
		{
			if (id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == IntPtr.Zero)
				id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNIEnv.GetMethodID (class_ref, "unregisterAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod (Handle, id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_, __args);
		}
		
	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.android.flagstore']/interface[@name='FlagUpdate']"
	[global::Android.Runtime.Register ("com/launchdarkly/android/flagstore/FlagUpdate", DoNotGenerateAcw=true)]
	internal class IFlagUpdateInvoker : global::Java.Lang.Object, IFlagUpdate {
		/// <summary>
		/// Peer-member table for the Java FlagUpdate interface; it plays the same role as in the
		/// invoker above.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/android/flagstore/FlagUpdate", typeof (IFlagUpdateInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		IntPtr class_ref;

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static IFlagUpdate? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IFlagUpdate> (handle, transfer);
		}

		/// <summary>
		/// Same instance check as the other invoker, but against the FlagUpdate interface class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.launchdarkly.android.flagstore.FlagUpdate"));
			return handle;
		}

		/// <summary>
		/// Releases the class global reference once, then the base object handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Keeps a global reference to the concrete class for later method lookups, and drops the
		/// temporary local one.
		/// </summary>
		public IFlagUpdateInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_flagToUpdate;
#pragma warning disable 0169
		static Delegate GetFlagToUpdateHandler ()
		{
			if (cb_flagToUpdate == null)
				cb_flagToUpdate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_FlagToUpdate);
			return cb_flagToUpdate;
		}

		/// <summary>
		/// Returns the managed result as a new Java string handle for the Java caller.
		/// </summary>
		static IntPtr n_FlagToUpdate (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagUpdate __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagUpdate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.FlagToUpdate ());
		}
#pragma warning restore 0169

		IntPtr id_flagToUpdate;
		/// <summary>
		/// Calls flagToUpdate (no arguments, returns String); GetString with TransferLocalRef
		/// converts the result and takes ownership of its local reference.
		/// </summary>
		public string? FlagToUpdate ()
		{
			if (id_flagToUpdate == IntPtr.Zero)
				id_flagToUpdate = JNIEnv.GetMethodID (class_ref, "flagToUpdate", "()Ljava/lang/String;");
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_flagToUpdate), JniHandleOwnership.TransferLocalRef)!;
		}

		static Delegate? cb_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_;
#pragma warning disable 0169
		static Delegate GetUpdateFlag_Lcom_launchdarkly_android_flagstore_Flag_Handler ()
		{
			if (cb_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_ == null)
				cb_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_UpdateFlag_Lcom_launchdarkly_android_flagstore_Flag_);
			return cb_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_;
		}

		/// <summary>
		/// Borrows the incoming Flag handle, calls the managed UpdateFlag and returns its result as
		/// a new local reference.
		/// </summary>
		static IntPtr n_UpdateFlag_Lcom_launchdarkly_android_flagstore_Flag_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Android.Flagstore.IFlagUpdate __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.IFlagUpdate> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Android.Flagstore.Flag? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.Flag> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.UpdateFlag (p0));
			return __ret;
		}
#pragma warning restore 0169

		IntPtr id_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_;
		/// <summary>
		/// Passes the Flag's existing handle, or IntPtr.Zero for null. Unlike the other getters,
		/// the result has no null-forgiving operator and is typed Flag?, so a null Java result
		/// reaches the caller as null.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Android.Flagstore.Flag? UpdateFlag (global::Com.Launchdarkly.Android.Flagstore.Flag? p0)
		{
			if (id_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_ == IntPtr.Zero)
				id_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_ = JNIEnv.GetMethodID (class_ref, "updateFlag", "(Lcom/launchdarkly/android/flagstore/Flag;)Lcom/launchdarkly/android/flagstore/Flag;");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			var __rm = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.Flagstore.Flag> (JNIEnv.CallObjectMethod (Handle, id_updateFlag_Lcom_launchdarkly_android_flagstore_Flag_, __args), JniHandleOwnership.TransferLocalRef);
			return __rm;
		}
		
	}
}
