/*
 * Wraps the Java SDK configuration class and its nested builder for .NET, passing every property
 * read and builder call across JNI to the Java object each wrapper holds. A read on LDConfig looks
 * up a Java method by name and signature in the shared _members table, calls it virtually on the
 * wrapped instance, and converts the result, taking ownership of any local reference it returns. A
 * builder setter turns its single argument into a JNI value, calls the Java setter, and wraps the
 * Java builder that comes back, so calls chain until Build returns an LDConfig wrapper. For each
 * Java method, a lazily cached delegate and a static n_ callback form the reverse path, so Java
 * calls can reach a managed subclass that overrides the member. Finally blocks keep managed
 * arguments alive during each call and release temporary Java strings, arrays and maps afterwards.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Launchdarkly.Sdk.Android {
	/// <summary>
	/// <para>Immutable class that provides SDK configuration properties. See <c>LDConfig.Builder</c> for a description of configuration options.</para>
	/// </summary>
	/// <java-name>
	/// com/launchdarkly/sdk/android/LDConfig
	/// </java-name>
	[global::Android.Runtime.Register ("com/launchdarkly/sdk/android/LDConfig", DoNotGenerateAcw=true)]
	public class LDConfig : global::Java.Lang.Object {
		/// <java-name>
		/// DEFAULT_BACKGROUND_POLL_INTERVAL_MILLIS
		/// </java-name>
		[global::Android.Runtime.Register ("DEFAULT_BACKGROUND_POLL_INTERVAL_MILLIS")]
		public const int DefaultBackgroundPollIntervalMillis = (int) 3600000;

		/// <java-name>
		/// MIN_BACKGROUND_POLL_INTERVAL_MILLIS
		/// </java-name>
		[global::Android.Runtime.Register ("MIN_BACKGROUND_POLL_INTERVAL_MILLIS")]
		public const int MinBackgroundPollIntervalMillis = (int) 900000;

		/// <summary>
		/// Returns the JNI handle of the Java class com/launchdarkly/sdk/android/LDConfig, read
		/// from the shared _members table. It hides the inherited class_ref with new, so code that
		/// reaches it through this type gets this class rather than java.lang.Object.
		/// </summary>
		internal static new System.IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the runtime this class's member table. Method ids resolved for LDConfig are then
		/// cached once in _members and reused by every instance. The two attributes keep this
		/// plumbing out of debugger views and ordinary editor completion.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, marks LDConfig as the class that declares these bindings.
		/// The invoke helpers compare an instance's runtime type against it, so a managed subclass
		/// that overrides a member can still reach the Java implementation without the call looping
		/// back into its own override.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the managed type registered in _members, which is LDConfig itself. This is the
		/// type the threshold comparison described above uses.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime calls this, not callers, when a Java LDConfig enters managed code and needs
		/// a wrapper. javaReference is the existing JNI handle, and transfer says whether the new
		/// wrapper takes ownership of that reference and must release it. There is no public
		/// constructor, so instances come from Builder.Build or from this kind of wrapping.
		/// </summary>
		protected LDConfig (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Caches the delegate through which Java reaches a managed override of
		/// getBackgroundPollingIntervalMillis. It starts null and is filled on the first request,
		/// so the delegate and its marshalling stub are built only once and reused after that.
		/// </summary>
		static global::System.Delegate cb_getBackgroundPollingIntervalMillis;
		/// <summary>
		/// The handler and callback carry Obsolete like the property they serve. C# gives no
		/// warning when one obsolete member refers to another, so the reference to the obsolete
		/// property inside stays quiet.
		/// </summary>
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetBackgroundPollingIntervalMillisHandler ()
		{
			// The runtime looks this handler up by the name given as the third argument of the
			// Register attribute on the getter below. The cast to _JniMarshal_PP_I fixes the
			// native shape as environment pointer, this pointer and int result, which must match
			// the Java signature ()I.
			if (cb_getBackgroundPollingIntervalMillis == null)
				cb_getBackgroundPollingIntervalMillis = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetBackgroundPollingIntervalMillis);
			return cb_getBackgroundPollingIntervalMillis;
		}

		[global::System.Obsolete]
		static int n_GetBackgroundPollingIntervalMillis (IntPtr jnienv, IntPtr native__this)
		{
			// Java calls land here with the JNI environment and the Java this. GetObject finds or
			// creates the managed wrapper for that object, and DoNotTransfer leaves the reference
			// with the JNI caller, which still owns it. The managed property is then read, and its
			// int goes straight back to Java.
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.BackgroundPollingIntervalMillis;
		}
#pragma warning restore 0169

		/// <summary>
		/// Mirrors the deprecation of the Java getter. The property still works, but the compiler
		/// warns wherever it is used.
		/// </summary>
		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual int BackgroundPollingIntervalMillis {
			// Ties the getter to the Java method name, to its JNI signature ()I (no arguments, int
			// result), and to the handler above. This signature and the one inside __id must both
			// match the Java method, or lookup fails at run time rather than at compile time.
			[global::Android.Runtime.Register ("getBackgroundPollingIntervalMillis", "()I", "GetGetBackgroundPollingIntervalMillisHandler")]
			get {
				const string __id = "getBackgroundPollingIntervalMillis.()I";
				// __id joins the method name and signature with a dot. InvokeVirtualInt32Method
				// resolves it through _members (cached after the first call) and calls it on this
				// object's Java peer with no arguments, so every read comes from the Java side and
				// the wrapper holds no copy of its own.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Same lazy cache as the one above, here for connectionTimeoutMillis. It stays null until
		/// the runtime first asks for the handler because a managed subclass overrides the
		/// property.
		/// </summary>
		static global::System.Delegate cb_getConnectionTimeoutMillis;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetConnectionTimeoutMillisHandler ()
		{
			if (cb_getConnectionTimeoutMillis == null)
				cb_getConnectionTimeoutMillis = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetConnectionTimeoutMillis);
			return cb_getConnectionTimeoutMillis;
		}

		[global::System.Obsolete]
		static int n_GetConnectionTimeoutMillis (IntPtr jnienv, IntPtr native__this)
		{
			// Reached only from Java. The wrapper lookup does not take over the caller's
			// reference, and the managed property's int result is passed back as a plain JNI int
			// with no conversion.
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ConnectionTimeoutMillis;
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual int ConnectionTimeoutMillis {
			// The Register name and signature must match the Java getter exactly. They are what
			// connects a Java-side virtual call to the handler named here.
			[global::Android.Runtime.Register ("getConnectionTimeoutMillis", "()I", "GetGetConnectionTimeoutMillisHandler")]
			get {
				const string __id = "getConnectionTimeoutMillis.()I";
				// No argument array is passed (null) because the Java method takes none. The int
				// comes back from the Java getter unchanged, with no range check or caching on the
				// managed side.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Lazily filled delegate cache for getEventsCapacity callbacks. It is shared by all
		/// instances because it is static.
		/// </summary>
		static global::System.Delegate cb_getEventsCapacity;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetEventsCapacityHandler ()
		{
			// Built only on the first request. Afterwards the same delegate is returned, so the
			// runtime registers a single native entry point for this method.
			if (cb_getEventsCapacity == null)
				cb_getEventsCapacity = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventsCapacity);
			return cb_getEventsCapacity;
		}

		[global::System.Obsolete]
		static int n_GetEventsCapacity (IntPtr jnienv, IntPtr native__this)
		{
			// Resolves the Java this to its managed wrapper without owning the reference, then
			// returns EventsCapacity, which on a subclass may be an override.
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventsCapacity;
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual int EventsCapacity {
			// Signature ()I: the Java getter takes nothing and returns a 32-bit int, read here as
			// a C# int.
			[global::Android.Runtime.Register ("getEventsCapacity", "()I", "GetGetEventsCapacityHandler")]
			get {
				const string __id = "getEventsCapacity.()I";
				// Each read is a fresh JNI call, so a value changed on the Java side would show up
				// on the next read. No managed copy is kept.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for getEventsFlushIntervalMillis, following the same null-then-create
		/// pattern as the other getters.
		/// </summary>
		static global::System.Delegate cb_getEventsFlushIntervalMillis;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetEventsFlushIntervalMillisHandler ()
		{
			if (cb_getEventsFlushIntervalMillis == null)
				cb_getEventsFlushIntervalMillis = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetEventsFlushIntervalMillis);
			return cb_getEventsFlushIntervalMillis;
		}

		[global::System.Obsolete]
		static int n_GetEventsFlushIntervalMillis (IntPtr jnienv, IntPtr native__this)
		{
			// Java-to-managed entry. The Java caller owns the this reference, so it is only looked
			// up and not released here.
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventsFlushIntervalMillis;
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual int EventsFlushIntervalMillis {
			// Registered under getEventsFlushIntervalMillis with signature ()I. The handler named
			// here builds the callback delegate when needed.
			[global::Android.Runtime.Register ("getEventsFlushIntervalMillis", "()I", "GetGetEventsFlushIntervalMillisHandler")]
			get {
				const string __id = "getEventsFlushIntervalMillis.()I";
				// The interval arrives as the raw int the Java getter returns. No unit conversion
				// is done, so the value stays in milliseconds as the name says.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for getEventsUri. Its marshal type ends in L because this getter returns
		/// an object reference rather than a primitive.
		/// </summary>
		static global::System.Delegate cb_getEventsUri;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetEventsUriHandler ()
		{
			if (cb_getEventsUri == null)
				cb_getEventsUri = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetEventsUri);
			return cb_getEventsUri;
		}

		[global::System.Obsolete]
		static IntPtr n_GetEventsUri (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle turns the managed Uri returned by the override into a new local
			// reference for Java to receive. A null Uri becomes a null handle.
			return JNIEnv.ToLocalJniHandle (__this.EventsUri);
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual global::Android.Net.Uri EventsUri {
			// Signature ()Landroid/net/Uri; declares an android.net.Uri result, which is why this
			// goes through the object-returning invoke path.
			[global::Android.Runtime.Register ("getEventsUri", "()Landroid/net/Uri;", "GetGetEventsUriHandler")]
			get {
				const string __id = "getEventsUri.()Landroid/net/Uri;";
				// InvokeVirtualObjectMethod returns a local reference to the Java Uri. This
				// reference must not leak, because a thread can hold only a limited number of
				// local references.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetObject with TransferLocalRef wraps the result as Android.Net.Uri and takes
				// that local reference over, so the wrapper releases it. A null result from Java
				// gives null.
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for getHeaderTransform, whose result is an interface-typed Java object.
		/// </summary>
		static global::System.Delegate cb_getHeaderTransform;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetHeaderTransformHandler ()
		{
			if (cb_getHeaderTransform == null)
				cb_getHeaderTransform = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetHeaderTransform);
			return cb_getHeaderTransform;
		}

		[global::System.Obsolete]
		static IntPtr n_GetHeaderTransform (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The header updater from the managed override goes back to Java as a new local
			// reference to its Java peer.
			return JNIEnv.ToLocalJniHandle (__this.HeaderTransform);
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual global::Com.Launchdarkly.Sdk.Android.ILDHeaderUpdater HeaderTransform {
			// The Java return type LDHeaderUpdater is bound as the managed interface
			// ILDHeaderUpdater, so the result can be a Java implementation or a managed one.
			[global::Android.Runtime.Register ("getHeaderTransform", "()Lcom/launchdarkly/sdk/android/LDHeaderUpdater;", "GetGetHeaderTransformHandler")]
			get {
				const string __id = "getHeaderTransform.()Lcom/launchdarkly/sdk/android/LDHeaderUpdater;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetObject hands back an ILDHeaderUpdater view of the returned object and takes
				// ownership of its local reference.
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.ILDHeaderUpdater> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for isDisableBackgroundPolling. Unlike most getters here it has no
		/// Obsolete attribute, matching the non-deprecated Java method.
		/// </summary>
		static global::System.Delegate cb_isDisableBackgroundPolling;
#pragma warning disable 0169
		static Delegate GetIsDisableBackgroundPollingHandler ()
		{
			// Z is the JNI boolean, so _JniMarshal_PP_Z returns a boolean to Java.
			if (cb_isDisableBackgroundPolling == null)
				cb_isDisableBackgroundPolling = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsDisableBackgroundPolling);
			return cb_isDisableBackgroundPolling;
		}

		static bool n_IsDisableBackgroundPolling (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The boolean from the managed property, which may be overridden, is returned to Java
			// as a JNI boolean.
			return __this.IsDisableBackgroundPolling;
		}
#pragma warning restore 0169

		public unsafe virtual bool IsDisableBackgroundPolling {
			// The Java name starts with is, as Java uses for boolean getters; the managed property
			// keeps that prefix as IsDisableBackgroundPolling.
			[global::Android.Runtime.Register ("isDisableBackgroundPolling", "()Z", "GetIsDisableBackgroundPollingHandler")]
			get {
				const string __id = "isDisableBackgroundPolling.()Z";
				// InvokeVirtualBooleanMethod calls the ()Z method on the Java peer and returns its
				// result directly.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for isEvaluationReasons, created when a subclass override first has to be
		/// reachable from Java.
		/// </summary>
		static global::System.Delegate cb_isEvaluationReasons;
#pragma warning disable 0169
		static Delegate GetIsEvaluationReasonsHandler ()
		{
			if (cb_isEvaluationReasons == null)
				cb_isEvaluationReasons = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsEvaluationReasons);
			return cb_isEvaluationReasons;
		}

		static bool n_IsEvaluationReasons (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Passes the managed property value back to the Java caller, so an override on a
			// managed subclass decides what Java sees.
			return __this.IsEvaluationReasons;
		}
#pragma warning restore 0169

		public unsafe virtual bool IsEvaluationReasons {
			[global::Android.Runtime.Register ("isEvaluationReasons", "()Z", "GetIsEvaluationReasonsHandler")]
			get {
				// Each read crosses JNI. Code that checks this flag often can keep the result in a
				// local variable.
				const string __id = "isEvaluationReasons.()Z";
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for isOffline, which has no Obsolete mark, so neither the property nor
		/// its handler gives a warning.
		/// </summary>
		static global::System.Delegate cb_isOffline;
#pragma warning disable 0169
		static Delegate GetIsOfflineHandler ()
		{
			if (cb_isOffline == null)
				cb_isOffline = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsOffline);
			return cb_isOffline;
		}

		static bool n_IsOffline (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns IsOffline for the wrapper of the Java this that the JNI caller supplied.
			return __this.IsOffline;
		}
#pragma warning restore 0169

		public unsafe virtual bool IsOffline {
			[global::Android.Runtime.Register ("isOffline", "()Z", "GetIsOfflineHandler")]
			get {
				const string __id = "isOffline.()Z";
				// The offline flag is whatever the Java config object reports. The builder's
				// Offline setter is the only place in this file that sets it.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for the obsolete isStream getter.
		/// </summary>
		static global::System.Delegate cb_isStream;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetIsStreamHandler ()
		{
			if (cb_isStream == null)
				cb_isStream = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsStream);
			return cb_isStream;
		}

		[global::System.Obsolete]
		static bool n_IsStream (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java-side calls to isStream on a managed subclass come here and read the managed
			// property.
			return __this.IsStream;
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual bool IsStream {
			[global::Android.Runtime.Register ("isStream", "()Z", "GetIsStreamHandler")]
			get {
				const string __id = "isStream.()Z";
				// Reads the boolean from the Java peer through the ()Z method id cached in
				// _members.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for the obsolete isUseReport getter.
		/// </summary>
		static global::System.Delegate cb_isUseReport;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetIsUseReportHandler ()
		{
			if (cb_isUseReport == null)
				cb_isUseReport = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsUseReport);
			return cb_isUseReport;
		}

		[global::System.Obsolete]
		static bool n_IsUseReport (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Hands the managed IsUseReport value back to Java as a JNI boolean.
			return __this.IsUseReport;
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual bool IsUseReport {
			[global::Android.Runtime.Register ("isUseReport", "()Z", "GetIsUseReportHandler")]
			get {
				const string __id = "isUseReport.()Z";
				// Returns the Java flag unchanged. The matching builder setter is UseReport.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for getMobileKey. The marshal shape returns an object handle because the
		/// result is a java.lang.String.
		/// </summary>
		static global::System.Delegate cb_getMobileKey;
#pragma warning disable 0169
		static Delegate GetGetMobileKeyHandler ()
		{
			if (cb_getMobileKey == null)
				cb_getMobileKey = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMobileKey);
			return cb_getMobileKey;
		}

		static IntPtr n_GetMobileKey (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// NewString copies the managed string into a new Java string whose local reference
			// becomes the return value. A null managed string becomes a null Java reference.
			return JNIEnv.NewString (__this.MobileKey);
		}
#pragma warning restore 0169

		public unsafe virtual string MobileKey {
			// Signature ()Ljava/lang/String; is why the result goes through string conversion
			// rather than GetObject.
			[global::Android.Runtime.Register ("getMobileKey", "()Ljava/lang/String;", "GetGetMobileKeyHandler")]
			get {
				const string __id = "getMobileKey.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a .NET string and, because of
				// TransferLocalRef, releases the local reference afterwards. The result is a copy,
				// not a live view.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for getMobileKeys, whose Java result is a java.util.Map.
		/// </summary>
		static global::System.Delegate cb_getMobileKeys;
#pragma warning disable 0169
		static Delegate GetGetMobileKeysHandler ()
		{
			if (cb_getMobileKeys == null)
				cb_getMobileKeys = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetMobileKeys);
			return cb_getMobileKeys;
		}

		static IntPtr n_GetMobileKeys (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaDictionary.ToLocalJniHandle turns the managed dictionary into a local reference
			// to a Java map for the caller.
			return global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (__this.MobileKeys);
		}
#pragma warning restore 0169

		/// <summary>
		/// Declared nullable because the Java getter may return null, in which case the wrapper
		/// below yields null.
		/// </summary>
		public unsafe virtual global::System.Collections.Generic.IDictionary<string, string>? MobileKeys {
			[global::Android.Runtime.Register ("getMobileKeys", "()Ljava/util/Map;", "GetGetMobileKeysHandler")]
			get {
				const string __id = "getMobileKeys.()Ljava/util/Map;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// FromJniHandle wraps the returned Java map as an IDictionary<string, string> and
				// takes ownership of the local reference, so entries are read from the Java map
				// through that wrapper.
				return global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the obsolete getPollUri getter.
		/// </summary>
		static global::System.Delegate cb_getPollUri;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetPollUriHandler ()
		{
			if (cb_getPollUri == null)
				cb_getPollUri = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPollUri);
			return cb_getPollUri;
		}

		[global::System.Obsolete]
		static IntPtr n_GetPollUri (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed PollUri to Java as a new local reference, or a null handle when
			// the property is null.
			return JNIEnv.ToLocalJniHandle (__this.PollUri);
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual global::Android.Net.Uri PollUri {
			[global::Android.Runtime.Register ("getPollUri", "()Landroid/net/Uri;", "GetGetPollUriHandler")]
			get {
				const string __id = "getPollUri.()Landroid/net/Uri;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned Java Uri and takes over its local reference, as the other Uri
				// getters do.
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for the obsolete getPollingIntervalMillis getter.
		/// </summary>
		static global::System.Delegate cb_getPollingIntervalMillis;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetPollingIntervalMillisHandler ()
		{
			if (cb_getPollingIntervalMillis == null)
				cb_getPollingIntervalMillis = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetPollingIntervalMillis);
			return cb_getPollingIntervalMillis;
		}

		[global::System.Obsolete]
		static int n_GetPollingIntervalMillis (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The int from the managed property goes straight back to the Java caller.
			return __this.PollingIntervalMillis;
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual int PollingIntervalMillis {
			[global::Android.Runtime.Register ("getPollingIntervalMillis", "()I", "GetGetPollingIntervalMillisHandler")]
			get {
				const string __id = "getPollingIntervalMillis.()I";
				// Reads the foreground polling interval from Java. The class constants above
				// describe the background interval, not this value.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Delegate cache for getPrivateAttributes, whose Java result is a java.util.Set.
		/// </summary>
		static global::System.Delegate cb_getPrivateAttributes;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetPrivateAttributesHandler ()
		{
			if (cb_getPrivateAttributes == null)
				cb_getPrivateAttributes = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPrivateAttributes);
			return cb_getPrivateAttributes;
		}

		[global::System.Obsolete]
		static IntPtr n_GetPrivateAttributes (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaSet.ToLocalJniHandle turns the managed collection of UserAttribute values into a
			// local reference to a Java set.
			return global::Android.Runtime.JavaSet<Com.Launchdarkly.Sdk.UserAttribute>.ToLocalJniHandle (__this.PrivateAttributes);
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual global::System.Collections.Generic.ICollection<global::Com.Launchdarkly.Sdk.UserAttribute> PrivateAttributes {
			[global::Android.Runtime.Register ("getPrivateAttributes", "()Ljava/util/Set;", "GetGetPrivateAttributesHandler")]
			get {
				const string __id = "getPrivateAttributes.()Ljava/util/Set;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// FromJniHandle wraps the returned Java set and takes its local reference, so
				// later reads go through that wrapper to the Java set.
				return global::Android.Runtime.JavaSet<Com.Launchdarkly.Sdk.UserAttribute>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static global::System.Delegate cb_getStreamUri;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetGetStreamUriHandler ()
		{
			if (cb_getStreamUri == null)
				cb_getStreamUri = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetStreamUri);
			return cb_getStreamUri;
		}

		[global::System.Obsolete]
		static IntPtr n_GetStreamUri (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.StreamUri);
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		public unsafe virtual global::Android.Net.Uri StreamUri {
			[global::Android.Runtime.Register ("getStreamUri", "()Landroid/net/Uri;", "GetGetStreamUriHandler")]
			get {
				const string __id = "getStreamUri.()Landroid/net/Uri;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Delegate cache for allAttributesPrivate. This handler serves a method, not a property.
		/// </summary>
		static global::System.Delegate cb_allAttributesPrivate;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetAllAttributesPrivateHandler ()
		{
			if (cb_allAttributesPrivate == null)
				cb_allAttributesPrivate = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_AllAttributesPrivate);
			return cb_allAttributesPrivate;
		}

		[global::System.Obsolete]
		static bool n_AllAttributesPrivate (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Java calls to allAttributesPrivate on a managed subclass run the managed method here
			// and return its boolean.
			return __this.AllAttributesPrivate ();
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		[global::Android.Runtime.Register ("allAttributesPrivate", "()Z", "GetAllAttributesPrivateHandler")]
		public unsafe virtual bool AllAttributesPrivate ()
		{
			const string __id = "allAttributesPrivate.()Z";
			// Invokes ()Z on the Java peer through the method id cached under __id.
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Delegate cache for the obsolete inlineUsersInEvents method on LDConfig. The builder
		/// below has a field of the same name for its setter.
		/// </summary>
		static global::System.Delegate cb_inlineUsersInEvents;
		[global::System.Obsolete]
#pragma warning disable 0169
		static Delegate GetInlineUsersInEventsHandler ()
		{
			if (cb_inlineUsersInEvents == null)
				cb_inlineUsersInEvents = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_InlineUsersInEvents);
			return cb_inlineUsersInEvents;
		}

		[global::System.Obsolete]
		static bool n_InlineUsersInEvents (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Runs the managed InlineUsersInEvents, which a subclass may override, and returns its
			// boolean to Java.
			return __this.InlineUsersInEvents ();
		}
#pragma warning restore 0169

		[global::System.Obsolete (@"deprecated")]
		[global::Android.Runtime.Register ("inlineUsersInEvents", "()Z", "GetInlineUsersInEventsHandler")]
		public unsafe virtual bool InlineUsersInEvents ()
		{
			const string __id = "inlineUsersInEvents.()Z";
			// A virtual JNI call, so an override in the Java class of this instance also takes
			// effect.
			var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Static member table keyed by the JNI class name and the managed type. Every getter above
		/// resolves and caches its method ids here, and class_ref, JniPeerMembers and the threshold
		/// members all read from it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/launchdarkly/sdk/android/LDConfig", typeof (global::Com.Launchdarkly.Sdk.Android.LDConfig));

		/// <java-name>
		/// com/launchdarkly/sdk/android/LDConfig$Builder
		/// </java-name>
		[global::Android.Runtime.Register ("com/launchdarkly/sdk/android/LDConfig$Builder", DoNotGenerateAcw=true)]
		public class Builder : global::Java.Lang.Object {

			/// <summary>
			/// JNI handle of com/launchdarkly/sdk/android/LDConfig$Builder. The $ marks a nested
			/// Java class, and this handle is separate from the outer class's.
			/// </summary>
			internal static new System.IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Gives the runtime the builder's own member table, which keeps method ids for Builder
			/// apart from those of LDConfig.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Declaring-class handle the invoke helpers use to decide whether an overriding
			/// subclass needs its call routed to the Java implementation.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			/// <summary>
			/// Managed type registered with the builder's _members, used for the same threshold
			/// comparison.
			/// </summary>
			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java builder for the runtime. transfer decides whether this
			/// wrapper becomes responsible for releasing javaReference.
			/// </summary>
			protected Builder (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// An empty handler name means no managed-override connector is registered for the Java
			/// constructor.
			/// </summary>
			[global::Android.Runtime.Register (".ctor", "()V", "")]
			public unsafe Builder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// The handle is already set when the runtime is building this object as the
				// managed side of a Java instance that already exists. Returning early avoids
				// creating a second Java builder.
				if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
					return;

				const string __id = "()V";
				// StartCreateInstance is given the runtime type, so a managed subclass gets an
				// instance of its own Java peer class rather than a plain LDConfig$Builder.
				var __o = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
				// SetHandle takes over the new local reference as the wrapper's own before
				// construction finishes, so the object is already tied to this wrapper.
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				// Completes creation with the no-argument constructor ()V. Afterwards the builder
				// is ready for chained setter calls.
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			}

			/// <summary>
			/// Builder-side delegate cache for allAttributesPrivate. Unlike the LDConfig field of
			/// the same name, it serves a setter that returns the builder.
			/// </summary>
			static global::System.Delegate cb_allAttributesPrivate;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetAllAttributesPrivateHandler ()
			{
				// _JniMarshal_PP_L: env and this in, builder reference out. The Java method takes
				// no arguments and only returns the builder.
				if (cb_allAttributesPrivate == null)
					cb_allAttributesPrivate = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_AllAttributesPrivate);
				return cb_allAttributesPrivate;
			}

			[global::System.Obsolete]
			static IntPtr n_AllAttributesPrivate (IntPtr jnienv, IntPtr native__this)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The builder returned by the managed method goes back to Java as a new local
				// reference, which keeps chained calls working from the Java side.
				return JNIEnv.ToLocalJniHandle (__this.AllAttributesPrivate ());
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("allAttributesPrivate", "()Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetAllAttributesPrivateHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder AllAttributesPrivate ()
			{
				// The Java signature takes no arguments and returns LDConfig$Builder, so this call
				// sets the option without any value.
				const string __id = "allAttributesPrivate.()Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the returned builder and takes its local reference. If Java returns the
				// same builder, GetObject resolves it to the managed wrapper already registered
				// for it.
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for applicationInfo. The name encodes the parameter type so overloads
			/// with different parameters cannot collide.
			/// </summary>
			static global::System.Delegate cb_applicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_;
#pragma warning disable 0169
			static Delegate GetApplicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_Handler ()
			{
				if (cb_applicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_ == null)
					cb_applicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_ApplicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_);
				return cb_applicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_;
			}

			static IntPtr n_ApplicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_applicationInfoBuilder)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The argument reference belongs to the Java caller, so it is wrapped with
				// DoNotTransfer and not released here.
				var applicationInfoBuilder = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.Integrations.ApplicationInfoBuilder> (native_applicationInfoBuilder, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.ApplicationInfo (applicationInfoBuilder));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("applicationInfo", "(Lcom/launchdarkly/sdk/android/integrations/ApplicationInfoBuilder;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetApplicationInfo_Lcom_launchdarkly_sdk_android_integrations_ApplicationInfoBuilder_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder ApplicationInfo (global::Com.Launchdarkly.Sdk.Android.Integrations.ApplicationInfoBuilder? applicationInfoBuilder)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// A null applicationInfoBuilder is sent as a zero handle, which Java receives
					// as null. Otherwise the wrapper's existing JNI handle is passed.
					__args [0] = new JniArgumentValue (applicationInfoBuilder == null ? IntPtr.Zero : applicationInfoBuilder.Handle);
					const string __id = "applicationInfo.(Lcom/launchdarkly/sdk/android/integrations/ApplicationInfoBuilder;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					// stackalloc holds the single argument on the stack, which needs the method's
					// unsafe modifier and avoids a heap allocation per call.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// KeepAlive in finally keeps the managed argument reachable until the Java
					// call has returned, so its finalizer cannot release the handle the call is
					// still using.
					global::System.GC.KeepAlive (applicationInfoBuilder);
				}
			}

			/// <summary>
			/// Delegate cache for autoAliasingOptOut, keyed by its boolean parameter.
			/// </summary>
			static global::System.Delegate cb_autoAliasingOptOut_Z;
#pragma warning disable 0169
			static Delegate GetAutoAliasingOptOut_ZHandler ()
			{
				if (cb_autoAliasingOptOut_Z == null)
					cb_autoAliasingOptOut_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_AutoAliasingOptOut_Z);
				return cb_autoAliasingOptOut_Z;
			}

			static IntPtr n_AutoAliasingOptOut_Z (IntPtr jnienv, IntPtr native__this, bool autoAliasingOptOut)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The boolean arrives already converted to a C# bool and goes straight to the
				// managed setter.
				return JNIEnv.ToLocalJniHandle (__this.AutoAliasingOptOut (autoAliasingOptOut));
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("autoAliasingOptOut", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetAutoAliasingOptOut_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder AutoAliasingOptOut (bool autoAliasingOptOut)
			{
				const string __id = "autoAliasingOptOut.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// Primitive arguments are copied by value into the JniArgumentValue, so no
				// reference has to be kept alive or released afterwards.
				__args [0] = new JniArgumentValue (autoAliasingOptOut);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Returns the builder Java hands back, wrapped and owning that local reference, so
				// calls can be chained.
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete backgroundPollingIntervalMillis setter.
			/// </summary>
			static global::System.Delegate cb_backgroundPollingIntervalMillis_I;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetBackgroundPollingIntervalMillis_IHandler ()
			{
				if (cb_backgroundPollingIntervalMillis_I == null)
					cb_backgroundPollingIntervalMillis_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_BackgroundPollingIntervalMillis_I);
				return cb_backgroundPollingIntervalMillis_I;
			}

			[global::System.Obsolete]
			static IntPtr n_BackgroundPollingIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int backgroundPollingIntervalMillis)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Forwards the int from Java to the managed setter and returns the builder it
				// produces.
				return JNIEnv.ToLocalJniHandle (__this.BackgroundPollingIntervalMillis (backgroundPollingIntervalMillis));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("backgroundPollingIntervalMillis", "(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetBackgroundPollingIntervalMillis_IHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder BackgroundPollingIntervalMillis (int backgroundPollingIntervalMillis)
			{
				const string __id = "backgroundPollingIntervalMillis.(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The int is passed as is. Any limit, such as the minimum in
				// MinBackgroundPollIntervalMillis, can only be enforced by the Java method, since
				// nothing here checks the value.
				__args [0] = new JniArgumentValue (backgroundPollingIntervalMillis);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for build. Its marshal shape returns the finished configuration
			/// object.
			/// </summary>
			static global::System.Delegate cb_build;
#pragma warning disable 0169
			static Delegate GetBuildHandler ()
			{
				if (cb_build == null)
					cb_build = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Build);
				return cb_build;
			}

			static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Lets Java reach an overriding managed Build. The LDConfig it returns goes back
				// as a new local reference.
				return JNIEnv.ToLocalJniHandle (__this.Build ());
			}
#pragma warning restore 0169

			/// <summary>
			/// Signature ()Lcom/launchdarkly/sdk/android/LDConfig; — build takes nothing and
			/// returns the configuration, ending a chain of setter calls.
			/// </summary>
			[global::Android.Runtime.Register ("build", "()Lcom/launchdarkly/sdk/android/LDConfig;", "GetBuildHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig Build ()
			{
				const string __id = "build.()Lcom/launchdarkly/sdk/android/LDConfig;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the Java LDConfig through its protected wrapping constructor and takes
				// ownership of the returned local reference.
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete connectionTimeoutMillis setter.
			/// </summary>
			static global::System.Delegate cb_connectionTimeoutMillis_I;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetConnectionTimeoutMillis_IHandler ()
			{
				if (cb_connectionTimeoutMillis_I == null)
					cb_connectionTimeoutMillis_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_ConnectionTimeoutMillis_I);
				return cb_connectionTimeoutMillis_I;
			}

			[global::System.Obsolete]
			static IntPtr n_ConnectionTimeoutMillis_I (IntPtr jnienv, IntPtr native__this, int connectionTimeoutMillis)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Passes the int timeout from Java into the managed override and returns its
				// builder result.
				return JNIEnv.ToLocalJniHandle (__this.ConnectionTimeoutMillis (connectionTimeoutMillis));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("connectionTimeoutMillis", "(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetConnectionTimeoutMillis_IHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder ConnectionTimeoutMillis (int connectionTimeoutMillis)
			{
				const string __id = "connectionTimeoutMillis.(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The timeout goes across as a raw int in milliseconds. The managed side does no
				// validation.
				__args [0] = new JniArgumentValue (connectionTimeoutMillis);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for dataSource, which takes a ComponentConfigurer.
			/// </summary>
			static global::System.Delegate cb_dataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_;
#pragma warning disable 0169
			static Delegate GetDataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_Handler ()
			{
				if (cb_dataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ == null)
					cb_dataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_DataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_);
				return cb_dataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_;
			}

			static IntPtr n_DataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_dataSourceConfigurer)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The configurer argument is exposed as the IComponentConfigurer interface without
				// taking over the caller's reference.
				var dataSourceConfigurer = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.Subsystems.IComponentConfigurer> (native_dataSourceConfigurer, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.DataSource (dataSourceConfigurer));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("dataSource", "(Lcom/launchdarkly/sdk/android/subsystems/ComponentConfigurer;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetDataSource_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder DataSource (global::Com.Launchdarkly.Sdk.Android.Subsystems.IComponentConfigurer dataSourceConfigurer)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// The interface is cast to Java.Lang.Object to read its JNI handle. A null
					// configurer is sent as a zero handle even though the parameter is not marked
					// nullable.
					__args [0] = new JniArgumentValue (dataSourceConfigurer == null ? IntPtr.Zero : ((global::Java.Lang.Object) dataSourceConfigurer).Handle);
					const string __id = "dataSource.(Lcom/launchdarkly/sdk/android/subsystems/ComponentConfigurer;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the configurer wrapper alive across the Java call, since only its raw
					// handle is in the argument array.
					global::System.GC.KeepAlive (dataSourceConfigurer);
				}
			}

			/// <summary>
			/// Delegate cache for diagnosticOptOut.
			/// </summary>
			static global::System.Delegate cb_diagnosticOptOut_Z;
#pragma warning disable 0169
			static Delegate GetDiagnosticOptOut_ZHandler ()
			{
				if (cb_diagnosticOptOut_Z == null)
					cb_diagnosticOptOut_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_DiagnosticOptOut_Z);
				return cb_diagnosticOptOut_Z;
			}

			static IntPtr n_DiagnosticOptOut_Z (IntPtr jnienv, IntPtr native__this, bool diagnosticOptOut)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Hands the boolean to the managed setter and returns the builder reference to
				// Java.
				return JNIEnv.ToLocalJniHandle (__this.DiagnosticOptOut (diagnosticOptOut));
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("diagnosticOptOut", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetDiagnosticOptOut_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder DiagnosticOptOut (bool diagnosticOptOut)
			{
				const string __id = "diagnosticOptOut.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// A single boolean argument. The value decides the option directly, with no other
				// managed logic.
				__args [0] = new JniArgumentValue (diagnosticOptOut);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete diagnosticRecordingIntervalMillis setter.
			/// </summary>
			static global::System.Delegate cb_diagnosticRecordingIntervalMillis_I;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetDiagnosticRecordingIntervalMillis_IHandler ()
			{
				if (cb_diagnosticRecordingIntervalMillis_I == null)
					cb_diagnosticRecordingIntervalMillis_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_DiagnosticRecordingIntervalMillis_I);
				return cb_diagnosticRecordingIntervalMillis_I;
			}

			[global::System.Obsolete]
			static IntPtr n_DiagnosticRecordingIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int diagnosticRecordingIntervalMillis)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Forwards the interval from Java to the managed method unchanged.
				return JNIEnv.ToLocalJniHandle (__this.DiagnosticRecordingIntervalMillis (diagnosticRecordingIntervalMillis));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("diagnosticRecordingIntervalMillis", "(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetDiagnosticRecordingIntervalMillis_IHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder DiagnosticRecordingIntervalMillis (int diagnosticRecordingIntervalMillis)
			{
				const string __id = "diagnosticRecordingIntervalMillis.(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The interval is copied into the one-slot argument array. Any bounds can only be
				// applied by the Java setter.
				__args [0] = new JniArgumentValue (diagnosticRecordingIntervalMillis);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for disableBackgroundUpdating. It is not obsolete, unlike the
			/// background polling interval setter above.
			/// </summary>
			static global::System.Delegate cb_disableBackgroundUpdating_Z;
#pragma warning disable 0169
			static Delegate GetDisableBackgroundUpdating_ZHandler ()
			{
				if (cb_disableBackgroundUpdating_Z == null)
					cb_disableBackgroundUpdating_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_DisableBackgroundUpdating_Z);
				return cb_disableBackgroundUpdating_Z;
			}

			static IntPtr n_DisableBackgroundUpdating_Z (IntPtr jnienv, IntPtr native__this, bool disableBackgroundUpdating)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Returns the managed setter's builder to Java as a new local reference.
				return JNIEnv.ToLocalJniHandle (__this.DisableBackgroundUpdating (disableBackgroundUpdating));
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("disableBackgroundUpdating", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetDisableBackgroundUpdating_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder DisableBackgroundUpdating (bool disableBackgroundUpdating)
			{
				const string __id = "disableBackgroundUpdating.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// Passes the flag by value. The LDConfig getter IsDisableBackgroundPolling reads
				// it back after Build.
				__args [0] = new JniArgumentValue (disableBackgroundUpdating);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for evaluationReasons.
			/// </summary>
			static global::System.Delegate cb_evaluationReasons_Z;
#pragma warning disable 0169
			static Delegate GetEvaluationReasons_ZHandler ()
			{
				if (cb_evaluationReasons_Z == null)
					cb_evaluationReasons_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_EvaluationReasons_Z);
				return cb_evaluationReasons_Z;
			}

			static IntPtr n_EvaluationReasons_Z (IntPtr jnienv, IntPtr native__this, bool evaluationReasons)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Calls the managed EvaluationReasons with the boolean from Java and returns the
				// builder it gives back.
				return JNIEnv.ToLocalJniHandle (__this.EvaluationReasons (evaluationReasons));
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("evaluationReasons", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetEvaluationReasons_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder EvaluationReasons (bool evaluationReasons)
			{
				const string __id = "evaluationReasons.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The flag ends up in the built configuration, where IsEvaluationReasons reads it.
				__args [0] = new JniArgumentValue (evaluationReasons);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for events, which takes a ComponentConfigurer just as dataSource
			/// does.
			/// </summary>
			static global::System.Delegate cb_events_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_;
#pragma warning disable 0169
			static Delegate GetEvents_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_Handler ()
			{
				if (cb_events_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ == null)
					cb_events_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Events_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_);
				return cb_events_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_;
			}

			static IntPtr n_Events_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_eventsConfigurer)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the Java configurer argument as IComponentConfigurer while the Java caller
				// keeps ownership.
				var eventsConfigurer = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.Subsystems.IComponentConfigurer> (native_eventsConfigurer, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Events (eventsConfigurer));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("events", "(Lcom/launchdarkly/sdk/android/subsystems/ComponentConfigurer;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetEvents_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder Events (global::Com.Launchdarkly.Sdk.Android.Subsystems.IComponentConfigurer eventsConfigurer)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// A null configurer becomes a Java null. Otherwise the Java peer's handle is
					// sent without copying the object.
					__args [0] = new JniArgumentValue (eventsConfigurer == null ? IntPtr.Zero : ((global::Java.Lang.Object) eventsConfigurer).Handle);
					const string __id = "events.(Lcom/launchdarkly/sdk/android/subsystems/ComponentConfigurer;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the configurer's wrapper from being finalized before the Java call
					// completes.
					global::System.GC.KeepAlive (eventsConfigurer);
				}
			}

			/// <summary>
			/// Delegate cache for the obsolete eventsCapacity setter.
			/// </summary>
			static global::System.Delegate cb_eventsCapacity_I;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetEventsCapacity_IHandler ()
			{
				if (cb_eventsCapacity_I == null)
					cb_eventsCapacity_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_EventsCapacity_I);
				return cb_eventsCapacity_I;
			}

			[global::System.Obsolete]
			static IntPtr n_EventsCapacity_I (IntPtr jnienv, IntPtr native__this, int eventsCapacity)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Sends the capacity from Java to the managed setter unchanged and returns the
				// resulting builder.
				return JNIEnv.ToLocalJniHandle (__this.EventsCapacity (eventsCapacity));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("eventsCapacity", "(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetEventsCapacity_IHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder EventsCapacity (int eventsCapacity)
			{
				const string __id = "eventsCapacity.(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The capacity is a plain int. Zero or negative values reach Java as they are,
				// since nothing here rejects them.
				__args [0] = new JniArgumentValue (eventsCapacity);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete eventsFlushIntervalMillis setter.
			/// </summary>
			static global::System.Delegate cb_eventsFlushIntervalMillis_I;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetEventsFlushIntervalMillis_IHandler ()
			{
				if (cb_eventsFlushIntervalMillis_I == null)
					cb_eventsFlushIntervalMillis_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_EventsFlushIntervalMillis_I);
				return cb_eventsFlushIntervalMillis_I;
			}

			[global::System.Obsolete]
			static IntPtr n_EventsFlushIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int eventsFlushIntervalMillis)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Forwards the int interval and returns the builder from the managed method.
				return JNIEnv.ToLocalJniHandle (__this.EventsFlushIntervalMillis (eventsFlushIntervalMillis));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("eventsFlushIntervalMillis", "(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetEventsFlushIntervalMillis_IHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder EventsFlushIntervalMillis (int eventsFlushIntervalMillis)
			{
				const string __id = "eventsFlushIntervalMillis.(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// Passed through unchanged in milliseconds. The LDConfig getter of the same name
				// reads it back.
				__args [0] = new JniArgumentValue (eventsFlushIntervalMillis);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete eventsUri setter, whose parameter is an
			/// android.net.Uri.
			/// </summary>
			static global::System.Delegate cb_eventsUri_Landroid_net_Uri_;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetEventsUri_Landroid_net_Uri_Handler ()
			{
				if (cb_eventsUri_Landroid_net_Uri_ == null)
					cb_eventsUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_EventsUri_Landroid_net_Uri_);
				return cb_eventsUri_Landroid_net_Uri_;
			}

			[global::System.Obsolete]
			static IntPtr n_EventsUri_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_eventsUri)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the Uri argument from Java without taking over the caller's reference.
				var eventsUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_eventsUri, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.EventsUri (eventsUri));
				return __ret;
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("eventsUri", "(Landroid/net/Uri;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetEventsUri_Landroid_net_Uri_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder EventsUri (global::Android.Net.Uri? eventsUri)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// A null Uri is passed as a Java null, so clearing the value is possible from
					// managed code.
					__args [0] = new JniArgumentValue (eventsUri == null ? IntPtr.Zero : ((global::Java.Lang.Object) eventsUri).Handle);
					const string __id = "eventsUri.(Landroid/net/Uri;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the Uri wrapper alive until Java has finished with its handle.
					global::System.GC.KeepAlive (eventsUri);
				}
			}

			/// <summary>
			/// Delegate cache for the obsolete headerTransform setter.
			/// </summary>
			static global::System.Delegate cb_headerTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetHeaderTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_Handler ()
			{
				if (cb_headerTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_ == null)
					cb_headerTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_HeaderTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_);
				return cb_headerTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_;
			}

			[global::System.Obsolete]
			static IntPtr n_HeaderTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_ (IntPtr jnienv, IntPtr native__this, IntPtr native_headerTransform)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// The Java updater argument is exposed through the ILDHeaderUpdater interface for
				// the managed override.
				var headerTransform = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.ILDHeaderUpdater> (native_headerTransform, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.HeaderTransform (headerTransform));
				return __ret;
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("headerTransform", "(Lcom/launchdarkly/sdk/android/LDHeaderUpdater;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetHeaderTransform_Lcom_launchdarkly_sdk_android_LDHeaderUpdater_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder HeaderTransform (global::Com.Launchdarkly.Sdk.Android.ILDHeaderUpdater? headerTransform)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// Sends the updater's Java peer handle, or null. A managed implementation is
					// passed by its peer, so Java can call back into it later.
					__args [0] = new JniArgumentValue (headerTransform == null ? IntPtr.Zero : ((global::Java.Lang.Object) headerTransform).Handle);
					const string __id = "headerTransform.(Lcom/launchdarkly/sdk/android/LDHeaderUpdater;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// The updater wrapper must stay reachable across the call. After that, whether
					// Java keeps it is decided on the Java side.
					global::System.GC.KeepAlive (headerTransform);
				}
			}

			/// <summary>
			/// Delegate cache for http, another ComponentConfigurer-based setter.
			/// </summary>
			static global::System.Delegate cb_http_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_;
#pragma warning disable 0169
			static Delegate GetHttp_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_Handler ()
			{
				if (cb_http_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ == null)
					cb_http_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Http_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_);
				return cb_http_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_;
			}

			static IntPtr n_Http_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_httpConfigurer)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				var httpConfigurer = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.Subsystems.IComponentConfigurer> (native_httpConfigurer, JniHandleOwnership.DoNotTransfer);
				// Passes the wrapped configurer to the managed Http and returns the builder as a
				// local reference.
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Http (httpConfigurer));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("http", "(Lcom/launchdarkly/sdk/android/subsystems/ComponentConfigurer;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetHttp_Lcom_launchdarkly_sdk_android_subsystems_ComponentConfigurer_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder Http (global::Com.Launchdarkly.Sdk.Android.Subsystems.IComponentConfigurer httpConfigurer)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// The configurer's handle, or zero for null, is the only argument.
					__args [0] = new JniArgumentValue (httpConfigurer == null ? IntPtr.Zero : ((global::Java.Lang.Object) httpConfigurer).Handle);
					const string __id = "http.(Lcom/launchdarkly/sdk/android/subsystems/ComponentConfigurer;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Prevents the configurer wrapper from being collected while its handle is in
					// use.
					global::System.GC.KeepAlive (httpConfigurer);
				}
			}

			/// <summary>
			/// Delegate cache for the obsolete builder inlineUsersInEvents setter.
			/// </summary>
			static global::System.Delegate cb_inlineUsersInEvents_Z;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetInlineUsersInEvents_ZHandler ()
			{
				if (cb_inlineUsersInEvents_Z == null)
					cb_inlineUsersInEvents_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_InlineUsersInEvents_Z);
				return cb_inlineUsersInEvents_Z;
			}

			[global::System.Obsolete]
			static IntPtr n_InlineUsersInEvents_Z (IntPtr jnienv, IntPtr native__this, bool inlineUsersInEvents)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Forwards the flag to the managed setter and returns its builder to Java.
				return JNIEnv.ToLocalJniHandle (__this.InlineUsersInEvents (inlineUsersInEvents));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("inlineUsersInEvents", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetInlineUsersInEvents_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder InlineUsersInEvents (bool inlineUsersInEvents)
			{
				const string __id = "inlineUsersInEvents.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The built LDConfig exposes this flag through its InlineUsersInEvents method.
				__args [0] = new JniArgumentValue (inlineUsersInEvents);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for logAdapter. The parameter type comes from the
			/// com.launchdarkly.logging package, not the SDK package.
			/// </summary>
			static global::System.Delegate cb_logAdapter_Lcom_launchdarkly_logging_LDLogAdapter_;
#pragma warning disable 0169
			static Delegate GetLogAdapter_Lcom_launchdarkly_logging_LDLogAdapter_Handler ()
			{
				if (cb_logAdapter_Lcom_launchdarkly_logging_LDLogAdapter_ == null)
					cb_logAdapter_Lcom_launchdarkly_logging_LDLogAdapter_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LogAdapter_Lcom_launchdarkly_logging_LDLogAdapter_);
				return cb_logAdapter_Lcom_launchdarkly_logging_LDLogAdapter_;
			}

			static IntPtr n_LogAdapter_Lcom_launchdarkly_logging_LDLogAdapter_ (IntPtr jnienv, IntPtr native__this, IntPtr native_logAdapter)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the Java log adapter argument as ILDLogAdapter while leaving its reference
				// with the caller.
				var logAdapter = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Logging.ILDLogAdapter> (native_logAdapter, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.LogAdapter (logAdapter));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("logAdapter", "(Lcom/launchdarkly/logging/LDLogAdapter;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetLogAdapter_Lcom_launchdarkly_logging_LDLogAdapter_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder LogAdapter (global::Com.Launchdarkly.Logging.ILDLogAdapter? logAdapter)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// The adapter's peer handle is sent, or a Java null when logAdapter is null.
					__args [0] = new JniArgumentValue (logAdapter == null ? IntPtr.Zero : ((global::Java.Lang.Object) logAdapter).Handle);
					const string __id = "logAdapter.(Lcom/launchdarkly/logging/LDLogAdapter;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the adapter wrapper alive until the Java setter returns.
					global::System.GC.KeepAlive (logAdapter);
				}
			}

			/// <summary>
			/// Delegate cache for logLevel. LDLogLevel is a Java object type here, not a managed
			/// enum.
			/// </summary>
			static global::System.Delegate cb_logLevel_Lcom_launchdarkly_logging_LDLogLevel_;
#pragma warning disable 0169
			static Delegate GetLogLevel_Lcom_launchdarkly_logging_LDLogLevel_Handler ()
			{
				if (cb_logLevel_Lcom_launchdarkly_logging_LDLogLevel_ == null)
					cb_logLevel_Lcom_launchdarkly_logging_LDLogLevel_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LogLevel_Lcom_launchdarkly_logging_LDLogLevel_);
				return cb_logLevel_Lcom_launchdarkly_logging_LDLogLevel_;
			}

			static IntPtr n_LogLevel_Lcom_launchdarkly_logging_LDLogLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_logLevel)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the level argument as the LDLogLevel class through its Java reference.
				var logLevel = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Logging.LDLogLevel> (native_logLevel, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.LogLevel (logLevel));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("logLevel", "(Lcom/launchdarkly/logging/LDLogLevel;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetLogLevel_Lcom_launchdarkly_logging_LDLogLevel_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder LogLevel (global::Com.Launchdarkly.Logging.LDLogLevel? logLevel)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// The level goes across as an object handle. A null level is passed as a Java
					// null.
					__args [0] = new JniArgumentValue (logLevel == null ? IntPtr.Zero : ((global::Java.Lang.Object) logLevel).Handle);
					const string __id = "logLevel.(Lcom/launchdarkly/logging/LDLogLevel;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the level wrapper reachable during the call.
					global::System.GC.KeepAlive (logLevel);
				}
			}

			/// <summary>
			/// Delegate cache for loggerName, whose argument is a java.lang.String.
			/// </summary>
			static global::System.Delegate cb_loggerName_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetLoggerName_Ljava_lang_String_Handler ()
			{
				if (cb_loggerName_Ljava_lang_String_ == null)
					cb_loggerName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoggerName_Ljava_lang_String_);
				return cb_loggerName_Ljava_lang_String_;
			}

			static IntPtr n_LoggerName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_loggerName)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// GetString copies the Java string argument into a .NET string and leaves the
				// caller's reference in place.
				var loggerName = JNIEnv.GetString (native_loggerName, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.LoggerName (loggerName));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("loggerName", "(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetLoggerName_Ljava_lang_String_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder LoggerName (string? loggerName)
			{
				// NewString creates a temporary Java copy of the name. A null name produces a null
				// handle.
				IntPtr native_loggerName = JNIEnv.NewString (loggerName);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_loggerName);
					const string __id = "loggerName.(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					// The Java setter receives the temporary string. The managed string is not
					// shared with Java.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Deletes the temporary local reference whether or not the call throws, so
					// repeated calls do not use up the thread's local reference slots.
					JNIEnv.DeleteLocalRef (native_loggerName);
				}
			}

			/// <summary>
			/// Delegate cache for maxCachedUsers.
			/// </summary>
			static global::System.Delegate cb_maxCachedUsers_I;
#pragma warning disable 0169
			static Delegate GetMaxCachedUsers_IHandler ()
			{
				if (cb_maxCachedUsers_I == null)
					cb_maxCachedUsers_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_MaxCachedUsers_I);
				return cb_maxCachedUsers_I;
			}

			static IntPtr n_MaxCachedUsers_I (IntPtr jnienv, IntPtr native__this, int maxCachedUsers)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Passes the int count from Java to the managed setter.
				return JNIEnv.ToLocalJniHandle (__this.MaxCachedUsers (maxCachedUsers));
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("maxCachedUsers", "(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetMaxCachedUsers_IHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder MaxCachedUsers (int maxCachedUsers)
			{
				const string __id = "maxCachedUsers.(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The count is copied by value. Any limits on it are enforced, if at all, by Java.
				__args [0] = new JniArgumentValue (maxCachedUsers);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the builder's mobileKey setter.
			/// </summary>
			static global::System.Delegate cb_mobileKey_Ljava_lang_String_;
#pragma warning disable 0169
			static Delegate GetMobileKey_Ljava_lang_String_Handler ()
			{
				if (cb_mobileKey_Ljava_lang_String_ == null)
					cb_mobileKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_MobileKey_Ljava_lang_String_);
				return cb_mobileKey_Ljava_lang_String_;
			}

			static IntPtr n_MobileKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mobileKey)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Converts the key argument to a .NET string for the managed override without
				// releasing the caller's reference.
				var mobileKey = JNIEnv.GetString (native_mobileKey, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.MobileKey (mobileKey));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("mobileKey", "(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetMobileKey_Ljava_lang_String_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder MobileKey (string? mobileKey)
			{
				// Makes a temporary Java string holding the key. The LDConfig MobileKey getter
				// later reads the value back from Java.
				IntPtr native_mobileKey = JNIEnv.NewString (mobileKey);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_mobileKey);
					const string __id = "mobileKey.(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Releases the temporary key string after the call, including when it throws.
					JNIEnv.DeleteLocalRef (native_mobileKey);
				}
			}

			/// <summary>
			/// Delegate cache for offline.
			/// </summary>
			static global::System.Delegate cb_offline_Z;
#pragma warning disable 0169
			static Delegate GetOffline_ZHandler ()
			{
				if (cb_offline_Z == null)
					cb_offline_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_Offline_Z);
				return cb_offline_Z;
			}

			static IntPtr n_Offline_Z (IntPtr jnienv, IntPtr native__this, bool offline)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Calls the managed Offline with the flag from Java and returns the resulting
				// builder.
				return JNIEnv.ToLocalJniHandle (__this.Offline (offline));
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("offline", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetOffline_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder Offline (bool offline)
			{
				const string __id = "offline.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// Sets the flag that IsOffline on the built configuration reports.
				__args [0] = new JniArgumentValue (offline);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete pollUri setter.
			/// </summary>
			static global::System.Delegate cb_pollUri_Landroid_net_Uri_;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetPollUri_Landroid_net_Uri_Handler ()
			{
				if (cb_pollUri_Landroid_net_Uri_ == null)
					cb_pollUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_PollUri_Landroid_net_Uri_);
				return cb_pollUri_Landroid_net_Uri_;
			}

			[global::System.Obsolete]
			static IntPtr n_PollUri_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_pollUri)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the Uri argument for the managed override, leaving its reference owned by
				// Java.
				var pollUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_pollUri, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.PollUri (pollUri));
				return __ret;
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("pollUri", "(Landroid/net/Uri;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetPollUri_Landroid_net_Uri_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder PollUri (global::Android.Net.Uri? pollUri)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// Passes the Uri's handle, or a Java null for a null Uri.
					__args [0] = new JniArgumentValue (pollUri == null ? IntPtr.Zero : ((global::Java.Lang.Object) pollUri).Handle);
					const string __id = "pollUri.(Landroid/net/Uri;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the Uri wrapper alive across the call.
					global::System.GC.KeepAlive (pollUri);
				}
			}

			/// <summary>
			/// Delegate cache for the obsolete pollingIntervalMillis setter.
			/// </summary>
			static global::System.Delegate cb_pollingIntervalMillis_I;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetPollingIntervalMillis_IHandler ()
			{
				if (cb_pollingIntervalMillis_I == null)
					cb_pollingIntervalMillis_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_L) n_PollingIntervalMillis_I);
				return cb_pollingIntervalMillis_I;
			}

			[global::System.Obsolete]
			static IntPtr n_PollingIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int pollingIntervalMillis)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Forwards the interval to the managed setter and returns its builder.
				return JNIEnv.ToLocalJniHandle (__this.PollingIntervalMillis (pollingIntervalMillis));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("pollingIntervalMillis", "(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetPollingIntervalMillis_IHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder PollingIntervalMillis (int pollingIntervalMillis)
			{
				const string __id = "pollingIntervalMillis.(I)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The interval in milliseconds is passed unchanged. The PollingIntervalMillis
				// getter reads it back after Build.
				__args [0] = new JniArgumentValue (pollingIntervalMillis);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for privateAttributes. Its parameter is a Java array of
			/// UserAttribute.
			/// </summary>
			static global::System.Delegate cb_privateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetPrivateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_Handler ()
			{
				if (cb_privateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_ == null)
					cb_privateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_PrivateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_);
				return cb_privateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_;
			}

			[global::System.Obsolete]
			static IntPtr n_PrivateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_ (IntPtr jnienv, IntPtr native__this, IntPtr native_privateAttributes)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// GetArray builds a managed UserAttribute array from the Java array argument,
				// whose reference still belongs to the caller.
				var privateAttributes = (global::Com.Launchdarkly.Sdk.UserAttribute[]) JNIEnv.GetArray (native_privateAttributes, JniHandleOwnership.DoNotTransfer, typeof (global::Com.Launchdarkly.Sdk.UserAttribute));
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.PrivateAttributes (privateAttributes));
				// After the managed override runs, CopyArray writes the managed elements back into
				// the Java array, so element changes made by the override are visible to the Java
				// caller. This is skipped when the argument was null.
				if (privateAttributes != null)
					JNIEnv.CopyArray (privateAttributes, native_privateAttributes);
				return __ret;
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("privateAttributes", "([Lcom/launchdarkly/sdk/UserAttribute;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetPrivateAttributes_arrayLcom_launchdarkly_sdk_UserAttribute_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder PrivateAttributes (params global::Com.Launchdarkly.Sdk.UserAttribute[] privateAttributes)
			{
				// NewArray builds a Java array holding the peers of the params elements. Calling
				// with no attributes gives an empty array.
				IntPtr native_privateAttributes = JNIEnv.NewArray (privateAttributes);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_privateAttributes);
					const string __id = "privateAttributes.([Lcom/launchdarkly/sdk/UserAttribute;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// CopyArray runs before the delete so that any element changes Java made are
					// brought back into the managed array. Both steps happen only when the array
					// is not null.
					if (privateAttributes != null) {
						JNIEnv.CopyArray (native_privateAttributes, privateAttributes);
						JNIEnv.DeleteLocalRef (native_privateAttributes);
					}
					// Keeps the managed array, and so the element wrappers whose handles were
					// copied, alive until the call is done.
					global::System.GC.KeepAlive (privateAttributes);
				}
			}

			/// <summary>
			/// Delegate cache for secondaryMobileKeys, whose argument is a java.util.Map.
			/// </summary>
			static global::System.Delegate cb_secondaryMobileKeys_Ljava_util_Map_;
#pragma warning disable 0169
			static Delegate GetSecondaryMobileKeys_Ljava_util_Map_Handler ()
			{
				if (cb_secondaryMobileKeys_Ljava_util_Map_ == null)
					cb_secondaryMobileKeys_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_SecondaryMobileKeys_Ljava_util_Map_);
				return cb_secondaryMobileKeys_Ljava_util_Map_;
			}

			static IntPtr n_SecondaryMobileKeys_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_secondaryMobileKeys)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the Java map argument as an IDictionary<string, string> without taking
				// ownership of the caller's reference.
				var secondaryMobileKeys = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_secondaryMobileKeys, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SecondaryMobileKeys (secondaryMobileKeys));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("secondaryMobileKeys", "(Ljava/util/Map;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetSecondaryMobileKeys_Ljava_util_Map_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder SecondaryMobileKeys (global::System.Collections.Generic.IDictionary<string, string>? secondaryMobileKeys)
			{
				// ToLocalJniHandle turns the managed dictionary into a Java map reference. A null
				// dictionary produces a null handle.
				IntPtr native_secondaryMobileKeys = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (secondaryMobileKeys);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_secondaryMobileKeys);
					const string __id = "secondaryMobileKeys.(Ljava/util/Map;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					// Passes the map handle as the only argument. The built LDConfig exposes keys
					// through MobileKeys.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Releases the map's local reference after the call, then keeps the managed
					// dictionary alive up to this point.
					JNIEnv.DeleteLocalRef (native_secondaryMobileKeys);
					global::System.GC.KeepAlive (secondaryMobileKeys);
				}
			}

			/// <summary>
			/// Delegate cache for serviceEndpoints.
			/// </summary>
			static global::System.Delegate cb_serviceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_;
#pragma warning disable 0169
			static Delegate GetServiceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_Handler ()
			{
				if (cb_serviceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_ == null)
					cb_serviceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_ServiceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_);
				return cb_serviceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_;
			}

			static IntPtr n_ServiceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_ (IntPtr jnienv, IntPtr native__this, IntPtr native_serviceEndpointsBuilder)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the endpoints builder argument as its concrete managed class while leaving
				// ownership with Java.
				var serviceEndpointsBuilder = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.Integrations.ServiceEndpointsBuilder> (native_serviceEndpointsBuilder, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.ServiceEndpoints (serviceEndpointsBuilder));
				return __ret;
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("serviceEndpoints", "(Lcom/launchdarkly/sdk/android/integrations/ServiceEndpointsBuilder;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetServiceEndpoints_Lcom_launchdarkly_sdk_android_integrations_ServiceEndpointsBuilder_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder ServiceEndpoints (global::Com.Launchdarkly.Sdk.Android.Integrations.ServiceEndpointsBuilder? serviceEndpointsBuilder)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// ServiceEndpointsBuilder is a class, so its Handle is read directly. A null
					// builder is sent as a Java null.
					__args [0] = new JniArgumentValue (serviceEndpointsBuilder == null ? IntPtr.Zero : serviceEndpointsBuilder.Handle);
					const string __id = "serviceEndpoints.(Lcom/launchdarkly/sdk/android/integrations/ServiceEndpointsBuilder;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the endpoints builder wrapper alive through the Java call.
					global::System.GC.KeepAlive (serviceEndpointsBuilder);
				}
			}

			/// <summary>
			/// Delegate cache for the obsolete stream setter. Its parameter is named enabled rather
			/// than after the option.
			/// </summary>
			static global::System.Delegate cb_stream_Z;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetStream_ZHandler ()
			{
				if (cb_stream_Z == null)
					cb_stream_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_Stream_Z);
				return cb_stream_Z;
			}

			[global::System.Obsolete]
			static IntPtr n_Stream_Z (IntPtr jnienv, IntPtr native__this, bool enabled)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Passes the enabled flag from Java to the managed Stream and returns the
				// resulting builder.
				return JNIEnv.ToLocalJniHandle (__this.Stream (enabled));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("stream", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetStream_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder Stream (bool enabled)
			{
				const string __id = "stream.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The flag is copied by value. IsStream on the built configuration reads it back.
				__args [0] = new JniArgumentValue (enabled);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete streamUri setter.
			/// </summary>
			static global::System.Delegate cb_streamUri_Landroid_net_Uri_;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetStreamUri_Landroid_net_Uri_Handler ()
			{
				if (cb_streamUri_Landroid_net_Uri_ == null)
					cb_streamUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_StreamUri_Landroid_net_Uri_);
				return cb_streamUri_Landroid_net_Uri_;
			}

			[global::System.Obsolete]
			static IntPtr n_StreamUri_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_streamUri)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Wraps the Java Uri argument for the managed override, leaving its reference with
				// the caller.
				var streamUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_streamUri, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.StreamUri (streamUri));
				return __ret;
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("streamUri", "(Landroid/net/Uri;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetStreamUri_Landroid_net_Uri_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder StreamUri (global::Android.Net.Uri? streamUri)
			{
				try {
					var __args = stackalloc JniArgumentValue [1];
					// A null streamUri is passed as a Java null. Otherwise the Uri's peer handle
					// is used.
					__args [0] = new JniArgumentValue (streamUri == null ? IntPtr.Zero : ((global::Java.Lang.Object) streamUri).Handle);
					const string __id = "streamUri.(Landroid/net/Uri;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the Uri wrapper alive until the call has returned.
					global::System.GC.KeepAlive (streamUri);
				}
			}

			/// <summary>
			/// Delegate cache for the obsolete useReport setter.
			/// </summary>
			static global::System.Delegate cb_useReport_Z;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetUseReport_ZHandler ()
			{
				if (cb_useReport_Z == null)
					cb_useReport_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_L) n_UseReport_Z);
				return cb_useReport_Z;
			}

			[global::System.Obsolete]
			static IntPtr n_UseReport_Z (IntPtr jnienv, IntPtr native__this, bool useReport)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Forwards the flag to the managed UseReport and returns its builder to Java.
				return JNIEnv.ToLocalJniHandle (__this.UseReport (useReport));
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("useReport", "(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetUseReport_ZHandler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder UseReport (bool useReport)
			{
				const string __id = "useReport.(Z)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
				var __args = stackalloc JniArgumentValue [1];
				// The boolean passes through as is. IsUseReport reads it back from the built
				// configuration.
				__args [0] = new JniArgumentValue (useReport);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			/// <summary>
			/// Delegate cache for the obsolete wrapperName setter.
			/// </summary>
			static global::System.Delegate cb_wrapperName_Ljava_lang_String_;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetWrapperName_Ljava_lang_String_Handler ()
			{
				if (cb_wrapperName_Ljava_lang_String_ == null)
					cb_wrapperName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_WrapperName_Ljava_lang_String_);
				return cb_wrapperName_Ljava_lang_String_;
			}

			[global::System.Obsolete]
			static IntPtr n_WrapperName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wrapperName)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Copies the Java string argument into a .NET string for the managed override.
				var wrapperName = JNIEnv.GetString (native_wrapperName, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WrapperName (wrapperName));
				return __ret;
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("wrapperName", "(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetWrapperName_Ljava_lang_String_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder WrapperName (string? wrapperName)
			{
				// Creates a temporary Java string for the name, or a null handle when the name is
				// null.
				IntPtr native_wrapperName = JNIEnv.NewString (wrapperName);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_wrapperName);
					const string __id = "wrapperName.(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Deletes the temporary string reference after the call, whatever its outcome.
					JNIEnv.DeleteLocalRef (native_wrapperName);
				}
			}

			/// <summary>
			/// Delegate cache for the obsolete wrapperVersion setter.
			/// </summary>
			static global::System.Delegate cb_wrapperVersion_Ljava_lang_String_;
			[global::System.Obsolete]
#pragma warning disable 0169
			static Delegate GetWrapperVersion_Ljava_lang_String_Handler ()
			{
				if (cb_wrapperVersion_Ljava_lang_String_ == null)
					cb_wrapperVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_WrapperVersion_Ljava_lang_String_);
				return cb_wrapperVersion_Ljava_lang_String_;
			}

			[global::System.Obsolete]
			static IntPtr n_WrapperVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wrapperVersion)
			{
				var __this = global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Converts the version argument from Java into a .NET string, leaving the caller's
				// reference untouched.
				var wrapperVersion = JNIEnv.GetString (native_wrapperVersion, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.WrapperVersion (wrapperVersion));
				return __ret;
			}
#pragma warning restore 0169

			[global::System.Obsolete (@"deprecated")]
			[global::Android.Runtime.Register ("wrapperVersion", "(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;", "GetWrapperVersion_Ljava_lang_String_Handler")]
			public unsafe virtual global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder WrapperVersion (string? wrapperVersion)
			{
				// Makes a temporary Java copy of the version string to pass as the only argument.
				IntPtr native_wrapperVersion = JNIEnv.NewString (wrapperVersion);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_wrapperVersion);
					const string __id = "wrapperVersion.(Ljava/lang/String;)Lcom/launchdarkly/sdk/android/LDConfig$Builder;";
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<Com.Launchdarkly.Sdk.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Releases that temporary reference in finally, so an exception from Java does
					// not leak it.
					JNIEnv.DeleteLocalRef (native_wrapperVersion);
				}
			}

			/// <summary>
			/// Builder's own static member table, keyed by the nested JNI class name. Every setter,
			/// Build and the public constructor resolve their method ids and class handle through
			/// it.
			/// </summary>
			static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/launchdarkly/sdk/android/LDConfig$Builder", typeof (global::Com.Launchdarkly.Sdk.Android.LDConfig.Builder));
		}
	}
}
