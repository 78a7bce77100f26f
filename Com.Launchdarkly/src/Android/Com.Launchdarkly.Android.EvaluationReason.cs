/*
 * Wraps a Java evaluation-reason class hierarchy for managed code through JNI. The abstract base
 * exposes static factories returning typed reason subclasses, plus a virtual kind getter. The
 * nested subclasses Error, PrerequisiteFailed and RuleMatch add detail getters, and Kind and
 * ErrorKind wrap Java enums. Each type keeps its own static `_members` keyed by its JNI class
 * name, and calls either go through it by "name.signature" strings or use method and field IDs
 * cached once in static IntPtr fields. Returned local references are handed to the wrapper with
 * TransferLocalRef, and Java strings created for arguments are deleted in finally blocks.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Launchdarkly.Android {
	/// <summary>
	/// Binds this managed type to the existing Java class of that JNI name; DoNotGenerateAcw=true
	/// means no Android callable wrapper is produced, because the Java side already defines the
	/// class.
	/// </summary>
	[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason", DoNotGenerateAcw=true)]
	public abstract class EvaluationReason : global::Java.Lang.Object {

		/// <summary>
		/// Used when the runtime wraps a Java object that already exists; transfer says whether
		/// this wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected EvaluationReason (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <java-name>
		/// EvaluationReason
		/// </java-name>
		[global::Android.Runtime.Register (".ctor", "(Lcom/launchdarkly/android/EvaluationReason$Kind;)V", "")]
		protected unsafe EvaluationReason (global::Com.Launchdarkly.Android.EvaluationReason.Kind kind)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// JNI signature of the Java constructor: one Kind argument, void return; it keys both
			// StartCreateInstance and FinishCreateInstance.
			const string __id = "(Lcom/launchdarkly/android/EvaluationReason$Kind;)V";
			// A nonzero handle means the Java peer is already attached, so creating another Java
			// instance here would orphan one of them.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;
			// Stack-allocated argument block with one slot for kind; it lives only for this call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null Kind is passed to Java as a null reference rather than dereferenced.
			__args [0] = new JniArgumentValue ((kind == null) ? IntPtr.Zero : ((global::Java.Lang.Object) kind).Handle);
			// Uses the runtime type of this, not EvaluationReason, so a managed subclass gets a
			// Java object of its own mapped class.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			// The wrapper takes ownership of the new local reference and is attached before
			// FinishCreateInstance runs the Java constructor, so callbacks made during
			// construction can find this managed instance.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <java-name>
		/// error
		/// </java-name>
		[global::Android.Runtime.Register ("error", "(Lcom/launchdarkly/android/EvaluationReason$ErrorKind;)Lcom/launchdarkly/android/EvaluationReason$Error;", "")]
		public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.Error InvokeError (global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind errorKind)
		{
			// One argument slot for the ErrorKind reference passed to the static Java factory.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null errorKind becomes a null Java reference; how the Java method treats it is up
			// to the Java side.
			__args [0] = new JniArgumentValue ((errorKind == null) ? IntPtr.Zero : ((global::Java.Lang.Object) errorKind).Handle);
			// The member key "error.(…)…" is method name plus JNI signature, which `_members`
			// resolves against the base Java class; the returned local reference is owned by the
			// Error wrapper.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Error> (_members.StaticMethods.InvokeObjectMethod ("error.(Lcom/launchdarkly/android/EvaluationReason$ErrorKind;)Lcom/launchdarkly/android/EvaluationReason$Error;", __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached jmethodID for the static fallthrough() factory; IntPtr.Zero means not looked up
		/// yet. Concurrent first calls may both look it up, and both store the same ID for the
		/// class.
		/// </summary>
		static IntPtr Fallthrough_Handle;
		/// <java-name>
		/// fallthrough
		/// </java-name>
		[global::Android.Runtime.Register ("fallthrough", "()Lcom/launchdarkly/android/EvaluationReason$Fallthrough;", "")]
		public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.Fallthrough InvokeFallthrough ()
		{
			// Looks the method ID up on the first call only; later calls reuse it.
			if (Fallthrough_Handle == IntPtr.Zero)
				Fallthrough_Handle = JNIEnv.GetStaticMethodID (class_ref, "fallthrough", "()Lcom/launchdarkly/android/EvaluationReason$Fallthrough;");
			// Calls the no-argument static factory on class_ref and wraps the result, taking
			// ownership of the returned local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Fallthrough> (JNIEnv.CallStaticObjectMethod  (class_ref, Fallthrough_Handle), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Caches the native-callable delegate so it is built at most once per process.
		/// </summary>
		static Delegate cb_getKind;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in GetKind's Register attribute; the runtime calls it to obtain
		/// the callback that lets Java invocations of getKind reach a managed override.
		/// </summary>
		static Delegate GetGetKindHandler ()
		{
			// Wraps n_GetKind with JNINativeWrapper so managed exceptions are handled at the JNI
			// boundary instead of unwinding into Java frames.
			if (cb_getKind == null)
				cb_getKind = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetKind);
			return cb_getKind;
		}

		/// <summary>
		/// Entry point from Java: jnienv is the calling thread's JNI environment and native__this
		/// the Java receiver.
		/// </summary>
		static IntPtr n_GetKind (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer, because the receiver reference belongs to the JNI caller and must not
			// be released by this wrapper.
			global::Com.Launchdarkly.Android.EvaluationReason __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Turns the managed result into a fresh local JNI handle that the Java caller receives
			// as its return value.
			return JNIEnv.ToLocalJniHandle (__this.GetKind ());
		}
#pragma warning restore 0169

		/// <java-name>
		/// getKind
		/// </java-name>
		[global::Android.Runtime.Register ("getKind", "()Lcom/launchdarkly/android/EvaluationReason$Kind;", "GetGetKindHandler")]
		public virtual unsafe global::Com.Launchdarkly.Android.EvaluationReason.Kind GetKind ()
		{
			// Invokes Java getKind() on this object through `_members` and wraps the result,
			// taking ownership of the local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getKind.()Lcom/launchdarkly/android/EvaluationReason$Kind;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached method ID for off(), filled on first use like Fallthrough_Handle.
		/// </summary>
		static IntPtr Off_Handle;
		/// <java-name>
		/// off
		/// </java-name>
		[global::Android.Runtime.Register ("off", "()Lcom/launchdarkly/android/EvaluationReason$Off;", "")]
		public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.Off InvokeOff ()
		{
			// First call resolves the ID against class_ref; later calls skip the lookup.
			if (Off_Handle == IntPtr.Zero)
				Off_Handle = JNIEnv.GetStaticMethodID (class_ref, "off", "()Lcom/launchdarkly/android/EvaluationReason$Off;");
			// Static call with no arguments; the returned local reference passes to the Off
			// wrapper.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Off> (JNIEnv.CallStaticObjectMethod  (class_ref, Off_Handle), JniHandleOwnership.TransferLocalRef);
		}

		/// <java-name>
		/// prerequisiteFailed
		/// </java-name>
		[global::Android.Runtime.Register ("prerequisiteFailed", "(Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$PrerequisiteFailed;", "")]
		public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.PrerequisiteFailed InvokePrerequisiteFailed (string prerequisiteKey)
		{
			// Creates a Java string local reference from the managed key, which must stay alive
			// until the Java call returns.
			IntPtr native_prerequisiteKey = JNIEnv.NewString (prerequisiteKey);
			// The try block makes sure the temporary Java string is released whether the call
			// returns or throws.
			try {
				// One slot holding the string reference.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_prerequisiteKey);
				// Resolves and calls the static prerequisiteFailed(String) factory by its name and
				// signature.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("prerequisiteFailed.(Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$PrerequisiteFailed;", __args);
				// Wraps the returned reason; the wrapper owns that local reference, which is
				// separate from native_prerequisiteKey.
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.PrerequisiteFailed> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees the temporary string reference; the returned Java object does not depend
				// on this local handle.
				JNIEnv.DeleteLocalRef (native_prerequisiteKey);
			}
		}

		/// <java-name>
		/// ruleMatch
		/// </java-name>
		[global::Android.Runtime.Register ("ruleMatch", "(ILjava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$RuleMatch;", "")]
		public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.RuleMatch InvokeRuleMatch (int ruleIndex, string ruleId)
		{
			// Only the string argument needs a Java object; ruleIndex crosses as a primitive.
			IntPtr native_ruleId = JNIEnv.NewString (ruleId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (ruleIndex);
				__args [1] = new JniArgumentValue (native_ruleId);
				// The "(ILjava/lang/String;)" part must match the slot order set above.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("ruleMatch.(ILjava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$RuleMatch;", __args);
				return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.RuleMatch> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releases the temporary ruleId string even if the Java call threw.
				JNIEnv.DeleteLocalRef (native_ruleId);
			}
		}

		/// <summary>
		/// Cached method ID for targetMatch(), resolved lazily on first call.
		/// </summary>
		static IntPtr TargetMatch_Handle;
		/// <java-name>
		/// targetMatch
		/// </java-name>
		[global::Android.Runtime.Register ("targetMatch", "()Lcom/launchdarkly/android/EvaluationReason$TargetMatch;", "")]
		public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.TargetMatch InvokeTargetMatch ()
		{
			// Zero means unresolved; the lookup happens once.
			if (TargetMatch_Handle == IntPtr.Zero)
				TargetMatch_Handle = JNIEnv.GetStaticMethodID (class_ref, "targetMatch", "()Lcom/launchdarkly/android/EvaluationReason$TargetMatch;");
			// No-argument static call; the TargetMatch wrapper owns the result's local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.TargetMatch> (JNIEnv.CallStaticObjectMethod  (class_ref, TargetMatch_Handle), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached method ID for unknown(), resolved lazily like the other no-argument factories.
		/// </summary>
		static IntPtr Unknown_Handle;
		/// <java-name>
		/// unknown
		/// </java-name>
		[global::Android.Runtime.Register ("unknown", "()Lcom/launchdarkly/android/EvaluationReason$Unknown;", "")]
		public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.Unknown InvokeUnknown ()
		{
			// First use resolves the ID; later calls reuse it.
			if (Unknown_Handle == IntPtr.Zero)
				Unknown_Handle = JNIEnv.GetStaticMethodID (class_ref, "unknown", "()Lcom/launchdarkly/android/EvaluationReason$Unknown;");
			// Wraps the returned Unknown instance, taking ownership of its local reference.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Unknown> (JNIEnv.CallStaticObjectMethod  (class_ref, Unknown_Handle), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Gives the runtime this level's member table, so instance invocations resolve against the
		/// base Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Java class handle for this wrapper level; each subclass overrides it together with
		/// ThresholdType so the two stay paired with its own `_members`.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed type matching ThresholdClass, taken from the same member table.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}



		/// <summary>
		/// Per-type JNI member table created at type initialization; it resolves the Java class by
		/// name and caches the methods reached through the "name.signature" keys above.
		/// </summary>
		internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason", typeof (EvaluationReason));

		/// <summary>
		/// Class reference handle from `_members`, used by the raw JNIEnv lookups and static calls
		/// that take a jclass.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Reason type for failed evaluations; its extra detail is the ErrorKind.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$Error", DoNotGenerateAcw=true)]
		public class Error : global::Com.Launchdarkly.Android.EvaluationReason {

			/// <summary>
			/// Delegate cache for the getErrorKind callback, built at most once.
			/// </summary>
			static Delegate cb_getErrorKind;
#pragma warning disable 0169
			/// <summary>
			/// Connector named in ErrorKind's Register attribute, handing the runtime the callback
			/// for Java calls to getErrorKind.
			/// </summary>
			static Delegate GetGetErrorKindHandler ()
			{
				if (cb_getErrorKind == null)
					cb_getErrorKind = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetErrorKind);
				return cb_getErrorKind;
			}

			/// <summary>
			/// Java-to-managed entry for getErrorKind; the receiver is borrowed, not owned.
			/// </summary>
			static IntPtr n_GetErrorKind (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Launchdarkly.Android.EvaluationReason.Error __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Error> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Returns the managed ErrorKind as a new local handle for the Java caller.
				return JNIEnv.ToLocalJniHandle (__this.ErrorKind);
			}
#pragma warning restore 0169

			/// <summary>
			/// Maps Java getErrorKind() to a read-only property; the wrapper owns the returned enum
			/// reference.
			/// </summary>
			public virtual unsafe global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind ErrorKind {
				// Metadata.xml XPath method reference: path="/api/package[@name='com.launchdarkly.android']/class[@name='EvaluationReason.Error']/method[@name='getErrorKind' and count(parameter)=0]"
				[global::Android.Runtime.Register ("getErrorKind", "()Lcom/launchdarkly/android/EvaluationReason$ErrorKind;", "GetGetErrorKindHandler")]
				get {
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (_members.InstanceMethods.InvokeVirtualObjectMethod ("getErrorKind.()Lcom/launchdarkly/android/EvaluationReason$ErrorKind;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <summary>
			/// Returns Error's own table, so ErrorKind resolves against the Error Java class
			/// instead of the base.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// `new` hides the base `_members`, so code inside Error resolves members on the Error
			/// class while base members keep using the base table.
			/// </summary>
			internal static new readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$Error", typeof (Error));

			/// <summary>
			/// Hides the base class_ref the same way, pointing at the Error class.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// The only constructor wraps an existing Java object; managed code gets Error
			/// instances from InvokeError rather than by constructing them.
			/// </summary>
			protected Error (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Sealed wrapper over a Java enum of error causes; instances come only from the static
		/// properties, ValueOf and Values.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$ErrorKind", DoNotGenerateAcw=true)]
		public sealed class ErrorKind : global::Java.Lang.Enum {


			/// <summary>
			/// Cached jfieldID for the CLIENT_NOT_READY static field; zero means not looked up yet.
			/// </summary>
			static IntPtr ClientNotReady_Ljava_lang_String_;
			/// <java-name>
			/// CLIENT_NOT_READY
			/// </java-name>
			[global::Android.Runtime.Register ("CLIENT_NOT_READY")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind ClientNotReady {
				get {
					// Only the field ID is cached; the field value is read again on every get.
					if (ClientNotReady_Ljava_lang_String_ == IntPtr.Zero)
						ClientNotReady_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "CLIENT_NOT_READY", "Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
					// Reads the static enum constant and wraps it, taking ownership of the local
					// reference.
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (JNIEnv.GetStaticObjectField (class_ref, ClientNotReady_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr Exception_Ljava_lang_String_;
			/// <java-name>
			/// EXCEPTION
			/// </java-name>
			[global::Android.Runtime.Register ("EXCEPTION")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind Exception {
				get {
					// Same lazy field-ID lookup, here for EXCEPTION.
					if (Exception_Ljava_lang_String_ == IntPtr.Zero)
						Exception_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "EXCEPTION", "Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (JNIEnv.GetStaticObjectField (class_ref, Exception_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr FlagNotFound_Ljava_lang_String_;
			/// <java-name>
			/// FLAG_NOT_FOUND
			/// </java-name>
			[global::Android.Runtime.Register ("FLAG_NOT_FOUND")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind FlagNotFound {
				get {
					// Field ID for FLAG_NOT_FOUND, resolved on first access.
					if (FlagNotFound_Ljava_lang_String_ == IntPtr.Zero)
						FlagNotFound_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "FLAG_NOT_FOUND", "Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (JNIEnv.GetStaticObjectField (class_ref, FlagNotFound_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr MalformedFlag_Ljava_lang_String_;
			/// <java-name>
			/// MALFORMED_FLAG
			/// </java-name>
			[global::Android.Runtime.Register ("MALFORMED_FLAG")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind MalformedFlag {
				get {
					// Field ID for MALFORMED_FLAG, resolved on first access.
					if (MalformedFlag_Ljava_lang_String_ == IntPtr.Zero)
						MalformedFlag_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "MALFORMED_FLAG", "Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (JNIEnv.GetStaticObjectField (class_ref, MalformedFlag_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr Unknown_Ljava_lang_String_;
			/// <java-name>
			/// UNKNOWN
			/// </java-name>
			[global::Android.Runtime.Register ("UNKNOWN")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind Unknown {
				get {
					// Field ID for UNKNOWN in ErrorKind, kept in a field separate from Kind's
					// UNKNOWN cache because the two live in different classes.
					if (Unknown_Ljava_lang_String_ == IntPtr.Zero)
						Unknown_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "UNKNOWN", "Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (JNIEnv.GetStaticObjectField (class_ref, Unknown_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr UserNotSpecified_Ljava_lang_String_;
			/// <java-name>
			/// USER_NOT_SPECIFIED
			/// </java-name>
			[global::Android.Runtime.Register ("USER_NOT_SPECIFIED")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind UserNotSpecified {
				get {
					// Field ID for USER_NOT_SPECIFIED, resolved on first access.
					if (UserNotSpecified_Ljava_lang_String_ == IntPtr.Zero)
						UserNotSpecified_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "USER_NOT_SPECIFIED", "Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (JNIEnv.GetStaticObjectField (class_ref, UserNotSpecified_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr WrongType_Ljava_lang_String_;
			/// <java-name>
			/// WRONG_TYPE
			/// </java-name>
			[global::Android.Runtime.Register ("WRONG_TYPE")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind WrongType {
				get {
					// Field ID for WRONG_TYPE, resolved on first access.
					if (WrongType_Ljava_lang_String_ == IntPtr.Zero)
						WrongType_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "WRONG_TYPE", "Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (JNIEnv.GetStaticObjectField (class_ref, WrongType_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <java-name>
			/// valueOf
			/// </java-name>
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$ErrorKind;", "")]
			public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind ValueOf (string name)
			{
				// The name is passed to Java's enum valueOf, which matches constant names exactly,
				// so "WRONG_TYPE" works and "WrongType" does not; a name with no match makes Java
				// throw, and the finally still frees native_name.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$ErrorKind;", __args);
					// Wraps the matched constant, taking ownership of the returned reference.
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					// Frees the temporary Java string on both success and failure.
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			/// <summary>
			/// Cached method ID for the enum's static values().
			/// </summary>
			static IntPtr Values_Handle;
			/// <java-name>
			/// values
			/// </java-name>
			[global::Android.Runtime.Register ("values", "()[Lcom/launchdarkly/android/EvaluationReason$ErrorKind;", "")]
			public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind[] Values ()
			{
				if (Values_Handle == IntPtr.Zero)
					Values_Handle = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/launchdarkly/android/EvaluationReason$ErrorKind;");
				// GetArray copies the Java array into a managed ErrorKind[] of wrappers and takes
				// ownership of the array reference; the order is the Java declaration order of the
				// constants.
				return (global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, Values_Handle), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Launchdarkly.Android.EvaluationReason.ErrorKind));
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// Member table for the ErrorKind Java class, used by ValueOf.
			/// </summary>
			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$ErrorKind", typeof (ErrorKind));

			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Internal, so enum wrappers are created only from Java references.
			/// </summary>
			internal ErrorKind (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$Fallthrough", DoNotGenerateAcw=true)]
		public class Fallthrough : global::Com.Launchdarkly.Android.EvaluationReason {


			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			internal static new readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$Fallthrough", typeof (Fallthrough));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected Fallthrough (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Sealed wrapper over the Java enum naming each reason category, as returned by GetKind.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$Kind", DoNotGenerateAcw=true)]
		public sealed class Kind : global::Java.Lang.Enum {


			/// <summary>
			/// Cached field ID for ERROR; zero until first access.
			/// </summary>
			static IntPtr Error_Ljava_lang_String_;
			/// <java-name>
			/// ERROR
			/// </java-name>
			[global::Android.Runtime.Register ("ERROR")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.Kind Error {
				get {
					// Only the field ID is cached; the field value is read again on every get.
					if (Error_Ljava_lang_String_ == IntPtr.Zero)
						Error_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "ERROR", "Lcom/launchdarkly/android/EvaluationReason$Kind;");
					// Wraps the static constant, taking ownership of the local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (JNIEnv.GetStaticObjectField (class_ref, Error_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr Fallthrough_Ljava_lang_String_;
			/// <java-name>
			/// FALLTHROUGH
			/// </java-name>
			[global::Android.Runtime.Register ("FALLTHROUGH")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.Kind Fallthrough {
				get {
					// Field ID for FALLTHROUGH, resolved on first access.
					if (Fallthrough_Ljava_lang_String_ == IntPtr.Zero)
						Fallthrough_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "FALLTHROUGH", "Lcom/launchdarkly/android/EvaluationReason$Kind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (JNIEnv.GetStaticObjectField (class_ref, Fallthrough_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr Off_Ljava_lang_String_;
			/// <java-name>
			/// OFF
			/// </java-name>
			[global::Android.Runtime.Register ("OFF")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.Kind Off {
				get {
					// Field ID for OFF, resolved on first access.
					if (Off_Ljava_lang_String_ == IntPtr.Zero)
						Off_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "OFF", "Lcom/launchdarkly/android/EvaluationReason$Kind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (JNIEnv.GetStaticObjectField (class_ref, Off_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr PrerequisiteFailed_Ljava_lang_String_;
			/// <java-name>
			/// PREREQUISITE_FAILED
			/// </java-name>
			[global::Android.Runtime.Register ("PREREQUISITE_FAILED")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.Kind PrerequisiteFailed {
				get {
					// Field ID for PREREQUISITE_FAILED, resolved on first access.
					if (PrerequisiteFailed_Ljava_lang_String_ == IntPtr.Zero)
						PrerequisiteFailed_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "PREREQUISITE_FAILED", "Lcom/launchdarkly/android/EvaluationReason$Kind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (JNIEnv.GetStaticObjectField (class_ref, PrerequisiteFailed_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr RuleMatch_Ljava_lang_String_;
			/// <java-name>
			/// RULE_MATCH
			/// </java-name>
			[global::Android.Runtime.Register ("RULE_MATCH")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.Kind RuleMatch {
				get {
					// Field ID for RULE_MATCH, resolved on first access.
					if (RuleMatch_Ljava_lang_String_ == IntPtr.Zero)
						RuleMatch_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "RULE_MATCH", "Lcom/launchdarkly/android/EvaluationReason$Kind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (JNIEnv.GetStaticObjectField (class_ref, RuleMatch_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr TargetMatch_Ljava_lang_String_;
			/// <java-name>
			/// TARGET_MATCH
			/// </java-name>
			[global::Android.Runtime.Register ("TARGET_MATCH")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.Kind TargetMatch {
				get {
					// Field ID for TARGET_MATCH, resolved on first access.
					if (TargetMatch_Ljava_lang_String_ == IntPtr.Zero)
						TargetMatch_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "TARGET_MATCH", "Lcom/launchdarkly/android/EvaluationReason$Kind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (JNIEnv.GetStaticObjectField (class_ref, TargetMatch_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			static IntPtr Unknown_Ljava_lang_String_;
			/// <java-name>
			/// UNKNOWN
			/// </java-name>
			[global::Android.Runtime.Register ("UNKNOWN")]
			public static global::Com.Launchdarkly.Android.EvaluationReason.Kind Unknown {
				get {
					// Field ID for UNKNOWN on the Kind class, separate from ErrorKind's cache.
					if (Unknown_Ljava_lang_String_ == IntPtr.Zero)
						Unknown_Ljava_lang_String_ = JNIEnv.GetStaticFieldID (class_ref, "UNKNOWN", "Lcom/launchdarkly/android/EvaluationReason$Kind;");
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (JNIEnv.GetStaticObjectField (class_ref, Unknown_Ljava_lang_String_), JniHandleOwnership.TransferLocalRef);
				}
			}

			/// <java-name>
			/// valueOf
			/// </java-name>
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$Kind;", "")]
			public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.Kind ValueOf (string name)
			{
				// Same exact-name lookup as ErrorKind.ValueOf; the temporary string is freed in
				// finally.
				IntPtr native_name = JNIEnv.NewString (name);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_name);
					var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationReason$Kind;", __args);
					// Wraps the matching Kind constant, taking ownership of the returned
					// reference.
					return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.Kind> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_name);
				}
			}

			static IntPtr Values_Handle;
			/// <java-name>
			/// values
			/// </java-name>
			[global::Android.Runtime.Register ("values", "()[Lcom/launchdarkly/android/EvaluationReason$Kind;", "")]
			public static unsafe global::Com.Launchdarkly.Android.EvaluationReason.Kind[] Values ()
			{
				// values() method ID, looked up once.
				if (Values_Handle == IntPtr.Zero)
					Values_Handle = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/launchdarkly/android/EvaluationReason$Kind;");
				// Copies the Java array into a managed Kind[] in declaration order, taking
				// ownership of the array reference.
				return (global::Com.Launchdarkly.Android.EvaluationReason.Kind[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, Values_Handle), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Launchdarkly.Android.EvaluationReason.Kind));
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// Member table for the Kind Java class.
			/// </summary>
			internal static readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$Kind", typeof (Kind));

			internal static IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			internal Kind (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Reason type with no extra data; its members only bind it to its Java class.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$Off", DoNotGenerateAcw=true)]
		public class Off : global::Com.Launchdarkly.Android.EvaluationReason {


			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// Hides the base table so this level resolves against the Off class.
			/// </summary>
			internal static new readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$Off", typeof (Off));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected Off (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Reason type that carries the key of the prerequisite that failed.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$PrerequisiteFailed", DoNotGenerateAcw=true)]
		public class PrerequisiteFailed : global::Com.Launchdarkly.Android.EvaluationReason {

			static Delegate cb_getPrerequisiteKey;
#pragma warning disable 0169
			/// <summary>
			/// Connector named in the PrerequisiteKey getter's Register attribute.
			/// </summary>
			static Delegate GetGetPrerequisiteKeyHandler ()
			{
				if (cb_getPrerequisiteKey == null)
					cb_getPrerequisiteKey = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPrerequisiteKey);
				return cb_getPrerequisiteKey;
			}

			/// <summary>
			/// Java-to-managed entry for getPrerequisiteKey; the receiver reference is borrowed.
			/// </summary>
			static IntPtr n_GetPrerequisiteKey (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Launchdarkly.Android.EvaluationReason.PrerequisiteFailed __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.PrerequisiteFailed> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Creates a new Java string whose local reference goes back to the Java caller as
				// the return value.
				return JNIEnv.NewString (__this.PrerequisiteKey);
			}
#pragma warning restore 0169

			public virtual unsafe string PrerequisiteKey {
				[global::Android.Runtime.Register ("getPrerequisiteKey", "()Ljava/lang/String;", "GetGetPrerequisiteKeyHandler")]
				get {
					// GetString converts the Java string to a managed string and releases the
					// returned local reference.
					return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getPrerequisiteKey.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// Hides the base table so PrerequisiteKey resolves on the PrerequisiteFailed class.
			/// </summary>
			internal static new readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$PrerequisiteFailed", typeof (PrerequisiteFailed));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected PrerequisiteFailed (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Reason type carrying the index and id of the matched rule.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$RuleMatch", DoNotGenerateAcw=true)]
		public class RuleMatch : global::Com.Launchdarkly.Android.EvaluationReason {

			static Delegate cb_getRuleId;
#pragma warning disable 0169
			static Delegate GetGetRuleIdHandler ()
			{
				if (cb_getRuleId == null)
					cb_getRuleId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRuleId);
				return cb_getRuleId;
			}

			/// <summary>
			/// Java-to-managed entry for getRuleId, borrowing the receiver.
			/// </summary>
			static IntPtr n_GetRuleId (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Launchdarkly.Android.EvaluationReason.RuleMatch __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.RuleMatch> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// Returns RuleId as a new Java string local reference for the caller.
				return JNIEnv.NewString (__this.RuleId);
			}
#pragma warning restore 0169

			public virtual unsafe string RuleId {
				[global::Android.Runtime.Register ("getRuleId", "()Ljava/lang/String;", "GetGetRuleIdHandler")]
				get {
					// Converts the returned Java string and releases its local reference.
					return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod ("getRuleId.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			static Delegate cb_getRuleIndex;
#pragma warning disable 0169
			/// <summary>
			/// The delegate signature returns int, matching the primitive JNI return type "I".
			/// </summary>
			static Delegate GetGetRuleIndexHandler ()
			{
				if (cb_getRuleIndex == null)
					cb_getRuleIndex = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetRuleIndex);
				return cb_getRuleIndex;
			}

			/// <summary>
			/// Primitive return, so there is no reference to create or release.
			/// </summary>
			static int n_GetRuleIndex (IntPtr jnienv, IntPtr native__this)
			{
				global::Com.Launchdarkly.Android.EvaluationReason.RuleMatch __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.EvaluationReason.RuleMatch> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				return __this.RuleIndex;
			}
#pragma warning restore 0169

			public virtual unsafe int RuleIndex {
				[global::Android.Runtime.Register ("getRuleIndex", "()I", "GetGetRuleIndexHandler")]
				get {
					// The Int32 variant returns the Java int directly, with no wrapping step.
					return _members.InstanceMethods.InvokeVirtualInt32Method ("getRuleIndex.()I", this, null);
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// Hides the base table so RuleId and RuleIndex resolve on the RuleMatch class.
			/// </summary>
			internal static new readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$RuleMatch", typeof (RuleMatch));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected RuleMatch (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Reason type with no extra data beyond its Java class binding.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$TargetMatch", DoNotGenerateAcw=true)]
		public class TargetMatch : global::Com.Launchdarkly.Android.EvaluationReason {


			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// Member table for the TargetMatch class, hiding the base one.
			/// </summary>
			internal static new readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$TargetMatch", typeof (TargetMatch));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			protected TargetMatch (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

		/// <summary>
		/// Reason type with no extra data; the Java unknown() factory returns it.
		/// </summary>
		[global::Android.Runtime.Register ("com/launchdarkly/android/EvaluationReason$Unknown", DoNotGenerateAcw=true)]
		public class Unknown : global::Com.Launchdarkly.Android.EvaluationReason {


			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}



			/// <summary>
			/// Member table for the Unknown reason class; it is distinct from the Kind.Unknown and
			/// ErrorKind.Unknown enum constants.
			/// </summary>
			internal static new readonly JniPeerMembers _members =  new XAPeerMembers ("com/launchdarkly/android/EvaluationReason$Unknown", typeof (Unknown));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Instances come only from wrapping Java references, such as the result of
			/// InvokeUnknown.
			/// </summary>
			protected Unknown (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

	}
}
