/*
 * Exposes a Java client class to C# by forwarding each member across JNI. A managed call turns its
 * arguments into JNI handles, finds the Java method through the shared _members cache using a
 * name-plus-descriptor string, invokes it, and wraps the reference that comes back. For members a
 * managed subclass may override, a cached delegate lets Java call back into the matching n_ static
 * method, which rebuilds managed arguments and dispatches to the virtual C# member so the override
 * runs. The static factories Get, GetForMobileKey and both Init overloads have no callback path.
 * Each forwarding method deletes any local JNI string it creates for an argument and keeps each
 * wrapper it passes to Java alive until the call returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Launchdarkly.Android {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']"
	[global::Android.Runtime.Register ("com/launchdarkly/android/LDClient", DoNotGenerateAcw=true)]
	public class LDClient : global::Java.Lang.Object, global::Com.Launchdarkly.Android.ILDClientInterface {
		/// <summary>
		/// The one cache every member here shares. It holds the Java class reference for the JNI
		/// name and, keyed by the __id strings below, the method IDs resolved on first use. Passing
		/// typeof(LDClient) ties that Java class to this managed type.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/android/LDClient", typeof (LDClient));

		/// <summary>
		/// Gives the raw handle of the cached Java class without another lookup. The class
		/// reference comes from _members, so this wrapper does not own or release it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Points the base Java.Lang.Object at this class's member cache. Instance calls then
		/// resolve method IDs against the client class rather than java.lang.Object.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, this tells the runtime which Java class and managed type
		/// mark the boundary of this binding. The runtime compares them with the instance's actual
		/// type to tell a plain LDClient from a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// This is the managed side of the threshold pair. It must stay LDClient's own type, or
		/// subclass detection and the virtual-versus-nonvirtual choice described at the invoke
		/// calls would go wrong.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists, for example
		/// the references returned by Get, GetForMobileKey and the four-argument Init. transfer
		/// says whether the new wrapper takes ownership of javaReference or leaves it to the
		/// caller.
		/// </summary>
		protected LDClient (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/constructor[@name='LDClient' and count(parameter)=2 and parameter[1][@type='android.app.Application'] and parameter[2][@type='com.launchdarkly.android.LDConfig']]"
		[Register (".ctor", "(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;)V", "")]
		protected unsafe LDClient (global::Android.App.Application application, global::Com.Launchdarkly.Android.LDConfig config)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The JNI descriptor lists the parameters and the return type: two object parameters,
			// an Application and an LDConfig, and V for void, as a constructor returns. The text
			// must match the Java constructor exactly, or the lookup fails at runtime.
			const string __id = "(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;)V";
			// A non-zero Handle means Java built the object first and the runtime is now
			// activating its managed peer. Returning here stops a second Java instance from being
			// created for the same managed object.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// The argument block lives on the stack only for this call, so nothing is
				// heap-allocated. Its size must equal the number of parameters in __id: two here.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null argument becomes IntPtr.Zero, which Java receives as null. The cast to
				// Java.Lang.Object reads the peer handle of the wrapper.
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				__args [1] = new JniArgumentValue (config == null ? IntPtr.Zero : ((global::Java.Lang.Object) config).Handle);
				// StartCreateInstance is given the runtime type of this, not typeof(LDClient).
				// That lets a managed subclass get an instance of its own Java peer class, whose
				// overridden methods call back into the n_ methods.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The managed object takes over the new local reference before the Java
				// constructor runs. If that constructor calls an overridden method, the managed
				// peer is already bound to the Java object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor that matches __id on the instance created above,
				// passing the same argument block.
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// These calls keep the argument wrappers reachable until the JNI call has
				// finished. Otherwise the garbage collector could finalize them, and release their
				// Java references, while Java was still using the raw handles.
				GC.KeepAlive (application);
				GC.KeepAlive (config);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/constructor[@name='LDClient' and count(parameter)=3 and parameter[1][@type='android.app.Application'] and parameter[2][@type='com.launchdarkly.android.LDConfig'] and parameter[3][@type='java.lang.String']]"
		[Register (".ctor", "(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;Ljava/lang/String;)V", "")]
		protected unsafe LDClient (global::Android.App.Application application, global::Com.Launchdarkly.Android.LDConfig config, string environmentName)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Differs from the two-argument constructor only by the trailing String parameter,
			// Ljava/lang/String;. The descriptor must match that exactly.
			const string __id = "(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;Ljava/lang/String;)V";
			if (Handle != IntPtr.Zero)
				return;

			// Makes a Java string local reference from the managed string before the try block. If
			// this step throws, there is nothing yet to clean up. A null string is passed to Java
			// as null.
			var native_environmentName = JNIEnv.NewString (environmentName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				__args [1] = new JniArgumentValue (config == null ? IntPtr.Zero : ((global::Java.Lang.Object) config).Handle);
				__args [2] = new JniArgumentValue (native_environmentName);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Deleting the local string reference in finally keeps the finite JNI
				// local-reference table from filling up when objects are built repeatedly within
				// one native frame. It runs even if the constructor throws.
				JNIEnv.DeleteLocalRef (native_environmentName);
				GC.KeepAlive (application);
				GC.KeepAlive (config);
			}
		}


		/// <summary>
		/// The callback delegate for getConnectionInformation is stored here and created on first
		/// request. Keeping it in a static field keeps the delegate reachable for as long as Java
		/// may call through it.
		/// </summary>
		static Delegate cb_getConnectionInformation;
		/// <summary>
		/// The Register attribute on the property getter names this method. The runtime calls it
		/// when it registers native methods for a managed subclass's Java peer, and the delegate it
		/// returns becomes the native implementation Java invokes.
		/// </summary>
		static Delegate GetGetConnectionInformationHandler ()
		{
			// Builds the delegate only once. The Func shape is (JNIEnv pointer, this handle)
			// returning an object handle, and it must match the signature of
			// n_GetConnectionInformation. JNINativeWrapper wraps the call so managed exceptions
			// are reported across the JNI boundary instead of unwinding through native frames.
			if (cb_getConnectionInformation == null)
				cb_getConnectionInformation = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConnectionInformation);
			return cb_getConnectionInformation;
		}

		/// <summary>
		/// Java calls this entry point when getConnectionInformation runs on the Java peer of a
		/// managed subclass. It finds the managed peer and reads the virtual property, so a C#
		/// override supplies the result.
		/// </summary>
		static IntPtr n_GetConnectionInformation (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer is used because JNI owns the incoming this reference for the duration
			// of the native call. The wrapper must not delete a reference it was only lent.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed result is turned into a new local reference, which Java takes over as
			// the native method's return value. A null result comes back as a null handle.
			return JNIEnv.ToLocalJniHandle (__this.ConnectionInformation);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='getConnectionInformation' and count(parameter)=0]"
		public virtual unsafe global::Com.Launchdarkly.Android.IConnectionInformation ConnectionInformation {
			[Register ("getConnectionInformation", "()Lcom/launchdarkly/android/ConnectionInformation;", "GetGetConnectionInformationHandler")]
			get {
				// The id has the form name, dot, JNI descriptor. Here it names a method with no
				// parameters that returns an object of the connection-information class. The same
				// text is the key into the _members method cache.
				const string __id = "getConnectionInformation.()Lcom/launchdarkly/android/ConnectionInformation;";

				// InvokeVirtualObjectMethod uses a virtual call when this is exactly an LDClient.
				// For a managed subclass it makes a nonvirtual call to the Java implementation
				// declared here, so base.ConnectionInformation in an override does not loop back
				// into itself. No parameters means no argument block.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to the managed wrapper,
				// which deletes it when done, so the reference is not leaked. A null Java return
				// gives null. Asking for the interface type lets the runtime wrap objects whose
				// Java class has no dedicated managed binding.
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.IConnectionInformation> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached callback for isDisableBackgroundPolling. It follows the same lazy, keep-alive
		/// pattern as cb_getConnectionInformation.
		/// </summary>
		static Delegate cb_isDisableBackgroundPolling;
		static Delegate GetIsDisableBackgroundPollingHandler ()
		{
			// The delegate returns bool because the Java method returns a primitive boolean (Z).
			// No object handle crosses the boundary, so nothing needs releasing.
			if (cb_isDisableBackgroundPolling == null)
				cb_isDisableBackgroundPolling = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsDisableBackgroundPolling);
			return cb_isDisableBackgroundPolling;
		}

		static bool n_IsDisableBackgroundPolling (IntPtr jnienv, IntPtr native__this)
		{
			// Rebinds the managed peer without taking ownership, then returns the virtual property
			// so an override decides the value Java sees.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsDisableBackgroundPolling;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='isDisableBackgroundPolling' and count(parameter)=0]"
		public virtual unsafe bool IsDisableBackgroundPolling {
			[Register ("isDisableBackgroundPolling", "()Z", "GetIsDisableBackgroundPollingHandler")]
			get {
				// In the descriptor "()Z", the empty parentheses mean no parameters and Z means a
				// primitive boolean result.
				const string __id = "isDisableBackgroundPolling.()Z";

				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate cb_isInitialized;
		static Delegate GetIsInitializedHandler ()
		{
			if (cb_isInitialized == null)
				cb_isInitialized = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsInitialized);
			return cb_isInitialized;
		}

		/// <summary>
		/// Java calls this for isInitialized on a managed subclass's peer. The answer is whatever
		/// the C# IsInitialized property returns, including any override.
		/// </summary>
		static bool n_IsInitialized (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsInitialized;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='isInitialized' and count(parameter)=0]"
		public virtual unsafe bool IsInitialized {
			[Register ("isInitialized", "()Z", "GetIsInitializedHandler")]
			get {
				// Boolean getter that takes no arguments, like isDisableBackgroundPolling; only
				// the Java method name differs.
				const string __id = "isInitialized.()Z";

				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate cb_isOffline;
		static Delegate GetIsOfflineHandler ()
		{
			if (cb_isOffline == null)
				cb_isOffline = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsOffline);
			return cb_isOffline;
		}

		/// <summary>
		/// Callback path for isOffline. It has the same shape as n_IsInitialized, and its result is
		/// returned as a primitive boolean.
		/// </summary>
		static bool n_IsOffline (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.IsOffline;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='isOffline' and count(parameter)=0]"
		public virtual unsafe bool IsOffline {
			[Register ("isOffline", "()Z", "GetIsOfflineHandler")]
			get {
				const string __id = "isOffline.()Z";

				// Reads the Java boolean directly. With no arguments and no object result, there
				// is no try/finally cleanup.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		static Delegate cb_getVersion;
		static Delegate GetGetVersionHandler ()
		{
			if (cb_getVersion == null)
				cb_getVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetVersion);
			return cb_getVersion;
		}

		/// <summary>
		/// Hands the C# Version value back to Java. NewString makes a new Java string local
		/// reference that Java takes as the return value. A null managed string is returned as a
		/// null handle.
		/// </summary>
		static IntPtr n_GetVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Version);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='getVersion' and count(parameter)=0]"
		public virtual unsafe string Version {
			[Register ("getVersion", "()Ljava/lang/String;", "GetGetVersionHandler")]
			get {
				const string __id = "getVersion.()Ljava/lang/String;";

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java characters into a .NET string. Because of
				// TransferLocalRef, it also deletes the returned local reference, and a null Java
				// string gives null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_allFlags;
		static Delegate GetAllFlagsHandler ()
		{
			if (cb_allFlags == null)
				cb_allFlags = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_AllFlags);
			return cb_allFlags;
		}

		/// <summary>
		/// Serves allFlags for a managed subclass. The IDictionary its AllFlags returns must be
		/// turned into a Java Map handle before it can go back over JNI.
		/// </summary>
		static IntPtr n_AllFlags (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaDictionary.ToLocalJniHandle turns the managed dictionary into a Java Map local
			// reference that Java takes over as the return value.
			return global::Android.Runtime.JavaDictionary<string, object>.ToLocalJniHandle (__this.AllFlags ());
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='allFlags' and count(parameter)=0]"
		[Register ("allFlags", "()Ljava/util/Map;", "GetAllFlagsHandler")]
		public virtual unsafe global::System.Collections.Generic.IDictionary<string, object> AllFlags ()
		{
			const string __id = "allFlags.()Ljava/util/Map;";

			// The descriptor "()Ljava/util/Map;" returns a raw java.util.Map. Its keys and values
			// reach C# typed as string and object.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// FromJniHandle wraps the returned Map as a JavaDictionary<string, object> and takes
			// ownership of the local reference through TransferLocalRef.
			return global::Android.Runtime.JavaDictionary<string, object>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// The boolVariation callback is cached under a name that encodes the Java parameter types.
		/// That keeps apart overloads that share a Java method name.
		/// </summary>
		static Delegate cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_;
		static Delegate GetBoolVariation_Ljava_lang_String_Ljava_lang_Boolean_Handler ()
		{
			if (cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_ == null)
				cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_BoolVariation_Ljava_lang_String_Ljava_lang_Boolean_);
			return cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_;
		}

		static IntPtr n_BoolVariation_Ljava_lang_String_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming key handle is copied into a managed string without deleting it, since
			// JNI owns the argument reference. A null key becomes null.
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			// The fallback arrives as a boxed Boolean object, so a null handle becomes a null
			// managed reference rather than false.
			var fallback = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_fallback, JniHandleOwnership.DoNotTransfer);
			// Dispatches to the virtual BoolVariation so a managed override picks the value. The
			// result is returned to Java as a new local reference.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.BoolVariation (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='boolVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Boolean']]"
		[Register ("boolVariation", "(Ljava/lang/String;Ljava/lang/Boolean;)Ljava/lang/Boolean;", "GetBoolVariation_Ljava_lang_String_Ljava_lang_Boolean_Handler")]
		public virtual unsafe global::Java.Lang.Boolean BoolVariation (string flagKey, global::Java.Lang.Boolean fallback)
		{
			// The descriptor decodes as boolVariation(String flagKey, Boolean fallback) returning
			// a Boolean. For example, the key "a" with fallback Boolean.True passes one string
			// reference and one Boolean reference.
			const string __id = "boolVariation.(Ljava/lang/String;Ljava/lang/Boolean;)Ljava/lang/Boolean;";
			// Makes the key's Java string before the try block so it can be deleted in finally.
			// Nothing has been allocated yet if this step throws.
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				// Because the fallback is the boxed java.lang.Boolean, not bool, C# callers can
				// pass null. That null reaches the Java method as a null Boolean.
				__args [1] = new JniArgumentValue (fallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) fallback).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The Java method returns an object, which may be null. Callers must check for
				// null before unboxing, because GetObject returns null for a null handle.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (fallback);
			}
		}

		static Delegate cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_;
		static Delegate GetBoolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_Handler ()
		{
			if (cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ == null)
				cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_BoolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_);
			return cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_;
		}

		/// <summary>
		/// Callback path for boolVariationDetail. The arguments are converted as in the plain
		/// boolVariation callback, but the result handle belongs to an EvaluationDetail object.
		/// </summary>
		static IntPtr n_BoolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var fallback = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_fallback, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.BoolVariationDetail (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='boolVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Boolean']]"
		[Register ("boolVariationDetail", "(Ljava/lang/String;Ljava/lang/Boolean;)Lcom/launchdarkly/android/EvaluationDetail;", "GetBoolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_Handler")]
		public virtual unsafe global::Com.Launchdarkly.Android.EvaluationDetail BoolVariationDetail (string flagKey, global::Java.Lang.Boolean fallback)
		{
			// Same parameters as boolVariation, but the return descriptor names the
			// EvaluationDetail class. The two variants therefore differ only in the type of the
			// wrapped result.
			const string __id = "boolVariationDetail.(Ljava/lang/String;Ljava/lang/Boolean;)Lcom/launchdarkly/android/EvaluationDetail;";
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (fallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) fallback).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The returned EvaluationDetail wrapper takes ownership of the local reference. A
				// null Java result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationDetail> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (fallback);
			}
		}

		/// <summary>
		/// close returns void, so its callback is an Action over (JNIEnv, this), with no result
		/// handle.
		/// </summary>
		static Delegate cb_close;
		static Delegate GetCloseHandler ()
		{
			if (cb_close == null)
				cb_close = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Close);
			return cb_close;
		}

		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Forwards Java's close call on a managed subclass's peer to the virtual C# Close,
			// where an override can run its own logic.
			__this.Close ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='close' and count(parameter)=0]"
		[Register ("close", "()V", "GetCloseHandler")]
		public virtual unsafe void Close ()
		{
			const string __id = "close.()V";

			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_;
		static Delegate GetFloatVariation_Ljava_lang_String_Ljava_lang_Float_Handler ()
		{
			if (cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_ == null)
				cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_FloatVariation_Ljava_lang_String_Ljava_lang_Float_);
			return cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_;
		}

		/// <summary>
		/// floatVariation callback. The fallback and the result are boxed java.lang.Float objects,
		/// so either may be null.
		/// </summary>
		static IntPtr n_FloatVariation_Ljava_lang_String_Ljava_lang_Float_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var fallback = global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (native_fallback, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.FloatVariation (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='floatVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Float']]"
		[Register ("floatVariation", "(Ljava/lang/String;Ljava/lang/Float;)Ljava/lang/Float;", "GetFloatVariation_Ljava_lang_String_Ljava_lang_Float_Handler")]
		public virtual unsafe global::Java.Lang.Float FloatVariation (string flagKey, global::Java.Lang.Float fallback)
		{
			// The descriptor decodes as floatVariation(String, Float) returning a Float. The
			// marshalling matches BoolVariation, with Float in place of Boolean.
			const string __id = "floatVariation.(Ljava/lang/String;Ljava/lang/Float;)Ljava/lang/Float;";
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (fallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) fallback).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Wraps the returned Float object. A null handle gives null, so callers unbox only
				// after a null check.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The cleanup mirrors BoolVariation: it deletes the key string reference and keeps
				// the Float wrapper alive through the call.
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (fallback);
			}
		}

		static Delegate cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_;
		static Delegate GetFloatVariationDetail_Ljava_lang_String_Ljava_lang_Float_Handler ()
		{
			if (cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ == null)
				cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_FloatVariationDetail_Ljava_lang_String_Ljava_lang_Float_);
			return cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_;
		}

		/// <summary>
		/// floatVariationDetail callback. It converts the key and the Float fallback, then returns
		/// the EvaluationDetail from the virtual member as a local handle.
		/// </summary>
		static IntPtr n_FloatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var fallback = global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (native_fallback, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.FloatVariationDetail (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='floatVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Float']]"
		[Register ("floatVariationDetail", "(Ljava/lang/String;Ljava/lang/Float;)Lcom/launchdarkly/android/EvaluationDetail;", "GetFloatVariationDetail_Ljava_lang_String_Ljava_lang_Float_Handler")]
		public virtual unsafe global::Com.Launchdarkly.Android.EvaluationDetail FloatVariationDetail (string flagKey, global::Java.Lang.Float fallback)
		{
			const string __id = "floatVariationDetail.(Ljava/lang/String;Ljava/lang/Float;)Lcom/launchdarkly/android/EvaluationDetail;";
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (fallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) fallback).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The result is taken as an EvaluationDetail, not a Float, because the return
				// descriptor of this overload names that class.
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationDetail> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (fallback);
			}
		}

		/// <summary>
		/// flush has no arguments and no result, like close, so its callback is a plain Action over
		/// (JNIEnv, this).
		/// </summary>
		static Delegate cb_flush;
		static Delegate GetFlushHandler ()
		{
			if (cb_flush == null)
				cb_flush = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Flush);
			return cb_flush;
		}

		static void n_Flush (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Lets a managed subclass replace flush. Java reaches the C# override through this
			// entry point.
			__this.Flush ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='flush' and count(parameter)=0]"
		[Register ("flush", "()V", "GetFlushHandler")]
		public virtual unsafe void Flush ()
		{
			const string __id = "flush.()V";

			// A void call with a null argument block. Nothing is allocated, so there is no finally
			// block.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='get' and count(parameter)=0]"
		[Register ("get", "()Lcom/launchdarkly/android/LDClient;", "")]
		public static unsafe global::Com.Launchdarkly.Android.LDClient Get ()
		{
			// get is static and its Register connector is empty, so no callback is registered and
			// a subclass cannot override it.
			const string __id = "get.()Lcom/launchdarkly/android/LDClient;";

			// Static calls go through StaticMethods on the cached class reference. No instance is
			// passed, and virtual dispatch does not apply.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// GetObject can reuse an existing managed peer for the same Java object, or build one
			// through the protected wrapping constructor. A null Java result gives null.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='getForMobileKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getForMobileKey", "(Ljava/lang/String;)Lcom/launchdarkly/android/LDClient;", "")]
		public static unsafe global::Com.Launchdarkly.Android.LDClient GetForMobileKey (string keyName)
		{
			// The descriptor decodes as getForMobileKey(String) returning a client instance.
			// keyName is the only argument.
			const string __id = "getForMobileKey.(Ljava/lang/String;)Lcom/launchdarkly/android/LDClient;";
			// The key string's local reference is created before the try block so the finally
			// block can delete it whether the call succeeds or throws.
			var native_keyName = JNIEnv.NewString (keyName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_keyName);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The returned client reference is wrapped with ownership transferred. A null
				// result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_keyName);
			}
		}

		static Delegate cb_identify_Lcom_launchdarkly_android_LDUser_;
		static Delegate GetIdentify_Lcom_launchdarkly_android_LDUser_Handler ()
		{
			if (cb_identify_Lcom_launchdarkly_android_LDUser_ == null)
				cb_identify_Lcom_launchdarkly_android_LDUser_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Identify_Lcom_launchdarkly_android_LDUser_);
			return cb_identify_Lcom_launchdarkly_android_LDUser_;
		}

		/// <summary>
		/// identify callback. The user handle is wrapped without ownership and passed to the
		/// virtual Identify, and the Future it returns goes back to Java as a local reference.
		/// </summary>
		static IntPtr n_Identify_Lcom_launchdarkly_android_LDUser_ (IntPtr jnienv, IntPtr native__this, IntPtr native_user)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var user = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDUser> (native_user, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Identify (user));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='identify' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.android.LDUser']]"
		[Register ("identify", "(Lcom/launchdarkly/android/LDUser;)Ljava/util/concurrent/Future;", "GetIdentify_Lcom_launchdarkly_android_LDUser_Handler")]
		public virtual unsafe global::Java.Util.Concurrent.IFuture Identify (global::Com.Launchdarkly.Android.LDUser user)
		{
			// Returns a java.util.concurrent.Future, exposed in C# as IFuture. The result is
			// whatever that Future object holds, read through the IFuture API.
			const string __id = "identify.(Lcom/launchdarkly/android/LDUser;)Ljava/util/concurrent/Future;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null user becomes a null Java reference. The Java method decides how to treat
				// that null.
				__args [0] = new JniArgumentValue (user == null ? IntPtr.Zero : ((global::Java.Lang.Object) user).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.IFuture> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The only cleanup needed is keeping the user wrapper alive; no local string was
				// created here.
				GC.KeepAlive (user);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='init' and count(parameter)=3 and parameter[1][@type='android.app.Application'] and parameter[2][@type='com.launchdarkly.android.LDConfig'] and parameter[3][@type='com.launchdarkly.android.LDUser']]"
		[Register ("init", "(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;Lcom/launchdarkly/android/LDUser;)Ljava/util/concurrent/Future;", "")]
		public static unsafe global::Java.Util.Concurrent.IFuture Init (global::Android.App.Application application, global::Com.Launchdarkly.Android.LDConfig config, global::Com.Launchdarkly.Android.LDUser user)
		{
			// This three-argument static init returns a Future. The four-argument overload below
			// returns a client instance instead, so the two Init methods differ in result type as
			// well as arity.
			const string __id = "init.(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;Lcom/launchdarkly/android/LDUser;)Ljava/util/concurrent/Future;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				__args [1] = new JniArgumentValue (config == null ? IntPtr.Zero : ((global::Java.Lang.Object) config).Handle);
				__args [2] = new JniArgumentValue (user == null ? IntPtr.Zero : ((global::Java.Lang.Object) user).Handle);
				// Static invocation with three object arguments. Each null argument reaches Java
				// as null.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.IFuture> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps all three wrappers reachable until the static call has returned, so none
				// of their handles is released by finalization mid-call.
				GC.KeepAlive (application);
				GC.KeepAlive (config);
				GC.KeepAlive (user);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='init' and count(parameter)=4 and parameter[1][@type='android.app.Application'] and parameter[2][@type='com.launchdarkly.android.LDConfig'] and parameter[3][@type='com.launchdarkly.android.LDUser'] and parameter[4][@type='int']]"
		[Register ("init", "(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;Lcom/launchdarkly/android/LDUser;I)Lcom/launchdarkly/android/LDClient;", "")]
		public static unsafe global::Com.Launchdarkly.Android.LDClient Init (global::Android.App.Application application, global::Com.Launchdarkly.Android.LDConfig config, global::Com.Launchdarkly.Android.LDUser user, int startWaitSeconds)
		{
			const string __id = "init.(Landroid/app/Application;Lcom/launchdarkly/android/LDConfig;Lcom/launchdarkly/android/LDUser;I)Lcom/launchdarkly/android/LDClient;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (application == null ? IntPtr.Zero : ((global::Java.Lang.Object) application).Handle);
				__args [1] = new JniArgumentValue (config == null ? IntPtr.Zero : ((global::Java.Lang.Object) config).Handle);
				__args [2] = new JniArgumentValue (user == null ? IntPtr.Zero : ((global::Java.Lang.Object) user).Handle);
				// startWaitSeconds is passed by value as a JNI int, with no conversion and no
				// reference to free. It therefore needs no cleanup in finally.
				__args [3] = new JniArgumentValue (startWaitSeconds);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Wraps the returned client reference with ownership transferred. A null result
				// gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (application);
				GC.KeepAlive (config);
				GC.KeepAlive (user);
			}
		}

		static Delegate cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_;
		static Delegate GetIntVariation_Ljava_lang_String_Ljava_lang_Integer_Handler ()
		{
			if (cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_ == null)
				cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_IntVariation_Ljava_lang_String_Ljava_lang_Integer_);
			return cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_;
		}

		/// <summary>
		/// intVariation callback. The fallback and the result are boxed java.lang.Integer objects,
		/// so null is possible in both directions.
		/// </summary>
		static IntPtr n_IntVariation_Ljava_lang_String_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var fallback = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_fallback, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.IntVariation (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='intVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Integer']]"
		[Register ("intVariation", "(Ljava/lang/String;Ljava/lang/Integer;)Ljava/lang/Integer;", "GetIntVariation_Ljava_lang_String_Ljava_lang_Integer_Handler")]
		public virtual unsafe global::Java.Lang.Integer IntVariation (string flagKey, global::Java.Lang.Integer fallback)
		{
			// The descriptor decodes as intVariation(String, Integer) returning an Integer. The
			// marshalling matches BoolVariation and FloatVariation.
			const string __id = "intVariation.(Ljava/lang/String;Ljava/lang/Integer;)Ljava/lang/Integer;";
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (fallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) fallback).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Integer results can be null. Callers should test for null before converting to
				// int.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (fallback);
			}
		}

		static Delegate cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_;
		static Delegate GetIntVariationDetail_Ljava_lang_String_Ljava_lang_Integer_Handler ()
		{
			if (cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ == null)
				cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_IntVariationDetail_Ljava_lang_String_Ljava_lang_Integer_);
			return cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_;
		}

		/// <summary>
		/// intVariationDetail callback. It is the same as intVariation's except that the virtual
		/// member returns an EvaluationDetail handle.
		/// </summary>
		static IntPtr n_IntVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var fallback = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_fallback, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.IntVariationDetail (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='intVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Integer']]"
		[Register ("intVariationDetail", "(Ljava/lang/String;Ljava/lang/Integer;)Lcom/launchdarkly/android/EvaluationDetail;", "GetIntVariationDetail_Ljava_lang_String_Ljava_lang_Integer_Handler")]
		public virtual unsafe global::Com.Launchdarkly.Android.EvaluationDetail IntVariationDetail (string flagKey, global::Java.Lang.Integer fallback)
		{
			// Same parameter list as intVariation; the return type names the EvaluationDetail
			// class.
			const string __id = "intVariationDetail.(Ljava/lang/String;Ljava/lang/Integer;)Lcom/launchdarkly/android/EvaluationDetail;";
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (fallback == null ? IntPtr.Zero : ((global::Java.Lang.Object) fallback).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationDetail> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (fallback);
			}
		}

		/// <summary>
		/// Callback for registerAllFlagsListener. The Action has three IntPtr inputs (JNIEnv, this,
		/// listener) and no result.
		/// </summary>
		static Delegate cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		static Delegate GetRegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler ()
		{
			if (cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == null)
				cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_);
			return cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		}

		static void n_RegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_allFlagsListener)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener arrives as a Java object and is wrapped as the ILDAllFlagsListener
			// interface. The runtime can then expose even Java-only implementations to the C#
			// override.
			var allFlagsListener = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDAllFlagsListener> (native_allFlagsListener, JniHandleOwnership.DoNotTransfer);
			__this.RegisterAllFlagsListener (allFlagsListener);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='registerAllFlagsListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.android.LDAllFlagsListener']]"
		[Register ("registerAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V", "GetRegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler")]
		public virtual unsafe void RegisterAllFlagsListener (global::Com.Launchdarkly.Android.ILDAllFlagsListener allFlagsListener)
		{
			// Void method that takes one listener object. A null listener reaches Java as null.
			const string __id = "registerAllFlagsListener.(Lcom/launchdarkly/android/LDAllFlagsListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The cast to Java.Lang.Object throws InvalidCastException if the listener is a
				// plain C# object. A managed implementation must therefore derive from
				// Java.Lang.Object so it has a Java peer handle.
				__args [0] = new JniArgumentValue (allFlagsListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) allFlagsListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the listener wrapper reachable for the duration of this call only. The
				// managed code here keeps no reference to it afterwards.
				GC.KeepAlive (allFlagsListener);
			}
		}

		static Delegate cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		static Delegate GetRegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler ()
		{
			if (cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == null)
				cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_);
			return cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		}

		/// <summary>
		/// registerFeatureFlagListener callback. It copies the flag key into a managed string and
		/// wraps the listener as IFeatureFlagChangeListener, taking ownership of neither.
		/// </summary>
		static void n_RegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var listener = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.RegisterFeatureFlagListener (flagKey, listener);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='registerFeatureFlagListener' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.android.FeatureFlagChangeListener']]"
		[Register ("registerFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V", "GetRegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler")]
		public virtual unsafe void RegisterFeatureFlagListener (string flagKey, global::Com.Launchdarkly.Android.IFeatureFlagChangeListener listener)
		{
			// The descriptor decodes as registerFeatureFlagListener(String flagKey,
			// FeatureFlagChangeListener listener) with a void result.
			const string __id = "registerFeatureFlagListener.(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V";
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Frees the key's local reference and keeps the listener alive in the finally
				// block, so both run even if the Java call throws.
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (listener);
			}
		}

		static Delegate cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
		static Delegate GetRegisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_Handler ()
		{
			if (cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_ == null)
				cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_);
			return cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
		}

		/// <summary>
		/// Callback for registerStatusListener. Its parameter is named LDStatusListener, matching
		/// the managed method's parameter name.
		/// </summary>
		static void n_RegisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_LDStatusListener)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var LDStatusListener = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDStatusListener> (native_LDStatusListener, JniHandleOwnership.DoNotTransfer);
			__this.RegisterStatusListener (LDStatusListener);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='registerStatusListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.android.LDStatusListener']]"
		[Register ("registerStatusListener", "(Lcom/launchdarkly/android/LDStatusListener;)V", "GetRegisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_Handler")]
		public virtual unsafe void RegisterStatusListener (global::Com.Launchdarkly.Android.ILDStatusListener LDStatusListener)
		{
			const string __id = "registerStatusListener.(Lcom/launchdarkly/android/LDStatusListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null status listener reaches Java as null. A non-null one must be a
				// Java.Lang.Object subclass, or the cast throws.
				__args [0] = new JniArgumentValue (LDStatusListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) LDStatusListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (LDStatusListener);
			}
		}

		static Delegate cb_setOffline;
		static Delegate GetSetOfflineHandler ()
		{
			if (cb_setOffline == null)
				cb_setOffline = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetOffline);
			return cb_setOffline;
		}

		/// <summary>
		/// setOffline callback. It has no arguments and no result, and it dispatches to the virtual
		/// SetOffline.
		/// </summary>
		static void n_SetOffline (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetOffline ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='setOffline' and count(parameter)=0]"
		[Register ("setOffline", "()V", "GetSetOfflineHandler")]
		public virtual unsafe void SetOffline ()
		{
			const string __id = "setOffline.()V";

			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_setOnline;
		static Delegate GetSetOnlineHandler ()
		{
			if (cb_setOnline == null)
				cb_setOnline = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetOnline);
			return cb_setOnline;
		}

		/// <summary>
		/// setOnline callback. It mirrors n_SetOffline and dispatches to the virtual SetOnline.
		/// </summary>
		static void n_SetOnline (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SetOnline ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='setOnline' and count(parameter)=0]"
		[Register ("setOnline", "()V", "GetSetOnlineHandler")]
		public virtual unsafe void SetOnline ()
		{
			const string __id = "setOnline.()V";

			// Same no-argument void forwarding as SetOffline, under a different method id.
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
		}

		static Delegate cb_stringVariation_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetStringVariation_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_stringVariation_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_stringVariation_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_StringVariation_Ljava_lang_String_Ljava_lang_String_);
			return cb_stringVariation_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// stringVariation callback. Both the key and the fallback arrive as Java strings, and the
		/// result must go back as a Java string.
		/// </summary>
		static IntPtr n_StringVariation_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			// The fallback is a java.lang.String here, not a boxed object, so it is copied with
			// GetString. A null handle gives a null .NET string.
			var fallback = JNIEnv.GetString (native_fallback, JniHandleOwnership.DoNotTransfer);
			// NewString makes the result's Java string local reference, which Java takes over as
			// the return value. A null managed result is returned as a null handle.
			IntPtr __ret = JNIEnv.NewString (__this.StringVariation (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='stringVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("stringVariation", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "GetStringVariation_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe string StringVariation (string flagKey, string fallback)
		{
			// The descriptor decodes as stringVariation(String flagKey, String fallback) returning
			// a String.
			const string __id = "stringVariation.(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;";
			var native_flagKey = JNIEnv.NewString (flagKey);
			// Both string arguments need their own local references. Two are created here and both
			// are deleted in finally.
			var native_fallback = JNIEnv.NewString (fallback);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (native_fallback);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Copies the returned Java string into .NET and deletes its local reference
				// through TransferLocalRef. A null result gives null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Both deletes run even if the Java call throws, so neither local string reference
				// leaks.
				JNIEnv.DeleteLocalRef (native_flagKey);
				JNIEnv.DeleteLocalRef (native_fallback);
			}
		}

		static Delegate cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetStringVariationDetail_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_StringVariationDetail_Ljava_lang_String_Ljava_lang_String_);
			return cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// stringVariationDetail callback. It converts the same two strings, but the virtual
		/// member's EvaluationDetail result goes back through ToLocalJniHandle instead of
		/// NewString.
		/// </summary>
		static IntPtr n_StringVariationDetail_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_fallback)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var fallback = JNIEnv.GetString (native_fallback, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.StringVariationDetail (flagKey, fallback));
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='stringVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("stringVariationDetail", "(Ljava/lang/String;Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationDetail;", "GetStringVariationDetail_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Launchdarkly.Android.EvaluationDetail StringVariationDetail (string flagKey, string fallback)
		{
			// Same two String parameters as stringVariation; the return type names the
			// EvaluationDetail class.
			const string __id = "stringVariationDetail.(Ljava/lang/String;Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationDetail;";
			var native_flagKey = JNIEnv.NewString (flagKey);
			var native_fallback = JNIEnv.NewString (fallback);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				__args [1] = new JniArgumentValue (native_fallback);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Wraps the returned detail object and takes ownership of its local reference. A
				// null result gives null.
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationDetail> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Both local string references, for the key and the fallback, are freed here after
				// the call, whatever its outcome.
				JNIEnv.DeleteLocalRef (native_flagKey);
				JNIEnv.DeleteLocalRef (native_fallback);
			}
		}

		static Delegate cb_track_Ljava_lang_String_;
		static Delegate GetTrack_Ljava_lang_String_Handler ()
		{
			if (cb_track_Ljava_lang_String_ == null)
				cb_track_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Track_Ljava_lang_String_);
			return cb_track_Ljava_lang_String_;
		}

		/// <summary>
		/// track callback. It copies the event name handle into a managed string without owning it
		/// and calls the virtual Track.
		/// </summary>
		static void n_Track_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_eventName)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var eventName = JNIEnv.GetString (native_eventName, JniHandleOwnership.DoNotTransfer);
			__this.Track (eventName);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='track' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("track", "(Ljava/lang/String;)V", "GetTrack_Ljava_lang_String_Handler")]
		public virtual unsafe void Track (string eventName)
		{
			// The descriptor decodes as track(String eventName) with a void result.
			const string __id = "track.(Ljava/lang/String;)V";
			var native_eventName = JNIEnv.NewString (eventName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_eventName);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The event name's local reference is deleted whether or not the Java call throws.
				JNIEnv.DeleteLocalRef (native_eventName);
			}
		}

		/// <summary>
		/// Callback for unregisterAllFlagsListener, shaped exactly like the register callback:
		/// three IntPtr inputs and no result.
		/// </summary>
		static Delegate cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		static Delegate GetUnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler ()
		{
			if (cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == null)
				cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_);
			return cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
		}

		static void n_UnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_allFlagsListener)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener handle from Java is wrapped without ownership, then handed to the
			// virtual unregister method.
			var allFlagsListener = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDAllFlagsListener> (native_allFlagsListener, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterAllFlagsListener (allFlagsListener);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='unregisterAllFlagsListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.android.LDAllFlagsListener']]"
		[Register ("unregisterAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V", "GetUnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler")]
		public virtual unsafe void UnregisterAllFlagsListener (global::Com.Launchdarkly.Android.ILDAllFlagsListener allFlagsListener)
		{
			const string __id = "unregisterAllFlagsListener.(Lcom/launchdarkly/android/LDAllFlagsListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The same managed listener object always carries the same Java peer handle.
				// Passing the instance used at registration therefore gives Java the very object
				// it was registered with.
				__args [0] = new JniArgumentValue (allFlagsListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) allFlagsListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				GC.KeepAlive (allFlagsListener);
			}
		}

		/// <summary>
		/// Cached callback for unregisterFeatureFlagListener. The delegate takes four IntPtr inputs
		/// (JNIEnv, this, flag key, listener).
		/// </summary>
		static Delegate cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		static Delegate GetUnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler ()
		{
			if (cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == null)
				cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_UnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_);
			return cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
		}

		static void n_UnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_flagKey, IntPtr native_listener)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var flagKey = JNIEnv.GetString (native_flagKey, JniHandleOwnership.DoNotTransfer);
			var listener = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterFeatureFlagListener (flagKey, listener);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='unregisterFeatureFlagListener' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.android.FeatureFlagChangeListener']]"
		[Register ("unregisterFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V", "GetUnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler")]
		public virtual unsafe void UnregisterFeatureFlagListener (string flagKey, global::Com.Launchdarkly.Android.IFeatureFlagChangeListener listener)
		{
			// The descriptor decodes as unregisterFeatureFlagListener(String flagKey,
			// FeatureFlagChangeListener listener) with a void result.
			const string __id = "unregisterFeatureFlagListener.(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V";
			var native_flagKey = JNIEnv.NewString (flagKey);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_flagKey);
				// A null listener reaches Java as null. A non-null one must derive from
				// Java.Lang.Object for the cast to succeed.
				__args [1] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Frees the flag key's local reference and keeps the listener reachable, even if
				// the call throws.
				JNIEnv.DeleteLocalRef (native_flagKey);
				GC.KeepAlive (listener);
			}
		}

		static Delegate cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
		static Delegate GetUnregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_Handler ()
		{
			if (cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ == null)
				cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_);
			return cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
		}

		/// <summary>
		/// Callback for unregisterStatusListener. It wraps the Java listener as ILDStatusListener
		/// and calls the virtual C# method.
		/// </summary>
		static void n_UnregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_LDStatusListener)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDClient> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var LDStatusListener = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDStatusListener> (native_LDStatusListener, JniHandleOwnership.DoNotTransfer);
			__this.UnregisterStatusListener (LDStatusListener);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDClient']/method[@name='unregisterStatusListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.android.LDStatusListener']]"
		[Register ("unregisterStatusListener", "(Lcom/launchdarkly/android/LDStatusListener;)V", "GetUnregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_Handler")]
		public virtual unsafe void UnregisterStatusListener (global::Com.Launchdarkly.Android.ILDStatusListener LDStatusListener)
		{
			const string __id = "unregisterStatusListener.(Lcom/launchdarkly/android/LDStatusListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Passes the Java peer handle of the given status listener. As with the other
				// unregister calls, the same managed instance maps to the same Java object.
				__args [0] = new JniArgumentValue (LDStatusListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) LDStatusListener).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the status listener wrapper alive until the Java call has returned.
				GC.KeepAlive (LDStatusListener);
			}
		}

	}
}
