/*
 * Lets .NET code call a Java client object through ILDClientInterface, and lets Java call into
 * managed implementations of the same interface. For calls from .NET, the invoker resolves each
 * Java method ID on first use against the wrapped object's runtime class, which it holds as a
 * global reference from construction until Dispose. It turns strings into Java local references,
 * packs arguments into a stack array, calls through JNIEnv and wraps or converts the result. For
 * calls from Java, static n_ methods wrap the incoming handles without taking ownership and
 * forward to the managed implementation. The runtime reaches each n_ method through a delegate
 * that is built once and cached statically, under the handler name given in the interface's
 * Register attributes.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace Com.Launchdarkly.Sdk.Android {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']"
	[global::Android.Runtime.Register ("com/launchdarkly/sdk/android/LDClientInterface", DoNotGenerateAcw=true)]
	internal class ILDClientInterfaceInvoker : global::Java.Lang.Object, global::Com.Launchdarkly.Sdk.Android.ILDClientInterface {
		/// <summary>
		/// Describes the Java type the invoker is registered for and is shared by every instance.
		/// java_class_ref reads the class reference from it for the type check in Validate, and the
		/// JniPeerMembers and ThresholdType overrides hand it to the base class. It was created
		/// with typeof(ILDClientInterfaceInvoker), so that is the managed type it records.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/sdk/android/LDClientInterface", typeof (ILDClientInterfaceInvoker));

		/// <summary>
		/// Global reference to the runtime class of the wrapped Java object. The constructor
		/// creates it and Dispose deletes it. Every GetMethodID lookup in the members below goes
		/// through it, so those members rely on it being set, which holds only between construction
		/// and Dispose. It is per instance, unlike the static _members and the static cb_
		/// delegates.
		/// </summary>
		IntPtr class_ref;

	/// <summary>
	/// Class reference of the registered Java type itself, not of the wrapped object's runtime
	/// class. It is read from _members on each access rather than stored, and Validate tests
	/// incoming handles against it.
	/// </summary>
	static IntPtr java_class_ref {
		get {
			return global::Com.Launchdarkly.Sdk.Android.ILDClientInterfaceInvoker._members.JniPeerType.PeerReference.Handle;
		}
	}

	/// <summary>
	/// Gives base-class code the shared peer description for the registered Java type in place of
	/// the base class's own; no per-instance state is involved.
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CA1908:AvoidTypeNamesInParameters", Justification = "Reference to base type is intentional.")]
	[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		get { return _members; }
	}

	/// <summary>
	/// Reports the per-instance class_ref, so once Dispose has run this reads zero.
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CA1908:AvoidTypeNamesInParameters", Justification = "Reference to base type is intentional.")]
	[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	protected override IntPtr ThresholdClass {
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		get { return class_ref; }
	}


	/// <summary>
	/// Reports the managed type recorded in _members, which is this invoker type because _members
	/// was built with typeof(ILDClientInterfaceInvoker).
	/// </summary>
	[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CA1908:AvoidTypeNamesInParameters", Justification = "Reference to base type is intentional.")]
	[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	protected override global::System.Type ThresholdType {
		[global::System.ComponentModel.EditorBrowsableAttribute (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		get { return _members.ManagedPeerType; }
	}

		/// <summary>
		/// Hides the base GetObject so a raw handle can be turned straight into an
		/// ILDClientInterface. transfer decides whether the returned wrapper takes over the
		/// handle's reference, the same choice the members below make with DoNotTransfer for
		/// borrowed references and TransferLocalRef for returned ones.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("CodeQuality", "CA1902:AvoidTypesThatRequireJniNameMangling", Justification = "Unavoidable.")]
		public static new global::Com.Launchdarkly.Sdk.Android.ILDClientInterface? GetObject (IntPtr handle, JniHandleOwnership transfer) => global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (handle, transfer);

		/// <summary>
		/// Runs as the argument to the base constructor, so a handle whose object is not an
		/// instance of the registered Java type is rejected before the base class takes it and
		/// before class_ref is created. The InvalidCastException message names the object's actual
		/// Java class next to the expected interface name, which makes a wrong cast easy to trace.
		/// On success the same handle passes through unchanged.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.launchdarkly.sdk.android.LDClientInterface"));
			return handle;
		}

		/// <summary>
		/// Deletes the global class reference before the base class releases the object handle
		/// itself. Zeroing class_ref after the delete makes a second Dispose skip the delete, so
		/// the same global reference is not freed twice. The cached id_ fields are not cleared
		/// here.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (class_ref);
			class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

	/// <summary>
	/// The order is fixed by the base call: Validate checks the handle, the base class takes it
	/// according to transfer, and only then is Handle available for GetObjectClass in the body.
	/// </summary>
	public ILDClientInterfaceInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
	{
		// GetObjectClass returns a local reference, which is valid only in the current native
		// frame and thread. It is promoted to a global reference so class_ref stays usable in
		// later calls from any thread. The local reference is then deleted at once so it does not
		// occupy a slot in the local reference table.
		IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
		class_ref = JNIEnv.NewGlobalRef (local_ref);
		JNIEnv.DeleteLocalRef (local_ref);
	}
		/// <summary>
		/// Static and shared by all instances. GetCloseHandler fills it on first request and
		/// returns the same delegate afterward, and because this field keeps it referenced, the
		/// delegate the runtime holds is not collected.
		/// </summary>
		static Delegate? cb_close;
#pragma warning disable 0169
		/// <summary>
		/// Builds, once, the delegate through which Java-side calls to close reach n_Close.
		/// JNINativeWrapper.CreateDelegate wraps n_Close, and the cast pins the delegate to a type
		/// matching n_Close's parameter list. Every GetXxxHandler below follows this same lazy
		/// pattern for its own member.
		/// </summary>
		static Delegate GetCloseHandler ()
		{
			if (cb_close == null)
				cb_close = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Close);
			return cb_close;
		}

		/// <summary>
		/// Entry point for calls arriving from Java. native__this is looked up as its managed
		/// ILDClientInterface peer with DoNotTransfer, because that reference belongs to the
		/// calling JNI frame and the wrapper must not release it. The call then goes on to the
		/// managed Close of whatever object implements the interface.
		/// </summary>
		static void n_Close (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Close ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache of the JNI method ID for close, where zero means not yet resolved.
		/// The first call fills it and later calls reuse it, so GetMethodID's name-and-descriptor
		/// lookup runs once per invoker.
		/// </summary>
		IntPtr id_close;
		/// <summary>
		/// Resolves close with descriptor ()V, meaning no arguments and a void result, against
		/// class_ref, then invokes it on the wrapped object's Handle. No arguments means no JValue
		/// array and no references to clean up.
		/// </summary>
		public unsafe void Close ()
		{
			if (id_close == IntPtr.Zero) {
				id_close = JNIEnv.GetMethodID (class_ref, "close", "()V");
			}
			JNIEnv.CallVoidMethod  (Handle, id_close);
		}

		/// <summary>
		/// Cached delegate for flush. The interface's Register attribute for flush names
		/// GetFlushHandler, and that name is how the runtime finds this connector.
		/// </summary>
		static Delegate? cb_flush;
#pragma warning disable 0169
		/// <summary>
		/// Creates the flush delegate on first use and returns the cached one after that, exactly
		/// as GetCloseHandler does for close.
		/// </summary>
		static Delegate GetFlushHandler ()
		{
			if (cb_flush == null)
				cb_flush = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Flush);
			return cb_flush;
		}

		/// <summary>
		/// Wraps the borrowed this-reference without taking ownership and forwards to the managed
		/// Flush; there is nothing to return to Java.
		/// </summary>
		static void n_Flush (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Flush ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for flush, resolved lazily against class_ref and zero until the first
		/// Flush call.
		/// </summary>
		IntPtr id_flush;
		/// <summary>
		/// Calls flush with descriptor ()V on the wrapped object; like Close, it passes no
		/// arguments and creates no local references.
		/// </summary>
		public unsafe void Flush ()
		{
			if (id_flush == IntPtr.Zero) {
				id_flush = JNIEnv.GetMethodID (class_ref, "flush", "()V");
			}
			JNIEnv.CallVoidMethod  (Handle, id_flush);
		}

		/// <summary>
		/// Cached delegate for getConnectionInformation. Its delegate type returns a pointer,
		/// because the result goes back to Java as an object reference rather than as a value.
		/// </summary>
		static Delegate? cb_getConnectionInformation;
#pragma warning disable 0169
		/// <summary>
		/// Connector named in the Register attribute on ConnectionInformation; it builds the
		/// delegate once and then reuses it.
		/// </summary>
		static Delegate GetGetConnectionInformationHandler ()
		{
			if (cb_getConnectionInformation == null)
				cb_getConnectionInformation = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetConnectionInformation);
			return cb_getConnectionInformation;
		}

		/// <summary>
		/// Reads the managed ConnectionInformation property and returns it through ToLocalJniHandle
		/// as a new local reference. Java receives that reference as the method's return value.
		/// </summary>
		static IntPtr n_GetConnectionInformation (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.ConnectionInformation);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getConnectionInformation; zero until the property is first read.
		/// </summary>
		IntPtr id_getConnectionInformation;
		/// <summary>
		/// The Java getter getConnectionInformation appears here as a read-only property.
		/// CallObjectMethod returns a local reference, and GetObject with TransferLocalRef lets the
		/// returned IConnectionInformation wrapper take it over, so no DeleteLocalRef follows.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Sdk.Android.IConnectionInformation? ConnectionInformation {
			get {
				if (id_getConnectionInformation == IntPtr.Zero) {
					id_getConnectionInformation = JNIEnv.GetMethodID (class_ref, "getConnectionInformation", "()Lcom/launchdarkly/sdk/android/ConnectionInformation;");
				}
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.IConnectionInformation> (JNIEnv.CallObjectMethod  (Handle, id_getConnectionInformation), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached delegate for isDisableBackgroundPolling, built around a delegate type that
		/// returns a boolean.
		/// </summary>
		static Delegate? cb_isDisableBackgroundPolling;
#pragma warning disable 0169
		/// <summary>
		/// Builds the isDisableBackgroundPolling connector on first request, following the same
		/// pattern as every other handler getter here.
		/// </summary>
		static Delegate GetIsDisableBackgroundPollingHandler ()
		{
			if (cb_isDisableBackgroundPolling == null)
				cb_isDisableBackgroundPolling = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsDisableBackgroundPolling);
			return cb_isDisableBackgroundPolling;
		}

		/// <summary>
		/// A boolean crosses JNI as a plain value, so unlike the object-returning handlers there is
		/// no reference to create for Java; the managed property value is returned directly.
		/// </summary>
		static bool n_IsDisableBackgroundPolling (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsDisableBackgroundPolling;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for isDisableBackgroundPolling, resolved on the first read of the
		/// property.
		/// </summary>
		IntPtr id_isDisableBackgroundPolling;
		/// <summary>
		/// Descriptor ()Z means no arguments and a boolean result, so the value comes back through
		/// CallBooleanMethod with nothing to wrap or release.
		/// </summary>
		public unsafe bool IsDisableBackgroundPolling {
			get {
				if (id_isDisableBackgroundPolling == IntPtr.Zero) {
					id_isDisableBackgroundPolling = JNIEnv.GetMethodID (class_ref, "isDisableBackgroundPolling", "()Z");
				}
				return JNIEnv.CallBooleanMethod  (Handle, id_isDisableBackgroundPolling);
			}
		}

		/// <summary>
		/// Cached delegate for isInitialized; it is static, so one delegate serves every invoker
		/// instance.
		/// </summary>
		static Delegate? cb_isInitialized;
#pragma warning disable 0169
		/// <summary>
		/// Builds the isInitialized connector once; the interface's Register attribute refers to it
		/// by name.
		/// </summary>
		static Delegate GetIsInitializedHandler ()
		{
			if (cb_isInitialized == null)
				cb_isInitialized = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsInitialized);
			return cb_isInitialized;
		}

		/// <summary>
		/// Forwards a Java call of isInitialized to the managed property and returns the boolean as
		/// is.
		/// </summary>
		static bool n_IsInitialized (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsInitialized;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for isInitialized, filled on the first read.
		/// </summary>
		IntPtr id_isInitialized;
		/// <summary>
		/// Calls isInitialized with descriptor ()Z on the wrapped object and returns its boolean
		/// directly; there are no arguments and no references to manage.
		/// </summary>
		public unsafe bool IsInitialized {
			get {
				if (id_isInitialized == IntPtr.Zero) {
					id_isInitialized = JNIEnv.GetMethodID (class_ref, "isInitialized", "()Z");
				}
				return JNIEnv.CallBooleanMethod  (Handle, id_isInitialized);
			}
		}

		/// <summary>
		/// Cached delegate for isOffline, with the same boolean-returning shape as isInitialized.
		/// </summary>
		static Delegate? cb_isOffline;
#pragma warning disable 0169
		/// <summary>
		/// Builds the isOffline connector lazily and returns the cached delegate on later requests.
		/// </summary>
		static Delegate GetIsOfflineHandler ()
		{
			if (cb_isOffline == null)
				cb_isOffline = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsOffline);
			return cb_isOffline;
		}

		/// <summary>
		/// Forwards a Java call of isOffline to the managed IsOffline property; the n_ method keeps
		/// no state between calls.
		/// </summary>
		static bool n_IsOffline (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.IsOffline;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for isOffline, zero until the first read.
		/// </summary>
		IntPtr id_isOffline;
		/// <summary>
		/// Reads isOffline from the wrapped Java object. Because every read makes a fresh JNI call,
		/// the value reflects the Java object's state at that moment rather than a cached copy.
		/// </summary>
		public unsafe bool IsOffline {
			get {
				if (id_isOffline == IntPtr.Zero) {
					id_isOffline = JNIEnv.GetMethodID (class_ref, "isOffline", "()Z");
				}
				return JNIEnv.CallBooleanMethod  (Handle, id_isOffline);
			}
		}

		/// <summary>
		/// Cached delegate for getVersion; its pointer-returning type fits a java.lang.String
		/// result.
		/// </summary>
		static Delegate? cb_getVersion;
#pragma warning disable 0169
		/// <summary>
		/// Builds the getVersion connector once, as named in the Register attribute on Version.
		/// </summary>
		static Delegate GetGetVersionHandler ()
		{
			if (cb_getVersion == null)
				cb_getVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetVersion);
			return cb_getVersion;
		}

		/// <summary>
		/// NewString turns the managed Version string into a new Java string local reference, which
		/// becomes the return value Java receives.
		/// </summary>
		static IntPtr n_GetVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.Version);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for getVersion, resolved against class_ref on the first read.
		/// </summary>
		IntPtr id_getVersion;
		/// <summary>
		/// GetString converts the returned java.lang.String into a .NET string. With
		/// TransferLocalRef it also takes over the local reference, so no separate DeleteLocalRef
		/// is needed.
		/// </summary>
		public unsafe string? Version {
			get {
				if (id_getVersion == IntPtr.Zero) {
					id_getVersion = JNIEnv.GetMethodID (class_ref, "getVersion", "()Ljava/lang/String;");
				}
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getVersion), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Cached delegate for allFlags, returning a pointer because the result is a java.util.Map
		/// reference.
		/// </summary>
		static Delegate? cb_allFlags;
#pragma warning disable 0169
		/// <summary>
		/// Builds the allFlags connector on first use and hands back the cached instance afterward.
		/// </summary>
		static Delegate GetAllFlagsHandler ()
		{
			if (cb_allFlags == null)
				cb_allFlags = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_AllFlags);
			return cb_allFlags;
		}

		/// <summary>
		/// JavaDictionary&lt;string, LDValue&gt;.ToLocalJniHandle turns the managed dictionary from
		/// AllFlags into a Java Map local reference, which is returned to the Java caller.
		/// </summary>
		static IntPtr n_AllFlags (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return global::Android.Runtime.JavaDictionary<string, Com.Launchdarkly.Sdk.LDValue>.ToLocalJniHandle (__this.AllFlags ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for allFlags, zero until AllFlags is first called.
		/// </summary>
		IntPtr id_allFlags;
		/// <summary>
		/// Descriptor ()Ljava/util/Map; returns an untyped Map. JavaDictionary&lt;string,
		/// LDValue&gt;.FromJniHandle wraps it as a dictionary with string keys and LDValue values
		/// and takes over the local reference through TransferLocalRef.
		/// </summary>
		public unsafe global::System.Collections.Generic.IDictionary<string, global::Com.Launchdarkly.Sdk.LDValue>? AllFlags ()
		{
			if (id_allFlags == IntPtr.Zero) {
				id_allFlags = JNIEnv.GetMethodID (class_ref, "allFlags", "()Ljava/util/Map;");
			}
			return global::Android.Runtime.JavaDictionary<string, Com.Launchdarkly.Sdk.LDValue>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_allFlags), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached delegate for boolVariation. Its shape carries the string as a pointer and the
		/// bool as a value, and returns a bool.
		/// </summary>
		static Delegate? cb_boolVariation_Ljava_lang_String_Z;
#pragma warning disable 0169
		/// <summary>
		/// Builds the boolVariation connector once. The suffix in its name mirrors the descriptor,
		/// which keeps it apart from the other variation handlers.
		/// </summary>
		static Delegate GetBoolVariation_Ljava_lang_String_ZHandler ()
		{
			if (cb_boolVariation_Ljava_lang_String_Z == null)
				cb_boolVariation_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_Z) n_BoolVariation_Ljava_lang_String_Z);
			return cb_boolVariation_Ljava_lang_String_Z;
		}

		/// <summary>
		/// native_p0 is converted to a .NET string with DoNotTransfer, because Java still owns the
		/// argument reference and will release it itself. p1 arrives already as a bool, and the
		/// managed result goes back unchanged.
		/// </summary>
		static bool n_BoolVariation_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			bool __ret = __this.BoolVariation (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for boolVariation with descriptor (Ljava/lang/String;Z)Z; zero until
		/// first use.
		/// </summary>
		IntPtr id_boolVariation_Ljava_lang_String_Z;
		/// <summary>
		/// The order matters. The string becomes a Java local reference first, it is placed with p1
		/// in a two-slot JValue array on the stack, the call runs, and only then is the reference
		/// deleted. Deleting it earlier would pass Java a dead reference, and skipping the delete
		/// would leave it occupying the local reference table.
		/// </summary>
		public unsafe bool BoolVariation (string? p0, bool p1)
		{
			if (id_boolVariation_Ljava_lang_String_Z == IntPtr.Zero) {
				id_boolVariation_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "boolVariation", "(Ljava/lang/String;Z)Z");
			}
			// Example: BoolVariation("k", false) creates one local reference native_p0 for "k".
			// __args[0] then holds that reference and __args[1] holds false, matching the String
			// and boolean slots of the descriptor.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			// CallBooleanMethod returns a plain bool, so __ret needs no conversion and can be
			// returned after the cleanup below.
			bool __ret = JNIEnv.CallBooleanMethod  (Handle, id_boolVariation_Ljava_lang_String_Z, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for boolVariationDetail. It has the same parameters as boolVariation but
		/// returns a pointer, because the result is an object.
		/// </summary>
		static Delegate? cb_boolVariationDetail_Ljava_lang_String_Z;
#pragma warning disable 0169
		/// <summary>
		/// Builds the boolVariationDetail connector once and reuses it afterward.
		/// </summary>
		static Delegate GetBoolVariationDetail_Ljava_lang_String_ZHandler ()
		{
			if (cb_boolVariationDetail_Ljava_lang_String_Z == null)
				cb_boolVariationDetail_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_L) n_BoolVariationDetail_Ljava_lang_String_Z);
			return cb_boolVariationDetail_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Converts the borrowed string, calls the managed BoolVariationDetail and returns the
		/// EvaluationDetail to Java as a new local reference.
		/// </summary>
		static IntPtr n_BoolVariationDetail_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.BoolVariationDetail (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for boolVariationDetail, resolved on the first call.
		/// </summary>
		IntPtr id_boolVariationDetail_Ljava_lang_String_Z;
		/// <summary>
		/// Prepares its arguments exactly as BoolVariation does, but the object result is wrapped
		/// as EvaluationDetail with TransferLocalRef before native_p0 is deleted. The ! after
		/// GetObject only silences nullable analysis; the method is still declared to return a
		/// nullable EvaluationDetail.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Sdk.EvaluationDetail? BoolVariationDetail (string? p0, bool p1)
		{
			if (id_boolVariationDetail_Ljava_lang_String_Z == IntPtr.Zero) {
				id_boolVariationDetail_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "boolVariationDetail", "(Ljava/lang/String;Z)Lcom/launchdarkly/sdk/EvaluationDetail;");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			global::Com.Launchdarkly.Sdk.EvaluationDetail __ret = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.EvaluationDetail> (JNIEnv.CallObjectMethod  (Handle, id_boolVariationDetail_Ljava_lang_String_Z, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for doubleVariation: a string pointer and a double in, a double out.
		/// </summary>
		static Delegate? cb_doubleVariation_Ljava_lang_String_D;
#pragma warning disable 0169
		/// <summary>
		/// Builds the doubleVariation connector lazily, using the same pattern as the other handler
		/// getters.
		/// </summary>
		static Delegate GetDoubleVariation_Ljava_lang_String_DHandler ()
		{
			if (cb_doubleVariation_Ljava_lang_String_D == null)
				cb_doubleVariation_Ljava_lang_String_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLD_D) n_DoubleVariation_Ljava_lang_String_D);
			return cb_doubleVariation_Ljava_lang_String_D;
		}

		/// <summary>
		/// Forwards a Java doubleVariation call: the string is converted from a borrowed reference,
		/// p1 passes through as a double, and the managed result is returned as a double.
		/// </summary>
		static double n_DoubleVariation_Ljava_lang_String_D (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			double __ret = __this.DoubleVariation (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for doubleVariation, zero until the first DoubleVariation call.
		/// </summary>
		IntPtr id_doubleVariation_Ljava_lang_String_D;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='doubleVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		public unsafe double DoubleVariation (string? p0, double p1)
		{
			if (id_doubleVariation_Ljava_lang_String_D == IntPtr.Zero) {
				id_doubleVariation_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "doubleVariation", "(Ljava/lang/String;D)D");
			}
			// Descriptor (Ljava/lang/String;D)D takes a String and a double and returns a double.
			// p1 goes into the second JValue slot by value and needs no release, so native_p0 is
			// the only reference deleted after CallDoubleMethod.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			double __ret = JNIEnv.CallDoubleMethod  (Handle, id_doubleVariation_Ljava_lang_String_D, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for doubleVariationDetail, which returns an object pointer.
		/// </summary>
		static Delegate? cb_doubleVariationDetail_Ljava_lang_String_D;
#pragma warning disable 0169
		/// <summary>
		/// Builds the doubleVariationDetail connector on first request.
		/// </summary>
		static Delegate GetDoubleVariationDetail_Ljava_lang_String_DHandler ()
		{
			if (cb_doubleVariationDetail_Ljava_lang_String_D == null)
				cb_doubleVariationDetail_Ljava_lang_String_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLD_L) n_DoubleVariationDetail_Ljava_lang_String_D);
			return cb_doubleVariationDetail_Ljava_lang_String_D;
		}

		/// <summary>
		/// Returns the managed DoubleVariationDetail result to Java as a new local reference; the
		/// incoming string reference stays owned by Java.
		/// </summary>
		static IntPtr n_DoubleVariationDetail_Ljava_lang_String_D (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, double p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.DoubleVariationDetail (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for doubleVariationDetail, filled lazily.
		/// </summary>
		IntPtr id_doubleVariationDetail_Ljava_lang_String_D;
		/// <summary>
		/// Takes the same two-slot argument path as DoubleVariation. The EvaluationDetail result
		/// takes over its local reference through TransferLocalRef, and afterwards only the string
		/// reference is deleted.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Sdk.EvaluationDetail? DoubleVariationDetail (string? p0, double p1)
		{
			if (id_doubleVariationDetail_Ljava_lang_String_D == IntPtr.Zero) {
				id_doubleVariationDetail_Ljava_lang_String_D = JNIEnv.GetMethodID (class_ref, "doubleVariationDetail", "(Ljava/lang/String;D)Lcom/launchdarkly/sdk/EvaluationDetail;");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			global::Com.Launchdarkly.Sdk.EvaluationDetail __ret = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.EvaluationDetail> (JNIEnv.CallObjectMethod  (Handle, id_doubleVariationDetail_Ljava_lang_String_D, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for identify: one object pointer in, an object pointer out.
		/// </summary>
		static Delegate? cb_identify_Lcom_launchdarkly_sdk_LDUser_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the identify connector once; its name matches the Register attribute on Identify.
		/// </summary>
		static Delegate GetIdentify_Lcom_launchdarkly_sdk_LDUser_Handler ()
		{
			if (cb_identify_Lcom_launchdarkly_sdk_LDUser_ == null)
				cb_identify_Lcom_launchdarkly_sdk_LDUser_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Identify_Lcom_launchdarkly_sdk_LDUser_);
			return cb_identify_Lcom_launchdarkly_sdk_LDUser_;
		}

		/// <summary>
		/// Wraps the incoming LDUser as its managed peer with DoNotTransfer, calls the managed
		/// Identify and returns the resulting future to Java as a new local reference.
		/// </summary>
		static IntPtr n_Identify_Lcom_launchdarkly_sdk_LDUser_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.LDUser? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.LDUser> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.Identify (p0));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for identify, whose descriptor takes an LDUser and returns a
		/// java.util.concurrent.Future.
		/// </summary>
		IntPtr id_identify_Lcom_launchdarkly_sdk_LDUser_;
		/// <summary>
		/// The LDUser peer goes straight into the JValue, which carries the peer's existing handle.
		/// No local reference is created, so none is deleted after the call. The returned Future is
		/// wrapped as IFuture with TransferLocalRef.
		/// </summary>
		public unsafe global::Java.Util.Concurrent.IFuture? Identify (global::Com.Launchdarkly.Sdk.LDUser? p0)
		{
			if (id_identify_Lcom_launchdarkly_sdk_LDUser_ == IntPtr.Zero) {
				id_identify_Lcom_launchdarkly_sdk_LDUser_ = JNIEnv.GetMethodID (class_ref, "identify", "(Lcom/launchdarkly/sdk/LDUser;)Ljava/util/concurrent/Future;");
			}
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			global::Java.Util.Concurrent.IFuture? __ret = global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.IFuture> (JNIEnv.CallObjectMethod  (Handle, id_identify_Lcom_launchdarkly_sdk_LDUser_, __args), JniHandleOwnership.TransferLocalRef);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for intVariation: a string pointer and an int in, an int out.
		/// </summary>
		static Delegate? cb_intVariation_Ljava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// Builds the intVariation connector lazily and returns the cached delegate after that.
		/// </summary>
		static Delegate GetIntVariation_Ljava_lang_String_IHandler ()
		{
			if (cb_intVariation_Ljava_lang_String_I == null)
				cb_intVariation_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_I) n_IntVariation_Ljava_lang_String_I);
			return cb_intVariation_Ljava_lang_String_I;
		}

		/// <summary>
		/// Forwards a Java intVariation call: the borrowed string is converted and the int is
		/// passed and returned by value.
		/// </summary>
		static int n_IntVariation_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			int __ret = __this.IntVariation (p0, p1);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for intVariation, zero until IntVariation is first called.
		/// </summary>
		IntPtr id_intVariation_Ljava_lang_String_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='intVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		public unsafe int IntVariation (string? p0, int p1)
		{
			if (id_intVariation_Ljava_lang_String_I == IntPtr.Zero) {
				id_intVariation_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "intVariation", "(Ljava/lang/String;I)I");
			}
			// Descriptor (Ljava/lang/String;I)I. The string becomes the one local reference in
			// slot 0, the int sits in slot 1 by value, and CallIntMethod returns the int that is
			// handed back after native_p0 is deleted.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			int __ret = JNIEnv.CallIntMethod  (Handle, id_intVariation_Ljava_lang_String_I, __args);
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for intVariationDetail, which returns an object pointer.
		/// </summary>
		static Delegate? cb_intVariationDetail_Ljava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// Builds the intVariationDetail connector on first use.
		/// </summary>
		static Delegate GetIntVariationDetail_Ljava_lang_String_IHandler ()
		{
			if (cb_intVariationDetail_Ljava_lang_String_I == null)
				cb_intVariationDetail_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_L) n_IntVariationDetail_Ljava_lang_String_I);
			return cb_intVariationDetail_Ljava_lang_String_I;
		}

		/// <summary>
		/// Converts the borrowed string, calls the managed IntVariationDetail and returns the
		/// EvaluationDetail to Java as a new local reference.
		/// </summary>
		static IntPtr n_IntVariationDetail_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.IntVariationDetail (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for intVariationDetail, resolved lazily against class_ref.
		/// </summary>
		IntPtr id_intVariationDetail_Ljava_lang_String_I;
		/// <summary>
		/// Follows the same steps as IntVariation, but wraps the object result as EvaluationDetail
		/// through TransferLocalRef before deleting the string reference.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Sdk.EvaluationDetail? IntVariationDetail (string? p0, int p1)
		{
			if (id_intVariationDetail_Ljava_lang_String_I == IntPtr.Zero) {
				id_intVariationDetail_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "intVariationDetail", "(Ljava/lang/String;I)Lcom/launchdarkly/sdk/EvaluationDetail;");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			global::Com.Launchdarkly.Sdk.EvaluationDetail __ret = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.EvaluationDetail> (JNIEnv.CallObjectMethod  (Handle, id_intVariationDetail_Ljava_lang_String_I, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for jsonValueVariation: two object pointers in, an object pointer out.
		/// </summary>
		static Delegate? cb_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the jsonValueVariation connector once; later requests get the cached delegate.
		/// </summary>
		static Delegate GetJsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_Handler ()
		{
			if (cb_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ == null)
				cb_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_JsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_);
			return cb_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
		}

		/// <summary>
		/// Both arguments arrive as references owned by Java. The string is converted, the LDValue
		/// is wrapped as its peer with DoNotTransfer, and the managed LDValue result is returned as
		/// a new local reference.
		/// </summary>
		static IntPtr n_JsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.LDValue? p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.LDValue> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.JsonValueVariation (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for jsonValueVariation, which takes a String and an LDValue and returns
		/// an LDValue.
		/// </summary>
		IntPtr id_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
		/// <summary>
		/// Only the string needs a new local reference. The LDValue goes into slot 1 through its
		/// own handle, so exactly one DeleteLocalRef follows the call. The returned LDValue takes
		/// over its local reference through TransferLocalRef.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Sdk.LDValue? JsonValueVariation (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1)
		{
			if (id_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ == IntPtr.Zero) {
				id_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ = JNIEnv.GetMethodID (class_ref, "jsonValueVariation", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;)Lcom/launchdarkly/sdk/LDValue;");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			global::Com.Launchdarkly.Sdk.LDValue __ret = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.LDValue> (JNIEnv.CallObjectMethod  (Handle, id_jsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for jsonValueVariationDetail, with the same two-pointer shape as
		/// jsonValueVariation.
		/// </summary>
		static Delegate? cb_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the jsonValueVariationDetail connector lazily.
		/// </summary>
		static Delegate GetJsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_Handler ()
		{
			if (cb_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ == null)
				cb_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_JsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_);
			return cb_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
		}

		/// <summary>
		/// Converts the string and wraps the LDValue, neither with ownership, and returns the
		/// managed EvaluationDetail to Java as a new local reference.
		/// </summary>
		static IntPtr n_JsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.LDValue? p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.LDValue> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.JsonValueVariationDetail (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for jsonValueVariationDetail, zero until the first call.
		/// </summary>
		IntPtr id_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
		/// <summary>
		/// Passes arguments the same way as JsonValueVariation and wraps the result as
		/// EvaluationDetail with TransferLocalRef. As before, only native_p0 is created here, so
		/// only it is deleted.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Sdk.EvaluationDetail? JsonValueVariationDetail (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1)
		{
			if (id_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ == IntPtr.Zero) {
				id_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ = JNIEnv.GetMethodID (class_ref, "jsonValueVariationDetail", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;)Lcom/launchdarkly/sdk/EvaluationDetail;");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			global::Com.Launchdarkly.Sdk.EvaluationDetail __ret = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.EvaluationDetail> (JNIEnv.CallObjectMethod  (Handle, id_jsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for registerAllFlagsListener: one object pointer in, void out.
		/// </summary>
		static Delegate? cb_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the registerAllFlagsListener connector once, as named in its Register attribute.
		/// </summary>
		static Delegate GetRegisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_Handler ()
		{
			if (cb_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ == null)
				cb_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_);
			return cb_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_;
		}

		/// <summary>
		/// Wraps the incoming listener as its managed ILDAllFlagsListener peer without taking
		/// ownership and hands it to the managed RegisterAllFlagsListener.
		/// </summary>
		static void n_RegisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.RegisterAllFlagsListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for registerAllFlagsListener, filled on the first call.
		/// </summary>
		IntPtr id_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_;
		/// <summary>
		/// The listener's existing handle goes into the single JValue slot, so the Java side
		/// receives the same object the managed peer wraps. No reference is created and none is
		/// released.
		/// </summary>
		public unsafe void RegisterAllFlagsListener (global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener? p0)
		{
			if (id_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ == IntPtr.Zero) {
				id_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ = JNIEnv.GetMethodID (class_ref, "registerAllFlagsListener", "(Lcom/launchdarkly/sdk/android/LDAllFlagsListener;)V");
			}
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_registerAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_, __args);
		}

		/// <summary>
		/// Cached delegate for registerFeatureFlagListener: two object pointers in, void out.
		/// </summary>
		static Delegate? cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the registerFeatureFlagListener connector lazily and reuses it afterward.
		/// </summary>
		static Delegate GetRegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_Handler ()
		{
			if (cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ == null)
				cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_RegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_);
			return cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_;
		}

		/// <summary>
		/// Converts the borrowed string, wraps the listener as its IFeatureFlagChangeListener peer,
		/// and forwards both to the managed RegisterFeatureFlagListener.
		/// </summary>
		static void n_RegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.RegisterFeatureFlagListener (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for registerFeatureFlagListener, resolved against class_ref on first
		/// use.
		/// </summary>
		IntPtr id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_;
		/// <summary>
		/// The string becomes the one local reference in slot 0, the listener passes through its
		/// own handle in slot 1, and after CallVoidMethod only the string reference is deleted.
		/// </summary>
		public unsafe void RegisterFeatureFlagListener (string? p0, global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener? p1)
		{
			if (id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ == IntPtr.Zero) {
				id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ = JNIEnv.GetMethodID (class_ref, "registerFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/sdk/android/FeatureFlagChangeListener;)V");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for registerStatusListener, with the same one-pointer void shape as
		/// registerAllFlagsListener.
		/// </summary>
		static Delegate? cb_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the registerStatusListener connector once.
		/// </summary>
		static Delegate GetRegisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_Handler ()
		{
			if (cb_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ == null)
				cb_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_);
			return cb_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_;
		}

		/// <summary>
		/// Wraps the incoming ILDStatusListener peer with DoNotTransfer and forwards it to the
		/// managed RegisterStatusListener.
		/// </summary>
		static void n_RegisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.Android.ILDStatusListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDStatusListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.RegisterStatusListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for registerStatusListener, zero until the first call.
		/// </summary>
		IntPtr id_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_;
		/// <summary>
		/// Passes the listener's handle in one JValue slot and calls the void Java method; nothing
		/// is allocated that needs releasing.
		/// </summary>
		public unsafe void RegisterStatusListener (global::Com.Launchdarkly.Sdk.Android.ILDStatusListener? p0)
		{
			if (id_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ == IntPtr.Zero) {
				id_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ = JNIEnv.GetMethodID (class_ref, "registerStatusListener", "(Lcom/launchdarkly/sdk/android/LDStatusListener;)V");
			}
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_registerStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_, __args);
		}

		/// <summary>
		/// Cached delegate for setOffline, which takes no arguments and returns void.
		/// </summary>
		static Delegate? cb_setOffline;
#pragma warning disable 0169
		/// <summary>
		/// Builds the setOffline connector on first use.
		/// </summary>
		static Delegate GetSetOfflineHandler ()
		{
			if (cb_setOffline == null)
				cb_setOffline = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_SetOffline);
			return cb_setOffline;
		}

		/// <summary>
		/// Forwards a Java setOffline call to the managed SetOffline of the implementing object.
		/// </summary>
		static void n_SetOffline (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetOffline ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for setOffline, resolved lazily.
		/// </summary>
		IntPtr id_setOffline;
		/// <summary>
		/// Calls setOffline with descriptor ()V. IsOffline makes its own JNI call on every read, so
		/// it will show whatever state the Java object holds after this call.
		/// </summary>
		public unsafe void SetOffline ()
		{
			if (id_setOffline == IntPtr.Zero) {
				id_setOffline = JNIEnv.GetMethodID (class_ref, "setOffline", "()V");
			}
			JNIEnv.CallVoidMethod  (Handle, id_setOffline);
		}

		/// <summary>
		/// Cached delegate for setOnline, with the same shape as setOffline.
		/// </summary>
		static Delegate? cb_setOnline;
#pragma warning disable 0169
		/// <summary>
		/// Builds the setOnline connector once and returns the cached delegate afterward.
		/// </summary>
		static Delegate GetSetOnlineHandler ()
		{
			if (cb_setOnline == null)
				cb_setOnline = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_SetOnline);
			return cb_setOnline;
		}

		/// <summary>
		/// Forwards a Java setOnline call to the managed SetOnline.
		/// </summary>
		static void n_SetOnline (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.SetOnline ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for setOnline, zero until SetOnline is first called.
		/// </summary>
		IntPtr id_setOnline;
		/// <summary>
		/// Calls setOnline with descriptor ()V on the wrapped object; there are no arguments and no
		/// references to manage.
		/// </summary>
		public unsafe void SetOnline ()
		{
			if (id_setOnline == IntPtr.Zero) {
				id_setOnline = JNIEnv.GetMethodID (class_ref, "setOnline", "()V");
			}
			JNIEnv.CallVoidMethod  (Handle, id_setOnline);
		}

		/// <summary>
		/// Cached delegate for stringVariation: two string pointers in, a string pointer out.
		/// </summary>
		static Delegate? cb_stringVariation_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the stringVariation connector lazily, using the same pattern as the other handler
		/// getters.
		/// </summary>
		static Delegate GetStringVariation_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_stringVariation_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_stringVariation_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_StringVariation_Ljava_lang_String_Ljava_lang_String_);
			return cb_stringVariation_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts both strings from references Java still owns, calls the managed
		/// StringVariation, and returns the result as a new Java string through NewString.
		/// </summary>
		static IntPtr n_StringVariation_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.StringVariation (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for stringVariation, whose descriptor takes two Strings and returns a
		/// String.
		/// </summary>
		IntPtr id_stringVariation_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Creates one local reference per string argument and deletes both after the call. The
		/// result is converted by GetString with TransferLocalRef before those deletions. Example:
		/// StringVariation("a", "b") holds three local references at its peak: native_p0, native_p1
		/// and the returned string, which GetString takes over.
		/// </summary>
		public unsafe string? StringVariation (string? p0, string? p1)
		{
			if (id_stringVariation_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero) {
				id_stringVariation_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "stringVariation", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			string? __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_stringVariation_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for stringVariationDetail, with the same two-pointer shape as
		/// stringVariation.
		/// </summary>
		static Delegate? cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the stringVariationDetail connector once.
		/// </summary>
		static Delegate GetStringVariationDetail_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_StringVariationDetail_Ljava_lang_String_Ljava_lang_String_);
			return cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts both borrowed strings and returns the managed EvaluationDetail to Java as a new
		/// local reference.
		/// </summary>
		static IntPtr n_StringVariationDetail_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.StringVariationDetail (p0, p1));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for stringVariationDetail, filled on the first call.
		/// </summary>
		IntPtr id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
		/// <summary>
		/// Follows the same two-reference path as StringVariation, wrapping the object result as
		/// EvaluationDetail with TransferLocalRef. Both native_p0 and native_p1 are deleted
		/// afterwards, in the order they were created.
		/// </summary>
		public unsafe global::Com.Launchdarkly.Sdk.EvaluationDetail? StringVariationDetail (string? p0, string? p1)
		{
			if (id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero) {
				id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "stringVariationDetail", "(Ljava/lang/String;Ljava/lang/String;)Lcom/launchdarkly/sdk/EvaluationDetail;");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			global::Com.Launchdarkly.Sdk.EvaluationDetail __ret = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.EvaluationDetail> (JNIEnv.CallObjectMethod  (Handle, id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __ret;
		}

		/// <summary>
		/// Cached delegate for track: one string pointer in, void out.
		/// </summary>
		static Delegate? cb_track_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the track connector lazily.
		/// </summary>
		static Delegate GetTrack_Ljava_lang_String_Handler ()
		{
			if (cb_track_Ljava_lang_String_ == null)
				cb_track_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Track_Ljava_lang_String_);
			return cb_track_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the borrowed string and forwards it to the managed Track.
		/// </summary>
		static void n_Track_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.Track (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for track, zero until Track is first called.
		/// </summary>
		IntPtr id_track_Ljava_lang_String_;
		/// <summary>
		/// Uses a one-slot JValue array for the single string reference, calls the void method, and
		/// then deletes that reference.
		/// </summary>
		public unsafe void Track (string? p0)
		{
			if (id_track_Ljava_lang_String_ == IntPtr.Zero) {
				id_track_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "track", "(Ljava/lang/String;)V");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			JNIEnv.CallVoidMethod  (Handle, id_track_Ljava_lang_String_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for trackData: a string pointer and an LDValue pointer in, void out.
		/// </summary>
		static Delegate? cb_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the trackData connector once and reuses it afterward.
		/// </summary>
		static Delegate GetTrackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_Handler ()
		{
			if (cb_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ == null)
				cb_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_TrackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_);
			return cb_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
		}

		/// <summary>
		/// Converts the string and wraps the LDValue, both without taking ownership, then forwards
		/// them to the managed TrackData.
		/// </summary>
		static void n_TrackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.LDValue? p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.LDValue> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.TrackData (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for trackData, resolved against class_ref on first use.
		/// </summary>
		IntPtr id_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_;
		/// <summary>
		/// Only the string is turned into a new local reference. The LDValue rides in slot 1 on its
		/// own handle, so the single DeleteLocalRef after the call is all the cleanup needed.
		/// </summary>
		public unsafe void TrackData (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1)
		{
			if (id_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ == IntPtr.Zero) {
				id_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_ = JNIEnv.GetMethodID (class_ref, "trackData", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;)V");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_trackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for trackMetric: two object pointers and a double in, void out.
		/// </summary>
		static Delegate? cb_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D;
#pragma warning disable 0169
		/// <summary>
		/// Builds the trackMetric connector lazily and returns it on every later request.
		/// </summary>
		static Delegate GetTrackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_DHandler ()
		{
			if (cb_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D == null)
				cb_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLD_V) n_TrackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D);
			return cb_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D;
		}

		/// <summary>
		/// Converts the string, wraps the LDValue peer, passes the double through by value, and
		/// forwards all three to the managed TrackMetric.
		/// </summary>
		static void n_TrackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, double p2)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.LDValue? p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.LDValue> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.TrackMetric (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for trackMetric, zero until the first call.
		/// </summary>
		IntPtr id_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D;
		/// <summary>
		/// Uses a three-slot array matching a descriptor that takes a String, an LDValue and a
		/// double and returns void: slot 0 is the new string reference, slot 1 the LDValue's own
		/// handle, slot 2 the double. Only slot 0 was created here, so only it is deleted.
		/// </summary>
		public unsafe void TrackMetric (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1, double p2)
		{
			if (id_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D == IntPtr.Zero) {
				id_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D = JNIEnv.GetMethodID (class_ref, "trackMetric", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;D)V");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_trackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_D, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for unregisterAllFlagsListener, with the same shape as
		/// registerAllFlagsListener.
		/// </summary>
		static Delegate? cb_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the unregisterAllFlagsListener connector once.
		/// </summary>
		static Delegate GetUnregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_Handler ()
		{
			if (cb_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ == null)
				cb_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UnregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_);
			return cb_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_;
		}

		/// <summary>
		/// Wraps the incoming listener peer with DoNotTransfer and forwards it to the managed
		/// UnregisterAllFlagsListener.
		/// </summary>
		static void n_UnregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.UnregisterAllFlagsListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for unregisterAllFlagsListener, filled lazily.
		/// </summary>
		IntPtr id_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_;
		/// <summary>
		/// Passes the listener's own handle, so the Java side sees the same object that was passed
		/// to RegisterAllFlagsListener when the same managed peer is used. No reference is created
		/// or released here.
		/// </summary>
		public unsafe void UnregisterAllFlagsListener (global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener? p0)
		{
			if (id_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ == IntPtr.Zero) {
				id_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_ = JNIEnv.GetMethodID (class_ref, "unregisterAllFlagsListener", "(Lcom/launchdarkly/sdk/android/LDAllFlagsListener;)V");
			}
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_unregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_, __args);
		}

		/// <summary>
		/// Cached delegate for unregisterFeatureFlagListener: a string pointer and a listener
		/// pointer in, void out.
		/// </summary>
		static Delegate? cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the unregisterFeatureFlagListener connector lazily.
		/// </summary>
		static Delegate GetUnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_Handler ()
		{
			if (cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ == null)
				cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_UnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_);
			return cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_;
		}

		/// <summary>
		/// Converts the borrowed string, wraps the listener peer, and forwards both to the managed
		/// UnregisterFeatureFlagListener.
		/// </summary>
		static void n_UnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			__this.UnregisterFeatureFlagListener (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for unregisterFeatureFlagListener, zero until first use.
		/// </summary>
		IntPtr id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_;
		/// <summary>
		/// Mirrors RegisterFeatureFlagListener: one new string reference in slot 0, the listener's
		/// handle in slot 1, and the string reference deleted after the call.
		/// </summary>
		public unsafe void UnregisterFeatureFlagListener (string? p0, global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener? p1)
		{
			if (id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ == IntPtr.Zero) {
				id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_ = JNIEnv.GetMethodID (class_ref, "unregisterFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/sdk/android/FeatureFlagChangeListener;)V");
			}
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_, __args);
			JNIEnv.DeleteLocalRef (native_p0);
		}

		/// <summary>
		/// Cached delegate for unregisterStatusListener, with one object pointer in and void out.
		/// </summary>
		static Delegate? cb_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the unregisterStatusListener connector once and returns the cached delegate
		/// afterward.
		/// </summary>
		static Delegate GetUnregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_Handler ()
		{
			if (cb_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ == null)
				cb_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_UnregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_);
			return cb_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_;
		}

		/// <summary>
		/// Wraps the incoming ILDStatusListener peer without taking ownership and forwards it to
		/// the managed UnregisterStatusListener.
		/// </summary>
		static void n_UnregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Sdk.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Sdk.Android.ILDStatusListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.ILDStatusListener> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.UnregisterStatusListener (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for unregisterStatusListener, resolved against class_ref on the first
		/// call.
		/// </summary>
		IntPtr id_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_;
		/// <summary>
		/// Passes the listener's handle in a one-slot array and calls the void Java method. Like
		/// the other listener calls, it creates no references, so nothing is deleted.
		/// </summary>
		public unsafe void UnregisterStatusListener (global::Com.Launchdarkly.Sdk.Android.ILDStatusListener? p0)
		{
			if (id_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ == IntPtr.Zero) {
				id_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_ = JNIEnv.GetMethodID (class_ref, "unregisterStatusListener", "(Lcom/launchdarkly/sdk/android/LDStatusListener;)V");
			}
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod (Handle, id_unregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_, __args);
		}

	}

	/// <summary>
	/// Managed view of the Java interface. Each member's Register attribute gives the Java method
	/// name, its JNI descriptor, and the name of the static handler getter in
	/// ILDClientInterfaceInvoker that links Java calls to a managed implementation. Java getters
	/// such as getVersion and isOffline appear as read-only properties. ICloseable adds Close,
	/// which the invoker implements next to Flush and the other members here.
	/// </summary>
	[global::Android.Runtime.Register ("com/launchdarkly/sdk/android/LDClientInterface", DoNotGenerateAcw=true)]
	public interface ILDClientInterface : global::Java.IO.ICloseable {
		// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='getConnectionInformation' and count(parameter)=0]"
		[Register ("getConnectionInformation", "()Lcom/launchdarkly/sdk/android/ConnectionInformation;", "GetGetConnectionInformationHandler")]
		global::Com.Launchdarkly.Sdk.Android.IConnectionInformation? ConnectionInformation { get; }

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='isDisableBackgroundPolling' and count(parameter)=0]"
		[Register ("isDisableBackgroundPolling", "()Z", "GetIsDisableBackgroundPollingHandler")]
		bool IsDisableBackgroundPolling { get; }

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='isInitialized' and count(parameter)=0]"
		[Register ("isInitialized", "()Z", "GetIsInitializedHandler")]
		bool IsInitialized { get; }

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='isOffline' and count(parameter)=0]"
		[Register ("isOffline", "()Z", "GetIsOfflineHandler")]
		bool IsOffline { get; }

		// Metadata.xml XPath interface reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='getVersion' and count(parameter)=0]"
		[Register ("getVersion", "()Ljava/lang/String;", "GetGetVersionHandler")]
		string? Version { get; }

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='allFlags' and count(parameter)=0]"
		[Register ("allFlags", "()Ljava/util/Map;", "GetAllFlagsHandler")]
		IDictionary<string, global::Com.Launchdarkly.Sdk.LDValue>? AllFlags ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='boolVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[Register ("boolVariation", "(Ljava/lang/String;Z)Z", "GetBoolVariation_Ljava_lang_String_ZHandler")]
		bool BoolVariation (string? p0, bool p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='boolVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='boolean']]"
		[Register ("boolVariationDetail", "(Ljava/lang/String;Z)Lcom/launchdarkly/sdk/EvaluationDetail;", "GetBoolVariationDetail_Ljava_lang_String_ZHandler")]
		global::Com.Launchdarkly.Sdk.EvaluationDetail? BoolVariationDetail (string? p0, bool p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='doubleVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		[Register ("doubleVariation", "(Ljava/lang/String;D)D", "GetDoubleVariation_Ljava_lang_String_DHandler")]
		double DoubleVariation (string? p0, double p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='doubleVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='double']]"
		[Register ("doubleVariationDetail", "(Ljava/lang/String;D)Lcom/launchdarkly/sdk/EvaluationDetail;", "GetDoubleVariationDetail_Ljava_lang_String_DHandler")]
		global::Com.Launchdarkly.Sdk.EvaluationDetail? DoubleVariationDetail (string? p0, double p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='flush' and count(parameter)=0]"
		[Register ("flush", "()V", "GetFlushHandler")]
		void Flush ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='identify' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.sdk.LDUser']]"
		[Register ("identify", "(Lcom/launchdarkly/sdk/LDUser;)Ljava/util/concurrent/Future;", "GetIdentify_Lcom_launchdarkly_sdk_LDUser_Handler")]
		global::Java.Util.Concurrent.IFuture? Identify (global::Com.Launchdarkly.Sdk.LDUser? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='intVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("intVariation", "(Ljava/lang/String;I)I", "GetIntVariation_Ljava_lang_String_IHandler")]
		int IntVariation (string? p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='intVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='int']]"
		[Register ("intVariationDetail", "(Ljava/lang/String;I)Lcom/launchdarkly/sdk/EvaluationDetail;", "GetIntVariationDetail_Ljava_lang_String_IHandler")]
		global::Com.Launchdarkly.Sdk.EvaluationDetail? IntVariationDetail (string? p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='jsonValueVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.sdk.LDValue']]"
		[Register ("jsonValueVariation", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;)Lcom/launchdarkly/sdk/LDValue;", "GetJsonValueVariation_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_Handler")]
		global::Com.Launchdarkly.Sdk.LDValue? JsonValueVariation (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='jsonValueVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.sdk.LDValue']]"
		[Register ("jsonValueVariationDetail", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;)Lcom/launchdarkly/sdk/EvaluationDetail;", "GetJsonValueVariationDetail_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_Handler")]
		global::Com.Launchdarkly.Sdk.EvaluationDetail? JsonValueVariationDetail (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='registerAllFlagsListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.sdk.android.LDAllFlagsListener']]"
		[Register ("registerAllFlagsListener", "(Lcom/launchdarkly/sdk/android/LDAllFlagsListener;)V", "GetRegisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_Handler")]
		void RegisterAllFlagsListener (global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='registerFeatureFlagListener' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.sdk.android.FeatureFlagChangeListener']]"
		[Register ("registerFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/sdk/android/FeatureFlagChangeListener;)V", "GetRegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_Handler")]
		void RegisterFeatureFlagListener (string? p0, global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='registerStatusListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.sdk.android.LDStatusListener']]"
		[Register ("registerStatusListener", "(Lcom/launchdarkly/sdk/android/LDStatusListener;)V", "GetRegisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_Handler")]
		void RegisterStatusListener (global::Com.Launchdarkly.Sdk.Android.ILDStatusListener? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='setOffline' and count(parameter)=0]"
		[Register ("setOffline", "()V", "GetSetOfflineHandler")]
		void SetOffline ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='setOnline' and count(parameter)=0]"
		[Register ("setOnline", "()V", "GetSetOnlineHandler")]
		void SetOnline ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='stringVariation' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("stringVariation", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "GetStringVariation_Ljava_lang_String_Ljava_lang_String_Handler")]
		string? StringVariation (string? p0, string? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='stringVariationDetail' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("stringVariationDetail", "(Ljava/lang/String;Ljava/lang/String;)Lcom/launchdarkly/sdk/EvaluationDetail;", "GetStringVariationDetail_Ljava_lang_String_Ljava_lang_String_Handler")]
		global::Com.Launchdarkly.Sdk.EvaluationDetail? StringVariationDetail (string? p0, string? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='track' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("track", "(Ljava/lang/String;)V", "GetTrack_Ljava_lang_String_Handler")]
		void Track (string? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='trackData' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.sdk.LDValue']]"
		[Register ("trackData", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;)V", "GetTrackData_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_Handler")]
		void TrackData (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='trackMetric' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.sdk.LDValue'] and parameter[3][@type='double']]"
		[Register ("trackMetric", "(Ljava/lang/String;Lcom/launchdarkly/sdk/LDValue;D)V", "GetTrackMetric_Ljava_lang_String_Lcom_launchdarkly_sdk_LDValue_DHandler")]
		void TrackMetric (string? p0, global::Com.Launchdarkly.Sdk.LDValue? p1, double p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='unregisterAllFlagsListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.sdk.android.LDAllFlagsListener']]"
		[Register ("unregisterAllFlagsListener", "(Lcom/launchdarkly/sdk/android/LDAllFlagsListener;)V", "GetUnregisterAllFlagsListener_Lcom_launchdarkly_sdk_android_LDAllFlagsListener_Handler")]
		void UnregisterAllFlagsListener (global::Com.Launchdarkly.Sdk.Android.ILDAllFlagsListener? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='unregisterFeatureFlagListener' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.launchdarkly.sdk.android.FeatureFlagChangeListener']]"
		[Register ("unregisterFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/sdk/android/FeatureFlagChangeListener;)V", "GetUnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_sdk_android_FeatureFlagChangeListener_Handler")]
		void UnregisterFeatureFlagListener (string? p0, global::Com.Launchdarkly.Sdk.Android.IFeatureFlagChangeListener? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.sdk.android']/interface[@name='LDClientInterface']/method[@name='unregisterStatusListener' and count(parameter)=1 and parameter[1][@type='com.launchdarkly.sdk.android.LDStatusListener']]"
		[Register ("unregisterStatusListener", "(Lcom/launchdarkly/sdk/android/LDStatusListener;)V", "GetUnregisterStatusListener_Lcom_launchdarkly_sdk_android_LDStatusListener_Handler")]
		void UnregisterStatusListener (global::Com.Launchdarkly.Sdk.Android.ILDStatusListener? p0);

	}
}
