/*
 * Exposes a Java configuration object and its nested builder to C# by forwarding each property and
 * method across JNI to the Java class registered for each type. Each managed member looks up its
 * Java method in a shared JniPeerMembers table by a "name.descriptor" key, packs any argument into
 * a JniArgumentValue, and turns the JNI result into a managed wrapper, string or collection. Next
 * to each member sits a static callback, reached through the connector named in its Register
 * attribute, which lets Java call into a managed override and converts that override's result back
 * into a JNI value. A caller creates a Builder, chains setters that each return a Builder, then
 * calls Build to get an LDConfig whose getters read the values back from Java.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Launchdarkly.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']"
	[global::Android.Runtime.Register ("com/launchdarkly/android/LDConfig", DoNotGenerateAcw=true)]
	public class LDConfig : global::Java.Lang.Object {
		/// <summary>
		/// JNI handle of the Java class for this type, read from the peer type held in _members.
		/// The new modifier hides the inherited member of the same name, so code asking this class
		/// for its class reference gets this Java class rather than the base one.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// One table per managed type, keyed by the JNI class name, against which every __id string
		/// in LDConfig is resolved. It keeps the Java method IDs it has looked up, so repeated
		/// calls reuse them. Builder keeps its own separate table because its keys name methods of
		/// the nested Java class.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/android/LDConfig", typeof (LDConfig));
		/// <summary>
		/// Returning the shared table makes the inherited Java.Lang.Object machinery resolve
		/// members for this instance through LDConfig's Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the runtime the Java class and managed type at which
		/// this binding sits in the hierarchy. The runtime uses them when it decides between
		/// virtual and non-virtual calls into Java for instances of managed subclasses.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wrapping constructor that the runtime uses when it surfaces an existing Java object as
		/// an LDConfig, for example the object returned by Builder.Build. No Java object is created
		/// here. The transfer flag says whether this wrapper takes over the given JNI reference or
		/// leaves it to its current owner.
		/// </summary>
		protected LDConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		/// <summary>
		/// Holds the wrapped callback for the BackgroundPollingIntervalMillis getter. It is created
		/// the first time the connector below is asked and reused after that, and it is static
		/// because one callback serves every instance.
		/// </summary>
		static Delegate cb_getBackgroundPollingIntervalMillis;
#pragma warning disable 0169
		/// <summary>
		/// Connector named as the third argument of the Register attribute on
		/// BackgroundPollingIntervalMillis. The runtime finds it by that name when a managed
		/// subclass overrides the property and Java must be able to call the override.
		/// JNINativeWrapper.CreateDelegate wraps n_GetBackgroundPollingIntervalMillis so that a
		/// managed exception is handled at the JNI boundary instead of unwinding through Java
		/// frames.
		/// </summary>
		static Delegate GetGetBackgroundPollingIntervalMillisHandler ()
		{
			if (cb_getBackgroundPollingIntervalMillis == null)
				cb_getBackgroundPollingIntervalMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetBackgroundPollingIntervalMillis);
			return cb_getBackgroundPollingIntervalMillis;
		}

		/// <summary>
		/// Entry point that Java calls with its JNIEnv pointer and the receiving object. GetObject
		/// with DoNotTransfer finds or creates the managed peer without taking the reference, which
		/// belongs to the Java caller's frame. The property is then read through managed virtual
		/// dispatch, so a subclass override supplies the int that goes back to Java.
		/// </summary>
		static int n_GetBackgroundPollingIntervalMillis (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.BackgroundPollingIntervalMillis;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getBackgroundPollingIntervalMillis' and count(parameter)=0]"
		[Register ("getBackgroundPollingIntervalMillis", "()I", "GetGetBackgroundPollingIntervalMillisHandler")]
		public virtual unsafe int BackgroundPollingIntervalMillis {
			get {
				// Lookup key in the form name.descriptor. "()I" is the JNI descriptor for a method
				// that takes no parameters and returns int. The key must match the Java method
				// exactly, or resolving the method ID fails when the getter runs.
				const string __id = "getBackgroundPollingIntervalMillis.()I";
			try {

				// Passing null for the arguments matches the empty parameter list. The Java int
				// comes back as a C# int with no conversion, so 300000 set in Java reads as 300000
				// here. Being a virtual invoke, it reaches a Java subclass override of the getter
				// when there is one.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		/// <summary>
		/// Cached wrapped callback for the BaseUri getter, filled on first use by
		/// GetGetBaseUriHandler.
		/// </summary>
		static Delegate cb_getBaseUri;
#pragma warning disable 0169
		static Delegate GetGetBaseUriHandler ()
		{
			if (cb_getBaseUri == null)
				cb_getBaseUri = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetBaseUri);
			return cb_getBaseUri;
		}

		/// <summary>
		/// Callback for a managed override of BaseUri. The returned IntPtr must be a JNI reference
		/// that Java can use, which is why the managed Uri is not returned directly.
		/// </summary>
		static IntPtr n_GetBaseUri (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle produces a new local reference to the Java Uri behind the managed
			// wrapper. The Java caller receives it as the method's result and owns it from then
			// on.
			return JNIEnv.ToLocalJniHandle (__this.BaseUri);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getBaseUri' and count(parameter)=0]"
		[Register ("getBaseUri", "()Landroid/net/Uri;", "GetGetBaseUriHandler")]
		public virtual unsafe global::Android.Net.Uri BaseUri {
			get {
				// "()Landroid/net/Uri;" is the descriptor for no parameters and an android.net.Uri
				// result. In JNI descriptors a class type is written as L, the slash-separated
				// name, and ;.
				const string __id = "getBaseUri.()Landroid/net/Uri;";
			try {

				// InvokeVirtualObjectMethod returns a JniObjectReference that holds a local
				// reference to the Java Uri.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands that local reference to GetObject, which releases it
				// after it finds or creates the managed Uri peer. A zero handle, which is how a
				// null Java result arrives, gives null.
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
			}
		}

		static Delegate cb_getConnectionTimeoutMillis;
#pragma warning disable 0169
		/// <summary>
		/// Connector for ConnectionTimeoutMillis. It follows the same lazy pattern: the first call
		/// creates the wrapped delegate and stores it in cb_getConnectionTimeoutMillis, and later
		/// calls return the stored one.
		/// </summary>
		static Delegate GetGetConnectionTimeoutMillisHandler ()
		{
			if (cb_getConnectionTimeoutMillis == null)
				cb_getConnectionTimeoutMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetConnectionTimeoutMillis);
			return cb_getConnectionTimeoutMillis;
		}

		/// <summary>
		/// Reached only when Java invokes getConnectionTimeoutMillis on an object whose managed
		/// type overrides ConnectionTimeoutMillis. The override's int is returned to Java
		/// unchanged.
		/// </summary>
		static int n_GetConnectionTimeoutMillis (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ConnectionTimeoutMillis;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getConnectionTimeoutMillis' and count(parameter)=0]"
		[Register ("getConnectionTimeoutMillis", "()I", "GetGetConnectionTimeoutMillisHandler")]
		public virtual unsafe int ConnectionTimeoutMillis {
			get {
				const string __id = "getConnectionTimeoutMillis.()I";
			try {

				// The timeout travels as a 32-bit int of milliseconds, so it cannot exceed
				// 2147483647, which is about 24.8 days. For example, 15000 in Java reads as 15000
				// here.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_getEventsCapacity;
#pragma warning disable 0169
		/// <summary>
		/// Connector for EventsCapacity, resolved by name from the Register attribute below it. The
		/// Func signature lists the JNIEnv pointer, the receiver and the int result, and it must
		/// match n_GetEventsCapacity.
		/// </summary>
		static Delegate GetGetEventsCapacityHandler ()
		{
			if (cb_getEventsCapacity == null)
				cb_getEventsCapacity = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetEventsCapacity);
			return cb_getEventsCapacity;
		}

		/// <summary>
		/// Reads EventsCapacity from the managed peer for a Java caller. The int result needs no
		/// JNI reference handling, unlike the Uri and string callbacks.
		/// </summary>
		static int n_GetEventsCapacity (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.EventsCapacity;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getEventsCapacity' and count(parameter)=0]"
		[Register ("getEventsCapacity", "()I", "GetGetEventsCapacityHandler")]
		public virtual unsafe int EventsCapacity {
			get {
				const string __id = "getEventsCapacity.()I";
			try {

				// Reads the Java int directly. No wrapper or reference is produced, so nothing
				// needs releasing afterward.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_getEventsFlushIntervalMillis;
#pragma warning disable 0169
		/// <summary>
		/// Connector for EventsFlushIntervalMillis. It is used only when a managed subclass
		/// overrides the property and its Java counterpart dispatches back into managed code.
		/// </summary>
		static Delegate GetGetEventsFlushIntervalMillisHandler ()
		{
			if (cb_getEventsFlushIntervalMillis == null)
				cb_getEventsFlushIntervalMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetEventsFlushIntervalMillis);
			return cb_getEventsFlushIntervalMillis;
		}

		static int n_GetEventsFlushIntervalMillis (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The value comes from managed virtual dispatch, so a subclass override is what Java
			// receives.
			return __this.EventsFlushIntervalMillis;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getEventsFlushIntervalMillis' and count(parameter)=0]"
		[Register ("getEventsFlushIntervalMillis", "()I", "GetGetEventsFlushIntervalMillisHandler")]
		public virtual unsafe int EventsFlushIntervalMillis {
			get {
				const string __id = "getEventsFlushIntervalMillis.()I";
			try {

				// Milliseconds as a Java int. For example, 30000 set through the builder's
				// flush-interval setter would read back here as 30000.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_getEventsUri;
#pragma warning disable 0169
		/// <summary>
		/// Connector for the EventsUri getter. The Func returns IntPtr because the Java result is
		/// an object reference.
		/// </summary>
		static Delegate GetGetEventsUriHandler ()
		{
			if (cb_getEventsUri == null)
				cb_getEventsUri = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetEventsUri);
			return cb_getEventsUri;
		}

		static IntPtr n_GetEventsUri (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed Uri back into a fresh local JNI reference for the Java caller.
			return JNIEnv.ToLocalJniHandle (__this.EventsUri);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getEventsUri' and count(parameter)=0]"
		[Register ("getEventsUri", "()Landroid/net/Uri;", "GetGetEventsUriHandler")]
		public virtual unsafe global::Android.Net.Uri EventsUri {
			get {
				const string __id = "getEventsUri.()Landroid/net/Uri;";
			try {

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef lets the wrapper logic release the local reference once the
				// managed Uri is obtained, so a repeated read of EventsUri does not accumulate
				// local references.
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
			}
		}

		static Delegate cb_isDisableBackgroundPolling;
#pragma warning disable 0169
		/// <summary>
		/// Connector for IsDisableBackgroundPolling. Its delegate returns bool, which the JNI layer
		/// carries as a jboolean.
		/// </summary>
		static Delegate GetIsDisableBackgroundPollingHandler ()
		{
			if (cb_isDisableBackgroundPolling == null)
				cb_isDisableBackgroundPolling = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsDisableBackgroundPolling);
			return cb_isDisableBackgroundPolling;
		}

		static bool n_IsDisableBackgroundPolling (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed override's flag to Java. A subclass that overrides
			// IsDisableBackgroundPolling changes what Java code sees through
			// isDisableBackgroundPolling.
			return __this.IsDisableBackgroundPolling;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='isDisableBackgroundPolling' and count(parameter)=0]"
		[Register ("isDisableBackgroundPolling", "()Z", "GetIsDisableBackgroundPollingHandler")]
		public virtual unsafe bool IsDisableBackgroundPolling {
			get {
				// "()Z" is the descriptor for no parameters and a boolean result. The Java name
				// starts with "is", and the property keeps that name.
				const string __id = "isDisableBackgroundPolling.()Z";
			try {

				// InvokeVirtualBooleanMethod maps the Java boolean straight to a C# bool.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_isEvaluationReasons;
#pragma warning disable 0169
		/// <summary>
		/// Connector for IsEvaluationReasons, created once on first use and then reused.
		/// </summary>
		static Delegate GetIsEvaluationReasonsHandler ()
		{
			if (cb_isEvaluationReasons == null)
				cb_isEvaluationReasons = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsEvaluationReasons);
			return cb_isEvaluationReasons;
		}

		static bool n_IsEvaluationReasons (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads IsEvaluationReasons through the managed peer found for the Java receiver,
			// without taking over the receiver's reference.
			return __this.IsEvaluationReasons;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='isEvaluationReasons' and count(parameter)=0]"
		[Register ("isEvaluationReasons", "()Z", "GetIsEvaluationReasonsHandler")]
		public virtual unsafe bool IsEvaluationReasons {
			get {
				const string __id = "isEvaluationReasons.()Z";
			try {

				// The value reflects whatever was passed to the builder's SetEvaluationReasons
				// before Build, as stored on the Java side.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_isOffline;
#pragma warning disable 0169
		/// <summary>
		/// Connector for IsOffline, reached through the name given in its Register attribute.
		/// </summary>
		static Delegate GetIsOfflineHandler ()
		{
			if (cb_isOffline == null)
				cb_isOffline = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsOffline);
			return cb_isOffline;
		}

		static bool n_IsOffline (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed value of IsOffline to the Java caller.
			return __this.IsOffline;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='isOffline' and count(parameter)=0]"
		[Register ("isOffline", "()Z", "GetIsOfflineHandler")]
		public virtual unsafe bool IsOffline {
			get {
				const string __id = "isOffline.()Z";
			try {

				// A plain boolean read from Java. Any change made on the Java object shows on the
				// next read, because nothing is stored on the managed side.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_isStream;
#pragma warning disable 0169
		/// <summary>
		/// Connector for IsStream, built lazily from n_IsStream.
		/// </summary>
		static Delegate GetIsStreamHandler ()
		{
			if (cb_isStream == null)
				cb_isStream = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsStream);
			return cb_isStream;
		}

		static bool n_IsStream (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Callback that lets a managed override of IsStream answer Java's isStream calls.
			return __this.IsStream;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='isStream' and count(parameter)=0]"
		[Register ("isStream", "()Z", "GetIsStreamHandler")]
		public virtual unsafe bool IsStream {
			get {
				const string __id = "isStream.()Z";
			try {

				// Reads the Java flag that SetStream on the builder takes as its enabled argument.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_isUseReport;
#pragma warning disable 0169
		/// <summary>
		/// Connector for IsUseReport, created on first request.
		/// </summary>
		static Delegate GetIsUseReportHandler ()
		{
			if (cb_isUseReport == null)
				cb_isUseReport = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsUseReport);
			return cb_isUseReport;
		}

		static bool n_IsUseReport (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed override's IsUseReport value to Java.
			return __this.IsUseReport;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='isUseReport' and count(parameter)=0]"
		[Register ("isUseReport", "()Z", "GetIsUseReportHandler")]
		public virtual unsafe bool IsUseReport {
			get {
				const string __id = "isUseReport.()Z";
			try {

				// Boolean read of the Java setting that the builder's SetUseReport accepts.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_getMobileKey;
#pragma warning disable 0169
		/// <summary>
		/// Connector for the MobileKey getter. Its IntPtr result carries a Java string reference.
		/// </summary>
		static Delegate GetGetMobileKeyHandler ()
		{
			if (cb_getMobileKey == null)
				cb_getMobileKey = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMobileKey);
			return cb_getMobileKey;
		}

		static IntPtr n_GetMobileKey (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JNIEnv.NewString builds a new java.lang.String from the managed value and returns it
			// as a local reference owned by the Java caller.
			return JNIEnv.NewString (__this.MobileKey);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getMobileKey' and count(parameter)=0]"
		[Register ("getMobileKey", "()Ljava/lang/String;", "GetGetMobileKeyHandler")]
		public virtual unsafe string MobileKey {
			get {
				// "()Ljava/lang/String;" is the descriptor for no parameters and a
				// java.lang.String result.
				const string __id = "getMobileKey.()Ljava/lang/String;";
			try {

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a .NET string. TransferLocalRef makes it
				// delete the local reference afterward, so the returned string does not depend on
				// that reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
			}
		}

		static Delegate cb_getMobileKeys;
#pragma warning disable 0169
		/// <summary>
		/// Connector for MobileKeys. Its result is a reference to a java.util.Map.
		/// </summary>
		static Delegate GetGetMobileKeysHandler ()
		{
			if (cb_getMobileKeys == null)
				cb_getMobileKeys = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetMobileKeys);
			return cb_getMobileKeys;
		}

		static IntPtr n_GetMobileKeys (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaDictionary<string, string>.ToLocalJniHandle turns the managed dictionary into a
			// Java Map local reference for the Java caller.
			return global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (__this.MobileKeys);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getMobileKeys' and count(parameter)=0]"
		[Register ("getMobileKeys", "()Ljava/util/Map;", "GetGetMobileKeysHandler")]
		public virtual unsafe global::System.Collections.Generic.IDictionary<string, string> MobileKeys {
			get {
				// "()Ljava/util/Map;" is a descriptor without generic types, because JNI
				// descriptors carry no type arguments. The string, string element types come from
				// the managed side.
				const string __id = "getMobileKeys.()Ljava/util/Map;";
			try {

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// FromJniHandle takes over the local reference and presents the Java Map as
				// IDictionary<string, string>, converting keys and values as strings.
				return global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
			}
		}

		static Delegate cb_getPollingIntervalMillis;
#pragma warning disable 0169
		/// <summary>
		/// Connector for PollingIntervalMillis, created once and kept in
		/// cb_getPollingIntervalMillis.
		/// </summary>
		static Delegate GetGetPollingIntervalMillisHandler ()
		{
			if (cb_getPollingIntervalMillis == null)
				cb_getPollingIntervalMillis = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPollingIntervalMillis);
			return cb_getPollingIntervalMillis;
		}

		static int n_GetPollingIntervalMillis (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the managed override's polling interval to Java as an int.
			return __this.PollingIntervalMillis;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getPollingIntervalMillis' and count(parameter)=0]"
		[Register ("getPollingIntervalMillis", "()I", "GetGetPollingIntervalMillisHandler")]
		public virtual unsafe int PollingIntervalMillis {
			get {
				const string __id = "getPollingIntervalMillis.()I";
			try {

				// The interval is an int of milliseconds, so 3600000 stands for one hour and any
				// value is capped at int.MaxValue.
				var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			} finally {
			}
			}
		}

		static Delegate cb_getPrivateAttributeNames;
#pragma warning disable 0169
		/// <summary>
		/// Connector for PrivateAttributeNames. The IntPtr result carries a java.util.Set
		/// reference.
		/// </summary>
		static Delegate GetGetPrivateAttributeNamesHandler ()
		{
			if (cb_getPrivateAttributeNames == null)
				cb_getPrivateAttributeNames = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPrivateAttributeNames);
			return cb_getPrivateAttributeNames;
		}

		static IntPtr n_GetPrivateAttributeNames (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// JavaSet<string>.ToLocalJniHandle converts the managed collection into a Java Set
			// local reference for the Java caller.
			return global::Android.Runtime.JavaSet<string>.ToLocalJniHandle (__this.PrivateAttributeNames);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getPrivateAttributeNames' and count(parameter)=0]"
		[Register ("getPrivateAttributeNames", "()Ljava/util/Set;", "GetGetPrivateAttributeNamesHandler")]
		public virtual unsafe global::System.Collections.Generic.ICollection<string> PrivateAttributeNames {
			get {
				const string __id = "getPrivateAttributeNames.()Ljava/util/Set;";
			try {

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// FromJniHandle takes over the returned local reference and exposes the Java Set
				// as ICollection<string>. The Java type is a Set, so the collection is unordered.
				return global::Android.Runtime.JavaSet<string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
			}
		}

		static Delegate cb_getStreamUri;
#pragma warning disable 0169
		/// <summary>
		/// Connector for the StreamUri getter, following the same lazy creation as the other Uri
		/// connectors.
		/// </summary>
		static Delegate GetGetStreamUriHandler ()
		{
			if (cb_getStreamUri == null)
				cb_getStreamUri = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetStreamUri);
			return cb_getStreamUri;
		}

		static IntPtr n_GetStreamUri (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Hands Java a new local reference to the Uri behind the managed override's value.
			return JNIEnv.ToLocalJniHandle (__this.StreamUri);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='getStreamUri' and count(parameter)=0]"
		[Register ("getStreamUri", "()Landroid/net/Uri;", "GetGetStreamUriHandler")]
		public virtual unsafe global::Android.Net.Uri StreamUri {
			get {
				const string __id = "getStreamUri.()Landroid/net/Uri;";
			try {

				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// Wraps the Java Uri from the local reference and releases that reference. A null
				// Java result becomes null.
				return global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
			}
		}

		static Delegate cb_allAttributesPrivate;
#pragma warning disable 0169
		/// <summary>
		/// Connector for AllAttributesPrivate. It is a method rather than a property because its
		/// Java name starts with neither "get" nor "is".
		/// </summary>
		static Delegate GetAllAttributesPrivateHandler ()
		{
			if (cb_allAttributesPrivate == null)
				cb_allAttributesPrivate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_AllAttributesPrivate);
			return cb_allAttributesPrivate;
		}

		static bool n_AllAttributesPrivate (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Calls the managed method, so an override answers Java's allAttributesPrivate calls.
			return __this.AllAttributesPrivate ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='allAttributesPrivate' and count(parameter)=0]"
		[Register ("allAttributesPrivate", "()Z", "GetAllAttributesPrivateHandler")]
		public virtual unsafe bool AllAttributesPrivate ()
		{
			const string __id = "allAttributesPrivate.()Z";
			try {

				// Boolean call with no arguments. It has the same JNI shape as the "is" getters;
				// only the C# member is a method.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}

		static Delegate cb_inlineUsersInEvents;
#pragma warning disable 0169
		static Delegate GetInlineUsersInEventsHandler ()
		{
			// Connector for InlineUsersInEvents, created on first request and reused.
			if (cb_inlineUsersInEvents == null)
				cb_inlineUsersInEvents = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_InlineUsersInEvents);
			return cb_inlineUsersInEvents;
		}

		static bool n_InlineUsersInEvents (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Launchdarkly.Android.LDConfig __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Lets a managed override of InlineUsersInEvents supply Java's result.
			return __this.InlineUsersInEvents ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig']/method[@name='inlineUsersInEvents' and count(parameter)=0]"
		[Register ("inlineUsersInEvents", "()Z", "GetInlineUsersInEventsHandler")]
		public virtual unsafe bool InlineUsersInEvents ()
		{
			const string __id = "inlineUsersInEvents.()Z";
			try {

				// Reads the Java flag that the builder's SetInlineUsersInEvents sets, as a bool.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}


		// Metadata.xml XPath class reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']"
		[global::Android.Runtime.Register ("com/launchdarkly/android/LDConfig$Builder", DoNotGenerateAcw=true)]
		public class Builder : global::Java.Lang.Object {
			/// <summary>
			/// JNI handle of the nested Java class. The $ in "LDConfig$Builder" is how JNI names a
			/// nested class.
			/// </summary>
			internal new static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Builder's own table of Java method IDs, resolved against the nested class. Its keys
			/// would not resolve against LDConfig's table, and LDConfig's keys would not resolve
			/// here.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/android/LDConfig$Builder", typeof (Builder));
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Threshold members for Builder, reporting the nested Java class and the managed
			/// Builder type to the runtime's dispatch decisions.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wrapping constructor used when the runtime surfaces a Java Builder, such as the
			/// Builder each setter returns when no managed peer exists yet for that Java object.
			/// </summary>
			protected Builder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/constructor[@name='LDConfig.Builder' and count(parameter)=0]"
			[Register (".ctor", "()V", "")]
			public unsafe Builder () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Passing IntPtr.Zero to the base constructor leaves Handle zero for a normal
				// managed construction. A non-zero Handle means this peer is being attached to a
				// Java object that already exists, so creating a second Java object is skipped.
				if (Handle != IntPtr.Zero)
					return;

				// "()V" is the JNI descriptor of the parameterless constructor, which takes
				// nothing and returns void.
				const string __id = "()V";

				try {
					// GetType() is passed so that a managed subclass gets an instance of its own
					// Java class rather than a plain Builder. The result holds a local reference
					// to the new object.
					var __o = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
					// SetHandle takes over the local reference and links this wrapper to the Java
					// object before the Java constructor runs. Callbacks into overridden members
					// made during construction can then find this managed peer.
					SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
					// Runs the Java constructor identified by "()V" on the object created above.
					// Swapping this with SetHandle would run the constructor before the managed
					// peer is linked.
					_members.InstanceMethods.FinishCreateInstance (__id, this, null);
				} finally {
				}

			}

			/// <summary>
			/// Separate from LDConfig's field of the same name, because it belongs to the nested
			/// class. Here the callback returns a Builder reference rather than a bool.
			/// </summary>
			static Delegate cb_allAttributesPrivate;
#pragma warning disable 0169
			static Delegate GetAllAttributesPrivateHandler ()
			{
				if (cb_allAttributesPrivate == null)
					cb_allAttributesPrivate = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_AllAttributesPrivate);
				return cb_allAttributesPrivate;
			}

			/// <summary>
			/// Returns a local reference to whatever Builder the managed override returns, which
			/// lets the Java side keep chaining calls.
			/// </summary>
			static IntPtr n_AllAttributesPrivate (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.AllAttributesPrivate ());
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='allAttributesPrivate' and count(parameter)=0]"
			[Register ("allAttributesPrivate", "()Lcom/launchdarkly/android/LDConfig$Builder;", "GetAllAttributesPrivateHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder AllAttributesPrivate ()
			{
				// Descriptor for no parameters and a Builder result. Unlike
				// LDConfig.AllAttributesPrivate, which only reads a flag, this variant returns the
				// builder for chaining.
				const string __id = "allAttributesPrivate.()Lcom/launchdarkly/android/LDConfig$Builder;";
				try {

					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Wraps the returned Java Builder. If it is the same Java object as this one,
					// the lookup can yield this existing peer rather than a new wrapper.
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			/// <summary>
			/// Cached callback for Build, filled by GetBuildHandler on first use.
			/// </summary>
			static Delegate cb_build;
#pragma warning disable 0169
			static Delegate GetBuildHandler ()
			{
				if (cb_build == null)
					cb_build = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Build);
				return cb_build;
			}

			/// <summary>
			/// Lets a managed override of Build supply the LDConfig that Java receives, converted
			/// to a new local reference.
			/// </summary>
			static IntPtr n_Build (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.Build ());
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='build' and count(parameter)=0]"
			[Register ("build", "()Lcom/launchdarkly/android/LDConfig;", "GetBuildHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig Build ()
			{
				// Descriptor for no parameters and an LDConfig result. The call turns the
				// builder's accumulated settings into the configuration object.
				const string __id = "build.()Lcom/launchdarkly/android/LDConfig;";
				try {

					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Wraps the Java result as LDConfig, using LDConfig's protected wrapping
					// constructor when no peer exists yet. A zero handle gives null.
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setBackgroundPollingIntervalMillis_I;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetBackgroundPollingIntervalMillis. The Func type lists the JNIEnv
			/// pointer, the receiver, the int argument and the Builder reference it returns.
			/// </summary>
			static Delegate GetSetBackgroundPollingIntervalMillis_IHandler ()
			{
				if (cb_setBackgroundPollingIntervalMillis_I == null)
					cb_setBackgroundPollingIntervalMillis_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetBackgroundPollingIntervalMillis_I);
				return cb_setBackgroundPollingIntervalMillis_I;
			}

			/// <summary>
			/// The int argument arrives from Java as a C# int with no conversion. The override's
			/// returned Builder is turned into a fresh local reference.
			/// </summary>
			static IntPtr n_SetBackgroundPollingIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int backgroundPollingIntervalMillis)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetBackgroundPollingIntervalMillis (backgroundPollingIntervalMillis));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setBackgroundPollingIntervalMillis' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setBackgroundPollingIntervalMillis", "(I)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetBackgroundPollingIntervalMillis_IHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetBackgroundPollingIntervalMillis (int backgroundPollingIntervalMillis)
			{
				const string __id = "setBackgroundPollingIntervalMillis.(I)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					// stackalloc reserves exactly one JniArgumentValue on the stack for the single
					// parameter, which is why the method is unsafe. The buffer lives only until
					// this method returns.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Copies the int as is. For example, 3600000 reaches Java as the int 3600000.
					__args [0] = new JniArgumentValue (backgroundPollingIntervalMillis);
					// Virtual invoke with the argument pointer. The returned Builder reference is
					// local and is handed to GetObject on the next line.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setBaseUri_Landroid_net_Uri_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetBaseUri, whose delegate takes the Uri as a raw JNI reference.
			/// </summary>
			static Delegate GetSetBaseUri_Landroid_net_Uri_Handler ()
			{
				if (cb_setBaseUri_Landroid_net_Uri_ == null)
					cb_setBaseUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetBaseUri_Landroid_net_Uri_);
				return cb_setBaseUri_Landroid_net_Uri_;
			}

			/// <summary>
			/// Java passes two references, the builder and the Uri. Both are wrapped with
			/// DoNotTransfer because they belong to the caller, and a zero native_baseUri becomes a
			/// null Uri.
			/// </summary>
			static IntPtr n_SetBaseUri_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_baseUri)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Net.Uri baseUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_baseUri, JniHandleOwnership.DoNotTransfer);
				// The override's returned Builder becomes a new local reference, which is the
				// callback's result for Java.
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetBaseUri (baseUri));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setBaseUri' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
			[Register ("setBaseUri", "(Landroid/net/Uri;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetBaseUri_Landroid_net_Uri_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetBaseUri (global::Android.Net.Uri baseUri)
			{
				const string __id = "setBaseUri.(Landroid/net/Uri;)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null Uri is sent as IntPtr.Zero, which Java receives as null. Otherwise
					// the wrapper's existing handle is passed directly, so no reference is created
					// here and none needs deleting.
					__args [0] = new JniArgumentValue ((baseUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) baseUri).Handle);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Keeps the managed Uri reachable until the Java call has returned, so its
					// finalizer cannot release the handle while Java is still reading the
					// argument.
					GC.KeepAlive (baseUri);
				}
			}

			static Delegate cb_setConnectionTimeoutMillis_I;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetConnectionTimeoutMillis, created on first use.
			/// </summary>
			static Delegate GetSetConnectionTimeoutMillis_IHandler ()
			{
				if (cb_setConnectionTimeoutMillis_I == null)
					cb_setConnectionTimeoutMillis_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetConnectionTimeoutMillis_I);
				return cb_setConnectionTimeoutMillis_I;
			}

			/// <summary>
			/// Forwards Java's int straight to the managed override and returns the override's
			/// Builder as a local reference.
			/// </summary>
			static IntPtr n_SetConnectionTimeoutMillis_I (IntPtr jnienv, IntPtr native__this, int connectionTimeoutMillis)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetConnectionTimeoutMillis (connectionTimeoutMillis));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setConnectionTimeoutMillis' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setConnectionTimeoutMillis", "(I)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetConnectionTimeoutMillis_IHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetConnectionTimeoutMillis (int connectionTimeoutMillis)
			{
				const string __id = "setConnectionTimeoutMillis.(I)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The timeout is copied as a Java int. For example, 10000 stands for ten
					// seconds if the unit is milliseconds as the name says.
					__args [0] = new JniArgumentValue (connectionTimeoutMillis);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setDiagnosticOptOut_Z;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetDiagnosticOptOut. Its delegate takes a bool, matching the JNI
			/// boolean parameter.
			/// </summary>
			static Delegate GetSetDiagnosticOptOut_ZHandler ()
			{
				if (cb_setDiagnosticOptOut_Z == null)
					cb_setDiagnosticOptOut_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetDiagnosticOptOut_Z);
				return cb_setDiagnosticOptOut_Z;
			}

			/// <summary>
			/// The Java boolean arrives as a C# bool and is handed unchanged to the managed
			/// override.
			/// </summary>
			static IntPtr n_SetDiagnosticOptOut_Z (IntPtr jnienv, IntPtr native__this, bool diagnosticOptOut)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetDiagnosticOptOut (diagnosticOptOut));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setDiagnosticOptOut' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setDiagnosticOptOut", "(Z)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetDiagnosticOptOut_ZHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetDiagnosticOptOut (bool diagnosticOptOut)
			{
				// "(Z)" in the descriptor marks a single boolean parameter. The result type after
				// the parentheses is the Builder.
				const string __id = "setDiagnosticOptOut.(Z)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Stores the bool as a jboolean argument for the Java call.
					__args [0] = new JniArgumentValue (diagnosticOptOut);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setDiagnosticRecordingIntervalMillis_I;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetDiagnosticRecordingIntervalMillis, resolved by name from its
			/// Register attribute.
			/// </summary>
			static Delegate GetSetDiagnosticRecordingIntervalMillis_IHandler ()
			{
				if (cb_setDiagnosticRecordingIntervalMillis_I == null)
					cb_setDiagnosticRecordingIntervalMillis_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetDiagnosticRecordingIntervalMillis_I);
				return cb_setDiagnosticRecordingIntervalMillis_I;
			}

			/// <summary>
			/// Passes the interval from Java into the managed override and returns the override's
			/// Builder.
			/// </summary>
			static IntPtr n_SetDiagnosticRecordingIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int diagnosticRecordingIntervalMillis)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetDiagnosticRecordingIntervalMillis (diagnosticRecordingIntervalMillis));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setDiagnosticRecordingIntervalMillis' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setDiagnosticRecordingIntervalMillis", "(I)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetDiagnosticRecordingIntervalMillis_IHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetDiagnosticRecordingIntervalMillis (int diagnosticRecordingIntervalMillis)
			{
				const string __id = "setDiagnosticRecordingIntervalMillis.(I)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// An int of milliseconds copied as is, so it has the same 2147483647 upper
					// bound as the other interval setters.
					__args [0] = new JniArgumentValue (diagnosticRecordingIntervalMillis);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setDisableBackgroundUpdating_Z;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetDisableBackgroundUpdating, created once and cached.
			/// </summary>
			static Delegate GetSetDisableBackgroundUpdating_ZHandler ()
			{
				if (cb_setDisableBackgroundUpdating_Z == null)
					cb_setDisableBackgroundUpdating_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetDisableBackgroundUpdating_Z);
				return cb_setDisableBackgroundUpdating_Z;
			}

			/// <summary>
			/// Hands the Java boolean to the managed override of SetDisableBackgroundUpdating.
			/// </summary>
			static IntPtr n_SetDisableBackgroundUpdating_Z (IntPtr jnienv, IntPtr native__this, bool disableBackgroundUpdating)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetDisableBackgroundUpdating (disableBackgroundUpdating));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setDisableBackgroundUpdating' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setDisableBackgroundUpdating", "(Z)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetDisableBackgroundUpdating_ZHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetDisableBackgroundUpdating (bool disableBackgroundUpdating)
			{
				const string __id = "setDisableBackgroundUpdating.(Z)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A single boolean argument. The Java method then returns the Builder used by
					// the next line.
					__args [0] = new JniArgumentValue (disableBackgroundUpdating);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setEvaluationReasons_Z;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetEvaluationReasons.
			/// </summary>
			static Delegate GetSetEvaluationReasons_ZHandler ()
			{
				if (cb_setEvaluationReasons_Z == null)
					cb_setEvaluationReasons_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetEvaluationReasons_Z);
				return cb_setEvaluationReasons_Z;
			}

			/// <summary>
			/// Forwards the flag from Java to the managed override and returns its Builder as a
			/// local reference.
			/// </summary>
			static IntPtr n_SetEvaluationReasons_Z (IntPtr jnienv, IntPtr native__this, bool evaluationReasons)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetEvaluationReasons (evaluationReasons));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setEvaluationReasons' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setEvaluationReasons", "(Z)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetEvaluationReasons_ZHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetEvaluationReasons (bool evaluationReasons)
			{
				const string __id = "setEvaluationReasons.(Z)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The bool set here is what LDConfig.IsEvaluationReasons reads back after
					// Build.
					__args [0] = new JniArgumentValue (evaluationReasons);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setEventsCapacity_I;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetEventsCapacity, built lazily from n_SetEventsCapacity_I.
			/// </summary>
			static Delegate GetSetEventsCapacity_IHandler ()
			{
				if (cb_setEventsCapacity_I == null)
					cb_setEventsCapacity_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetEventsCapacity_I);
				return cb_setEventsCapacity_I;
			}

			/// <summary>
			/// The int capacity comes from Java unconverted and goes to the managed override.
			/// </summary>
			static IntPtr n_SetEventsCapacity_I (IntPtr jnienv, IntPtr native__this, int eventsCapacity)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetEventsCapacity (eventsCapacity));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setEventsCapacity' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setEventsCapacity", "(I)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetEventsCapacity_IHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetEventsCapacity (int eventsCapacity)
			{
				const string __id = "setEventsCapacity.(I)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Copies the capacity as a Java int. For example, 100 is sent as 100, which
					// LDConfig.EventsCapacity later returns.
					__args [0] = new JniArgumentValue (eventsCapacity);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setEventsFlushIntervalMillis_I;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetEventsFlushIntervalMillis, created on first request.
			/// </summary>
			static Delegate GetSetEventsFlushIntervalMillis_IHandler ()
			{
				if (cb_setEventsFlushIntervalMillis_I == null)
					cb_setEventsFlushIntervalMillis_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetEventsFlushIntervalMillis_I);
				return cb_setEventsFlushIntervalMillis_I;
			}

			/// <summary>
			/// Forwards Java's interval to the managed override and converts the returned Builder
			/// into a local reference.
			/// </summary>
			static IntPtr n_SetEventsFlushIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int eventsFlushIntervalMillis)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetEventsFlushIntervalMillis (eventsFlushIntervalMillis));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setEventsFlushIntervalMillis' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setEventsFlushIntervalMillis", "(I)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetEventsFlushIntervalMillis_IHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetEventsFlushIntervalMillis (int eventsFlushIntervalMillis)
			{
				const string __id = "setEventsFlushIntervalMillis.(I)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Interval in milliseconds as an int, read back through
					// LDConfig.EventsFlushIntervalMillis after Build.
					__args [0] = new JniArgumentValue (eventsFlushIntervalMillis);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setEventsUri_Landroid_net_Uri_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetEventsUri. Its delegate takes the Uri as a raw JNI reference.
			/// </summary>
			static Delegate GetSetEventsUri_Landroid_net_Uri_Handler ()
			{
				if (cb_setEventsUri_Landroid_net_Uri_ == null)
					cb_setEventsUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetEventsUri_Landroid_net_Uri_);
				return cb_setEventsUri_Landroid_net_Uri_;
			}

			/// <summary>
			/// Wraps both incoming references without taking ownership. A zero argument handle
			/// turns into a null eventsUri before the override runs.
			/// </summary>
			static IntPtr n_SetEventsUri_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_eventsUri)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Net.Uri eventsUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_eventsUri, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetEventsUri (eventsUri));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setEventsUri' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
			[Register ("setEventsUri", "(Landroid/net/Uri;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetEventsUri_Landroid_net_Uri_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetEventsUri (global::Android.Net.Uri eventsUri)
			{
				const string __id = "setEventsUri.(Landroid/net/Uri;)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Null is sent as IntPtr.Zero. A non-null Uri passes its existing handle, so
					// no reference is created and none has to be deleted afterward.
					__args [0] = new JniArgumentValue ((eventsUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventsUri).Handle);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Holds the Uri wrapper alive across the Java call so that its handle stays
					// valid for the call's duration.
					GC.KeepAlive (eventsUri);
				}
			}

			static Delegate cb_setInlineUsersInEvents_Z;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetInlineUsersInEvents, cached after the first call.
			/// </summary>
			static Delegate GetSetInlineUsersInEvents_ZHandler ()
			{
				if (cb_setInlineUsersInEvents_Z == null)
					cb_setInlineUsersInEvents_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetInlineUsersInEvents_Z);
				return cb_setInlineUsersInEvents_Z;
			}

			/// <summary>
			/// Passes the flag from Java to the managed override and returns that override's
			/// Builder.
			/// </summary>
			static IntPtr n_SetInlineUsersInEvents_Z (IntPtr jnienv, IntPtr native__this, bool inlineUsersInEvents)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetInlineUsersInEvents (inlineUsersInEvents));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setInlineUsersInEvents' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setInlineUsersInEvents", "(Z)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetInlineUsersInEvents_ZHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetInlineUsersInEvents (bool inlineUsersInEvents)
			{
				const string __id = "setInlineUsersInEvents.(Z)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The bool sent here is what LDConfig.InlineUsersInEvents returns after Build.
					__args [0] = new JniArgumentValue (inlineUsersInEvents);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setMaxCachedUsers_I;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetMaxCachedUsers.
			/// </summary>
			static Delegate GetSetMaxCachedUsers_IHandler ()
			{
				if (cb_setMaxCachedUsers_I == null)
					cb_setMaxCachedUsers_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetMaxCachedUsers_I);
				return cb_setMaxCachedUsers_I;
			}

			/// <summary>
			/// Forwards the int count to the managed override unchanged.
			/// </summary>
			static IntPtr n_SetMaxCachedUsers_I (IntPtr jnienv, IntPtr native__this, int maxCachedUsers)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetMaxCachedUsers (maxCachedUsers));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setMaxCachedUsers' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setMaxCachedUsers", "(I)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetMaxCachedUsers_IHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetMaxCachedUsers (int maxCachedUsers)
			{
				const string __id = "setMaxCachedUsers.(I)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Copies the count as a Java int. For example, 5 is sent as 5, and any range
					// check happens on the Java side, not here.
					__args [0] = new JniArgumentValue (maxCachedUsers);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setMobileKey_Ljava_lang_String_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetMobileKey. Its delegate receives the string as a Java reference.
			/// </summary>
			static Delegate GetSetMobileKey_Ljava_lang_String_Handler ()
			{
				if (cb_setMobileKey_Ljava_lang_String_ == null)
					cb_setMobileKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetMobileKey_Ljava_lang_String_);
				return cb_setMobileKey_Ljava_lang_String_;
			}

			/// <summary>
			/// The Java string arrives as a reference owned by the caller.
			/// </summary>
			static IntPtr n_SetMobileKey_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_mobileKey)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// GetString copies the Java string into a .NET string. DoNotTransfer leaves the
				// caller's reference alone.
				string mobileKey = JNIEnv.GetString (native_mobileKey, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetMobileKey (mobileKey));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setMobileKey' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setMobileKey", "(Ljava/lang/String;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetMobileKey_Ljava_lang_String_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetMobileKey (string mobileKey)
			{
				const string __id = "setMobileKey.(Ljava/lang/String;)Lcom/launchdarkly/android/LDConfig$Builder;";
				// The Java string is created before the try, so the finally block only deletes a
				// reference that was actually made. It is a local reference owned by this method.
				IntPtr native_mobileKey = JNIEnv.NewString (mobileKey);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Passes the Java string reference, not the .NET string, as the single
					// argument.
					__args [0] = new JniArgumentValue (native_mobileKey);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Deleting the local reference frees only the JNI slot it used. If the Java
					// builder kept the string, the Java object stays alive through Java's own
					// references.
					JNIEnv.DeleteLocalRef (native_mobileKey);
				}
			}

			static Delegate cb_setOffline_Z;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetOffline, created on first use.
			/// </summary>
			static Delegate GetSetOffline_ZHandler ()
			{
				if (cb_setOffline_Z == null)
					cb_setOffline_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetOffline_Z);
				return cb_setOffline_Z;
			}

			/// <summary>
			/// Forwards the offline flag from Java to the managed override.
			/// </summary>
			static IntPtr n_SetOffline_Z (IntPtr jnienv, IntPtr native__this, bool offline)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetOffline (offline));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setOffline' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setOffline", "(Z)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetOffline_ZHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetOffline (bool offline)
			{
				const string __id = "setOffline.(Z)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The bool sent here is what LDConfig.IsOffline returns after Build.
					__args [0] = new JniArgumentValue (offline);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setPollingIntervalMillis_I;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetPollingIntervalMillis.
			/// </summary>
			static Delegate GetSetPollingIntervalMillis_IHandler ()
			{
				if (cb_setPollingIntervalMillis_I == null)
					cb_setPollingIntervalMillis_I = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int, IntPtr>) n_SetPollingIntervalMillis_I);
				return cb_setPollingIntervalMillis_I;
			}

			/// <summary>
			/// Passes the interval from Java to the managed override and returns its Builder as a
			/// local reference.
			/// </summary>
			static IntPtr n_SetPollingIntervalMillis_I (IntPtr jnienv, IntPtr native__this, int pollingIntervalMillis)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetPollingIntervalMillis (pollingIntervalMillis));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setPollingIntervalMillis' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("setPollingIntervalMillis", "(I)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetPollingIntervalMillis_IHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetPollingIntervalMillis (int pollingIntervalMillis)
			{
				const string __id = "setPollingIntervalMillis.(I)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Milliseconds as a Java int. For example, 300000 is five minutes and reads
					// back through LDConfig.PollingIntervalMillis.
					__args [0] = new JniArgumentValue (pollingIntervalMillis);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setPrivateAttributeNames_Ljava_util_Set_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetPrivateAttributeNames. Its delegate takes the Set as a raw JNI
			/// reference.
			/// </summary>
			static Delegate GetSetPrivateAttributeNames_Ljava_util_Set_Handler ()
			{
				if (cb_setPrivateAttributeNames_Ljava_util_Set_ == null)
					cb_setPrivateAttributeNames_Ljava_util_Set_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetPrivateAttributeNames_Ljava_util_Set_);
				return cb_setPrivateAttributeNames_Ljava_util_Set_;
			}

			/// <summary>
			/// Receives a java.util.Set reference owned by the Java caller.
			/// </summary>
			static IntPtr n_SetPrivateAttributeNames_Ljava_util_Set_ (IntPtr jnienv, IntPtr native__this, IntPtr native_privateAttributeNames)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// FromJniHandle with DoNotTransfer presents the incoming Java Set as
				// ICollection<string> without taking its reference.
				global::System.Collections.Generic.ICollection<string> privateAttributeNames = global::Android.Runtime.JavaSet<string>.FromJniHandle (native_privateAttributeNames, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetPrivateAttributeNames (privateAttributeNames));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setPrivateAttributeNames' and count(parameter)=1 and parameter[1][@type='java.util.Set&lt;java.lang.String&gt;']]"
			[Register ("setPrivateAttributeNames", "(Ljava/util/Set;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetPrivateAttributeNames_Ljava_util_Set_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetPrivateAttributeNames (global::System.Collections.Generic.ICollection<string> privateAttributeNames)
			{
				const string __id = "setPrivateAttributeNames.(Ljava/util/Set;)Lcom/launchdarkly/android/LDConfig$Builder;";
				// ToLocalJniHandle turns the managed collection into a Java Set local reference
				// before the try, so the finally block can always release it.
				IntPtr native_privateAttributeNames = global::Android.Runtime.JavaSet<string>.ToLocalJniHandle (privateAttributeNames);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The Java Set reference is the single argument. Java's descriptor carries
					// only java/util/Set, and the string element type is implied.
					__args [0] = new JniArgumentValue (native_privateAttributeNames);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Releases the local reference made for the call. Java code that kept the Set
					// holds its own reference.
					JNIEnv.DeleteLocalRef (native_privateAttributeNames);
					// Keeps the managed collection reachable until the call has finished.
					GC.KeepAlive (privateAttributeNames);
				}
			}

			static Delegate cb_setSecondaryMobileKeys_Ljava_util_Map_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetSecondaryMobileKeys, whose delegate receives a java.util.Map
			/// reference.
			/// </summary>
			static Delegate GetSetSecondaryMobileKeys_Ljava_util_Map_Handler ()
			{
				if (cb_setSecondaryMobileKeys_Ljava_util_Map_ == null)
					cb_setSecondaryMobileKeys_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetSecondaryMobileKeys_Ljava_util_Map_);
				return cb_setSecondaryMobileKeys_Ljava_util_Map_;
			}

			/// <summary>
			/// Receives the Java Map reference from the caller, which keeps ownership of it.
			/// </summary>
			static IntPtr n_SetSecondaryMobileKeys_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_secondaryMobileKeys)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Presents the Java Map as IDictionary<string, string> for the managed override
				// without taking the caller's reference.
				global::System.Collections.Generic.IDictionary<string, string> secondaryMobileKeys = global::Android.Runtime.JavaDictionary<string, string>.FromJniHandle (native_secondaryMobileKeys, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetSecondaryMobileKeys (secondaryMobileKeys));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setSecondaryMobileKeys' and count(parameter)=1 and parameter[1][@type='java.util.Map&lt;java.lang.String, java.lang.String&gt;']]"
			[Register ("setSecondaryMobileKeys", "(Ljava/util/Map;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetSecondaryMobileKeys_Ljava_util_Map_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetSecondaryMobileKeys (global::System.Collections.Generic.IDictionary<string, string> secondaryMobileKeys)
			{
				const string __id = "setSecondaryMobileKeys.(Ljava/util/Map;)Lcom/launchdarkly/android/LDConfig$Builder;";
				// Converts the managed dictionary into a Java Map local reference before the try,
				// so the cleanup below always has a valid reference to delete.
				IntPtr native_secondaryMobileKeys = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (secondaryMobileKeys);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_secondaryMobileKeys);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Frees the local Map reference made above, whether the call returned or
					// threw.
					JNIEnv.DeleteLocalRef (native_secondaryMobileKeys);
					// Keeps the managed dictionary alive until after the Java call.
					GC.KeepAlive (secondaryMobileKeys);
				}
			}

			static Delegate cb_setStream_Z;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetStream, created once and cached.
			/// </summary>
			static Delegate GetSetStream_ZHandler ()
			{
				if (cb_setStream_Z == null)
					cb_setStream_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetStream_Z);
				return cb_setStream_Z;
			}

			/// <summary>
			/// Java names this parameter enabled. It arrives as a C# bool and goes unchanged to the
			/// managed override.
			/// </summary>
			static IntPtr n_SetStream_Z (IntPtr jnienv, IntPtr native__this, bool enabled)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetStream (enabled));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setStream' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setStream", "(Z)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetStream_ZHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetStream (bool enabled)
			{
				const string __id = "setStream.(Z)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The flag sent here is what LDConfig.IsStream returns after Build.
					__args [0] = new JniArgumentValue (enabled);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setStreamUri_Landroid_net_Uri_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetStreamUri, taking the Uri as a raw JNI reference.
			/// </summary>
			static Delegate GetSetStreamUri_Landroid_net_Uri_Handler ()
			{
				if (cb_setStreamUri_Landroid_net_Uri_ == null)
					cb_setStreamUri_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetStreamUri_Landroid_net_Uri_);
				return cb_setStreamUri_Landroid_net_Uri_;
			}

			/// <summary>
			/// Wraps the builder and the Uri without taking their references. A zero Uri handle
			/// becomes null.
			/// </summary>
			static IntPtr n_SetStreamUri_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_streamUri)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Android.Net.Uri streamUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_streamUri, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetStreamUri (streamUri));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setStreamUri' and count(parameter)=1 and parameter[1][@type='android.net.Uri']]"
			[Register ("setStreamUri", "(Landroid/net/Uri;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetStreamUri_Landroid_net_Uri_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetStreamUri (global::Android.Net.Uri streamUri)
			{
				const string __id = "setStreamUri.(Landroid/net/Uri;)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// Sends IntPtr.Zero for null and otherwise the Uri wrapper's own handle. No
					// new reference is made, so only GC.KeepAlive is needed in the finally block.
					__args [0] = new JniArgumentValue ((streamUri == null) ? IntPtr.Zero : ((global::Java.Lang.Object) streamUri).Handle);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Prevents the Uri wrapper from being collected and its handle released before
					// Java has finished with the argument.
					GC.KeepAlive (streamUri);
				}
			}

			static Delegate cb_setUseReport_Z;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetUseReport, created on first use.
			/// </summary>
			static Delegate GetSetUseReport_ZHandler ()
			{
				if (cb_setUseReport_Z == null)
					cb_setUseReport_Z = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr>) n_SetUseReport_Z);
				return cb_setUseReport_Z;
			}

			/// <summary>
			/// Forwards Java's boolean to the managed override of SetUseReport.
			/// </summary>
			static IntPtr n_SetUseReport_Z (IntPtr jnienv, IntPtr native__this, bool useReport)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return JNIEnv.ToLocalJniHandle (__this.SetUseReport (useReport));
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setUseReport' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setUseReport", "(Z)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetUseReport_ZHandler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetUseReport (bool useReport)
			{
				const string __id = "setUseReport.(Z)Lcom/launchdarkly/android/LDConfig$Builder;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// The bool sent here is what LDConfig.IsUseReport reads back after Build.
					__args [0] = new JniArgumentValue (useReport);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			static Delegate cb_setWrapperName_Ljava_lang_String_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetWrapperName, whose delegate receives a Java string reference.
			/// </summary>
			static Delegate GetSetWrapperName_Ljava_lang_String_Handler ()
			{
				if (cb_setWrapperName_Ljava_lang_String_ == null)
					cb_setWrapperName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetWrapperName_Ljava_lang_String_);
				return cb_setWrapperName_Ljava_lang_String_;
			}

			static IntPtr n_SetWrapperName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wrapperName)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Copies the incoming Java string into .NET without taking the caller's reference.
				string wrapperName = JNIEnv.GetString (native_wrapperName, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetWrapperName (wrapperName));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setWrapperName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setWrapperName", "(Ljava/lang/String;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetWrapperName_Ljava_lang_String_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetWrapperName (string wrapperName)
			{
				const string __id = "setWrapperName.(Ljava/lang/String;)Lcom/launchdarkly/android/LDConfig$Builder;";
				// Creates a local Java string outside the try block, so the finally block deletes
				// exactly what was created.
				IntPtr native_wrapperName = JNIEnv.NewString (wrapperName);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_wrapperName);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Releases the local string reference after the call, whether the call
					// succeeded or threw.
					JNIEnv.DeleteLocalRef (native_wrapperName);
				}
			}

			static Delegate cb_setWrapperVersion_Ljava_lang_String_;
#pragma warning disable 0169
			/// <summary>
			/// Connector for SetWrapperVersion, cached in cb_setWrapperVersion_Ljava_lang_String_.
			/// </summary>
			static Delegate GetSetWrapperVersion_Ljava_lang_String_Handler ()
			{
				if (cb_setWrapperVersion_Ljava_lang_String_ == null)
					cb_setWrapperVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SetWrapperVersion_Ljava_lang_String_);
				return cb_setWrapperVersion_Ljava_lang_String_;
			}

			static IntPtr n_SetWrapperVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_wrapperVersion)
			{
				global::Com.Launchdarkly.Android.LDConfig.Builder __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Turns the Java string into a .NET string for the managed override. The caller
				// keeps its reference.
				string wrapperVersion = JNIEnv.GetString (native_wrapperVersion, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.SetWrapperVersion (wrapperVersion));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='LDConfig.Builder']/method[@name='setWrapperVersion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setWrapperVersion", "(Ljava/lang/String;)Lcom/launchdarkly/android/LDConfig$Builder;", "GetSetWrapperVersion_Ljava_lang_String_Handler")]
			public virtual unsafe global::Com.Launchdarkly.Android.LDConfig.Builder SetWrapperVersion (string wrapperVersion)
			{
				const string __id = "setWrapperVersion.(Ljava/lang/String;)Lcom/launchdarkly/android/LDConfig$Builder;";
				// A new local Java string for the argument, released in the finally block below.
				IntPtr native_wrapperVersion = JNIEnv.NewString (wrapperVersion);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_wrapperVersion);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDConfig.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Deletes the local reference. The returned Builder is already wrapped, so
					// this does not affect the value being returned.
					JNIEnv.DeleteLocalRef (native_wrapperVersion);
				}
			}
		}
	}
}
