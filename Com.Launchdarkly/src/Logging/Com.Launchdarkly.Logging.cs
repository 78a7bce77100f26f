/*
 * Wraps Java objects that implement three Java logging interfaces so .NET code can call them
 * through managed interfaces: a log channel, an interface whose invoker forwards no methods, and
 * an adapter that creates channels. Each invoker checks the handle in its constructor and keeps a
 * global reference to the object's runtime class. It looks up each JNI method ID against that
 * class on first use and caches it per instance. Outgoing calls turn strings and arrays into JNI
 * local references, pass them in a stack-allocated argument block and release them afterwards. The
 * static n_ methods go the other way: they wrap incoming handles without taking ownership and
 * forward to a managed implementation, reached through delegates that the Get...Handler methods
 * create lazily.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Launchdarkly.Logging {
	/// <summary>
	/// DoNotGenerateAcw tells the Android runtime to create no Java callable wrapper for this type,
	/// because it only wraps Java objects that already exist.
	/// </summary>
	[global::Android.Runtime.Register ("com/launchdarkly/logging/LDLogAdapter$Channel", DoNotGenerateAcw=true)]
	internal class ILDLogAdapterChannelInvoker : global::Java.Lang.Object, global::Com.Launchdarkly.Logging.ILDLogAdapterChannel {
		/// <summary>
		/// Global reference to the wrapped object's own runtime class, not the interface. It is
		/// created in the constructor and released in Dispose, and every method ID below is looked
		/// up against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Static peer metadata for the Java interface, shared by all instances; java_class_ref and
		/// JniPeerMembers both read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/logging/LDLogAdapter$Channel", typeof (ILDLogAdapterChannelInvoker));

		static IntPtr java_class_ref {
			// Handle of the interface class itself, which Validate uses for its instance check.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Gives the runtime the concrete class held in class_ref rather than the interface
			// class.
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static new global::Com.Launchdarkly.Logging.ILDLogAdapterChannel? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			// Returns the managed peer for the handle; transfer decides whether the resulting
			// wrapper takes over the JNI reference.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterChannel> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Runs inside the base-constructor argument, before the handle is stored, so a Java
			// object that does not implement Channel fails with InvalidCastException instead of
			// producing a wrapper whose calls would fail later.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.launchdarkly.logging.LDLogAdapter.Channel"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Checking for zero and then resetting to zero makes repeated Dispose calls free the
			// global reference only once.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILDLogAdapterChannelInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current native
			// frame. Promoting it to a global reference keeps the class usable for later method
			// lookups, and deleting the local one at once keeps the local-reference table from
			// filling.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// The delegate is cached in a static field, so the marshalling wrapper around n_IsEnabled
		/// is built once and reused. It is the entry point through which Java calls a managed
		/// Channel implementation.
		/// </summary>
		static Delegate? cb_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_;
		/// <summary>
		/// Per-instance cache of the JNI method ID; zero means it has not been looked up yet.
		/// </summary>
		IntPtr id_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_;
		static Delegate GetIsEnabled_Lcom_launchdarkly_logging_LDLogLevel_Handler ()
		{
			if (cb_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_ == null)
				cb_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_IsEnabled_Lcom_launchdarkly_logging_LDLogLevel_);
			return cb_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_;
		}

		static bool n_IsEnabled_Lcom_launchdarkly_logging_LDLogLevel_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer is used because the Java caller still owns these references, so the
			// wrappers must not delete them.
			global::Com.Launchdarkly.Logging.ILDLogAdapterChannel __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterChannel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Logging.LDLogLevel? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.LDLogLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.IsEnabled (p0!);
			return __ret;
		}

		public unsafe bool IsEnabled (global::Com.Launchdarkly.Logging.LDLogLevel? p0)
		{
			// The ID is looked up on the first call only. The signature takes one LDLogLevel and
			// returns Z, a Java boolean, which matches the single argument slot below.
			if (id_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_ == IntPtr.Zero)
				id_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_ = JNIEnv.GetMethodID (class_ref, "isEnabled", "(Lcom/launchdarkly/logging/LDLogLevel;)Z");
			// One JValue slot per Java parameter, here 1, on the stack so each call allocates
			// nothing on the heap.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			bool __ret = JNIEnv.CallBooleanMethod (Handle, id_isEnabled_Lcom_launchdarkly_logging_LDLogLevel_, __args);
			return __ret;
		}

		static Delegate? cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_;
		IntPtr id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_;
		static Delegate GetLog_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_Handler ()
		{
			if (cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_ == null)
				cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_);
			return cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_;
		}

		static void n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Launchdarkly.Logging.ILDLogAdapterChannel __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterChannel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Logging.LDLogLevel? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.LDLogLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Both arguments arrive as JNI object handles and are only wrapped, not converted.
			global::Java.Lang.Object? p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.Log (p0, p1);
		}

		public unsafe void Log (global::Com.Launchdarkly.Logging.LDLogLevel? p0, global::Java.Lang.Object? p1)
		{
			if (id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_ == IntPtr.Zero)
				id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "log", "(Lcom/launchdarkly/logging/LDLogLevel;Ljava/lang/Object;)V");
			// Two slots, level and message object. Both already have handles owned by their
			// managed wrappers, so nothing is freed after the call.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod (Handle, id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_Object_, __args);
		}

		static Delegate? cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_;
		IntPtr id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_;
		static Delegate GetLog_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Handler ()
		{
			if (cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_ == null)
				cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_);
			return cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_;
		}

		static void n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Launchdarkly.Logging.ILDLogAdapterChannel __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterChannel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Logging.LDLogLevel? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.LDLogLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			// Copies the Java string into a managed string. The Java reference stays with the
			// caller.
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object? p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.Log (p0, p1!, p2!);
		}

		public unsafe void Log (global::Com.Launchdarkly.Logging.LDLogLevel? p0, string? p1, global::Java.Lang.Object? p2)
		{
			if (id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_ == IntPtr.Zero)
				id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "log", "(Lcom/launchdarkly/logging/LDLogLevel;Ljava/lang/String;Ljava/lang/Object;)V");
			// Creates a new Java local reference for the message. The local-reference delete after
			// the call releases it; otherwise each call would leave one more reference alive until
			// the native frame returns.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod (Handle, id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate? cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_;
		IntPtr id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_;
		static Delegate GetLog_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_Handler ()
		{
			if (cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_ == null)
				cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLL_V) n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_);
			return cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_;
		}

		static void n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
		{
			global::Com.Launchdarkly.Logging.ILDLogAdapterChannel __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterChannel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Logging.LDLogLevel? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.LDLogLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object? p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p2, JniHandleOwnership.DoNotTransfer);
			global::Java.Lang.Object? p3 = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_p3, JniHandleOwnership.DoNotTransfer);
			__this.Log (p0, p1!, p2!, p3!);
		}

		public unsafe void Log (global::Com.Launchdarkly.Logging.LDLogLevel? p0, string? p1, global::Java.Lang.Object? p2, global::Java.Lang.Object? p3)
		{
			if (id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_ == IntPtr.Zero)
				id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "log", "(Lcom/launchdarkly/logging/LDLogLevel;Ljava/lang/String;Ljava/lang/Object;Ljava/lang/Object;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Four slots: level, message string and two argument objects. Only the string slot
			// holds a reference created here, so it is the only one freed afterwards.
			JValue* __args = stackalloc JValue [4];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (p2);
			__args [3] = new JValue (p3);
			JNIEnv.CallVoidMethod (Handle, id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_Ljava_lang_Object_Ljava_lang_Object_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
		}

		static Delegate? cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_;
		IntPtr id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_;
		static Delegate GetLog_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_Handler ()
		{
			if (cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_ == null)
				cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_V) n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_);
			return cb_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_;
		}

		static void n_Log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::Com.Launchdarkly.Logging.ILDLogAdapterChannel __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterChannel> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Launchdarkly.Logging.LDLogLevel? p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.LDLogLevel> (native_p0, JniHandleOwnership.DoNotTransfer);
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			// Copies the Java Object[] into a new managed array of Java.Lang.Object.
			global::Java.Lang.Object?[]? p2 = (global::Java.Lang.Object?[]?) JNIEnv.GetArray (native_p2, JniHandleOwnership.DoNotTransfer, typeof (global::Java.Lang.Object));
			__this.Log (p0, p1!, p2!);
			// Writes any elements the managed implementation changed back into the Java array, so
			// the Java caller sees the same contents. This is skipped when Java passed null.
			if (p2 != null)
				JNIEnv.CopyArray (p2, native_p2);
		}

		public unsafe void Log (global::Com.Launchdarkly.Logging.LDLogLevel? p0, string? p1, params global::Java.Lang.Object?[]? p2)
		{
			if (id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_ == IntPtr.Zero)
				id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "log", "(Lcom/launchdarkly/logging/LDLogLevel;Ljava/lang/String;[Ljava/lang/Object;)V");
			IntPtr native_p1 = JNIEnv.NewString (p1);
			// Copies the managed params array into a new Java Object[] local reference.
			IntPtr native_p2 = JNIEnv.NewArray (p2);
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (native_p1);
			__args [2] = new JValue (native_p2);
			JNIEnv.CallVoidMethod (Handle, id_log_Lcom_launchdarkly_logging_LDLogLevel_Ljava_lang_String_arrayLjava_lang_Object_, __args);
			JNIEnv.DeleteLocalRef (native_p1);
			// After the call, element changes made on the Java side are copied back into the
			// managed array, and then the Java array is freed. Both steps run only when an array
			// was supplied.
			if (p2 != null) {
				JNIEnv.CopyArray (native_p2, p2);
				JNIEnv.DeleteLocalRef (native_p2);
			}
		}

	}

	/// <summary>
	/// Uses the same construction, validation and disposal pattern as the Channel invoker but
	/// forwards no methods. A Java object of this interface can therefore still be held through the
	/// managed interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/launchdarkly/logging/LDLogAdapter$IsConfiguredExternally", DoNotGenerateAcw=true)]
	internal class ILDLogAdapterIsConfiguredExternallyInvoker : global::Java.Lang.Object, global::Com.Launchdarkly.Logging.ILDLogAdapterIsConfiguredExternally {
		/// <summary>
		/// Runtime class of the wrapped object, kept as a global reference until Dispose.
		/// </summary>
		IntPtr class_ref;

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/logging/LDLogAdapter$IsConfiguredExternally", typeof (ILDLogAdapterIsConfiguredExternallyInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static new global::Com.Launchdarkly.Logging.ILDLogAdapterIsConfiguredExternally? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterIsConfiguredExternally> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Rejects handles whose object does not implement IsConfiguredExternally before the
			// base constructor stores them.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.launchdarkly.logging.LDLogAdapter.IsConfiguredExternally"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILDLogAdapterIsConfiguredExternallyInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}
	}

	/// <summary>
	/// Wraps a Java adapter object; its one forwarded method, newChannel, returns a Channel for a
	/// given name string.
	/// </summary>
	[global::Android.Runtime.Register ("com/launchdarkly/logging/LDLogAdapter", DoNotGenerateAcw=true)]
	internal class ILDLogAdapterInvoker : global::Java.Lang.Object, global::Com.Launchdarkly.Logging.ILDLogAdapter {
		IntPtr class_ref;

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/logging/LDLogAdapter", typeof (ILDLogAdapterInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static new global::Com.Launchdarkly.Logging.ILDLogAdapter? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapter> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.launchdarkly.logging.LDLogAdapter"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILDLogAdapterInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_newChannel_Ljava_lang_String_;
		IntPtr id_newChannel_Ljava_lang_String_;
		static Delegate GetNewChannel_Ljava_lang_String_Handler ()
		{
			if (cb_newChannel_Ljava_lang_String_ == null)
				cb_newChannel_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_NewChannel_Ljava_lang_String_);
			return cb_newChannel_Ljava_lang_String_;
		}

		/// <summary>
		/// Java calls this when a managed adapter implementation is used from Java: the name is
		/// copied in and the managed result goes back as a new local reference.
		/// </summary>
		static IntPtr n_NewChannel_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Launchdarkly.Logging.ILDLogAdapter __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle creates a fresh local reference for the returned channel, which
			// Java receives as the method's return value.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.NewChannel (p0!));
			return __ret;
		}

		public unsafe global::Com.Launchdarkly.Logging.ILDLogAdapterChannel? NewChannel (string? p0)
		{
			// The signature takes a String and returns LDLogAdapter$Channel, where '$' marks a
			// nested type in a JNI class name.
			if (id_newChannel_Ljava_lang_String_ == IntPtr.Zero)
				id_newChannel_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "newChannel", "(Ljava/lang/String;)Lcom/launchdarkly/logging/LDLogAdapter$Channel;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// TransferLocalRef hands the returned local reference to the managed wrapper, so it is
			// not deleted here.
			global::Com.Launchdarkly.Logging.ILDLogAdapterChannel __ret = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Logging.ILDLogAdapterChannel> (JNIEnv.CallObjectMethod (Handle, id_newChannel_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			// The name string is freed only after the call returns, because Java reads it during
			// the call.
			JNIEnv.DeleteLocalRef (native_p0);
			return __ret;
		}

	}
}
