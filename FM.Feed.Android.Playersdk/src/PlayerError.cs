/*
 * Exposes a Java enum of player error kinds to C# as the managed type PlayerError. Each static
 * constant property looks up its Java static field ID on first use, caches it in a static field,
 * then reads the field and wraps the returned Java object. Code and Message call the Java getters
 * through cached method IDs. ValueOf and Values call static Java methods through the shared
 * _members descriptor. The nested Companion maps an int code or an error object back to a
 * constant. All lookups resolve against class_ref, which comes from _members, so that descriptor
 * must be built before any ID is looked up.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk;

/// <summary>
/// Register ties this managed type to the Java class name, and DoNotGenerateAcw=true stops an
/// Android callable wrapper from being generated, because the Java class already exists.
/// </summary>
[Register("fm/feed/android/playersdk/PlayerError", DoNotGenerateAcw=true)]
public sealed class PlayerError : global::Java.Lang.Enum {

	/// <summary>
	/// Holds IntPtr.Zero until InvalidCredentials is first read, then holds the JNI field ID for
	/// the rest of the process; every constant below follows the same pattern with its own cache
	/// field.
	/// </summary>
	static IntPtr INVALID_CREDENTIALS_jfieldId;

	[Register ("INVALID_CREDENTIALS")]
	public static global::FM.Feed.Android.Playersdk.PlayerError InvalidCredentials {
		get {
			// The signature string says the static field's type is PlayerError itself, which is
			// how Java stores enum constants.
			if (INVALID_CREDENTIALS_jfieldId == IntPtr.Zero)
				INVALID_CREDENTIALS_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "INVALID_CREDENTIALS", "Lfm/feed/android/playersdk/PlayerError;");
			// GetStaticObjectField returns a JNI local reference, and TransferLocalRef hands it to
			// GetObject, which takes ownership so the local reference is not leaked across
			// repeated reads.
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, INVALID_CREDENTIALS_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	/// <summary>
	/// Same lazy field-ID cache as above; only the Java field name differs.
	/// </summary>
	static IntPtr INVALID_SERVER_RESPONSE_jfieldId;

	[Register ("INVALID_SERVER_RESPONSE")]
	public static global::FM.Feed.Android.Playersdk.PlayerError InvalidServerResponse {
		get {
			if (INVALID_SERVER_RESPONSE_jfieldId == IntPtr.Zero)
				INVALID_SERVER_RESPONSE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "INVALID_SERVER_RESPONSE", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, INVALID_SERVER_RESPONSE_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	static IntPtr NO_NETWORK_jfieldId;

	[Register ("NO_NETWORK")]
	public static global::FM.Feed.Android.Playersdk.PlayerError NoNetwork {
		get {
			if (NO_NETWORK_jfieldId == IntPtr.Zero)
				NO_NETWORK_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "NO_NETWORK", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, NO_NETWORK_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	/// <summary>
	/// The Java field names are used exactly as shown; a name that does not match the Java class
	/// makes GetStaticFieldID fail on first access, not at load time.
	/// </summary>
	static IntPtr RETROFIT_NULL_REQ_FAIL_jfieldId;

	[Register ("RETROFIT_NULL_REQ_FAIL")]
	public static global::FM.Feed.Android.Playersdk.PlayerError RetrofitNullReqFail {
		get {
			if (RETROFIT_NULL_REQ_FAIL_jfieldId == IntPtr.Zero)
				RETROFIT_NULL_REQ_FAIL_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RETROFIT_NULL_REQ_FAIL", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, RETROFIT_NULL_REQ_FAIL_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	static IntPtr RETROFIT_NULL_REQ_SUCCESS_jfieldId;

	[Register ("RETROFIT_NULL_REQ_SUCCESS")]
	public static global::FM.Feed.Android.Playersdk.PlayerError RetrofitNullReqSuccess {
		get {
			if (RETROFIT_NULL_REQ_SUCCESS_jfieldId == IntPtr.Zero)
				RETROFIT_NULL_REQ_SUCCESS_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RETROFIT_NULL_REQ_SUCCESS", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, RETROFIT_NULL_REQ_SUCCESS_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	static IntPtr RETROFIT_UNKNOWN_jfieldId;

	[Register ("RETROFIT_UNKNOWN")]
	public static global::FM.Feed.Android.Playersdk.PlayerError RetrofitUnknown {
		get {
			if (RETROFIT_UNKNOWN_jfieldId == IntPtr.Zero)
				RETROFIT_UNKNOWN_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RETROFIT_UNKNOWN", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, RETROFIT_UNKNOWN_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	/// <summary>
	/// Cache for RuntimeError, filled on that property's first read.
	/// </summary>
	static IntPtr RUNTIME_ERROR_jfieldId;

	[Register ("RUNTIME_ERROR")]
	public static global::FM.Feed.Android.Playersdk.PlayerError RuntimeError {
		get {
			if (RUNTIME_ERROR_jfieldId == IntPtr.Zero)
				RUNTIME_ERROR_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "RUNTIME_ERROR", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, RUNTIME_ERROR_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	static IntPtr TUNE_IO_EXCEPTION_jfieldId;

	[Register ("TUNE_IO_EXCEPTION")]
	public static global::FM.Feed.Android.Playersdk.PlayerError TuneIoException {
		get {
			if (TUNE_IO_EXCEPTION_jfieldId == IntPtr.Zero)
				TUNE_IO_EXCEPTION_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "TUNE_IO_EXCEPTION", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, TUNE_IO_EXCEPTION_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	static IntPtr TUNE_MEDIA_PLAYER_ILLEGAL_STATE_jfieldId;

	[Register ("TUNE_MEDIA_PLAYER_ILLEGAL_STATE")]
	public static global::FM.Feed.Android.Playersdk.PlayerError TuneMediaPlayerIllegalState {
		get {
			if (TUNE_MEDIA_PLAYER_ILLEGAL_STATE_jfieldId == IntPtr.Zero)
				TUNE_MEDIA_PLAYER_ILLEGAL_STATE_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "TUNE_MEDIA_PLAYER_ILLEGAL_STATE", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, TUNE_MEDIA_PLAYER_ILLEGAL_STATE_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	static IntPtr TUNE_UNKNOWN_jfieldId;

	[Register ("TUNE_UNKNOWN")]
	public static global::FM.Feed.Android.Playersdk.PlayerError TuneUnknown {
		get {
			if (TUNE_UNKNOWN_jfieldId == IntPtr.Zero)
				TUNE_UNKNOWN_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "TUNE_UNKNOWN", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, TUNE_UNKNOWN_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	/// <summary>
	/// Cache for Unknown, filled on that property's first read.
	/// </summary>
	static IntPtr UNKNOWN_jfieldId;

	[Register ("UNKNOWN")]
	public static global::FM.Feed.Android.Playersdk.PlayerError Unknown {
		get {
			if (UNKNOWN_jfieldId == IntPtr.Zero)
				UNKNOWN_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "UNKNOWN", "Lfm/feed/android/playersdk/PlayerError;");
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (JNIEnv.GetStaticObjectField (class_ref, UNKNOWN_jfieldId), JniHandleOwnership.TransferLocalRef);
		}
	}

	/// <summary>
	/// Pairs the Java class name with this managed type; class_ref, ThresholdClass, ValueOf and
	/// Values all go through this one descriptor.
	/// </summary>
	static readonly JniPeerMembers _members =  new XAPeerMembers ("fm/feed/android/playersdk/PlayerError", typeof (PlayerError));
	/// <summary>
	/// Hides the base class_ref so the field and method ID lookups in this class resolve against
	/// PlayerError's own Java class.
	/// </summary>
	internal static new IntPtr class_ref {
		get {
			return _members.JniPeerType.PeerReference.Handle;
		}
	}

	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	/// <summary>
	/// Passed to the CallNonvirtual calls in Code and Message so they run this class's Java getter
	/// directly, without virtual dispatch.
	/// </summary>
	protected override IntPtr ThresholdClass {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// Used by GetObject to wrap an existing Java reference; transfer states whether the wrapper
	/// takes over that reference.
	/// </summary>
	internal PlayerError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {} 

	static IntPtr id_getCode;
	// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='PlayerError']/method[@name='getCode' and count(parameter)=0]"
	public unsafe int Code {
		[Register ("getCode", "()I", "")]
		get {
			// The method ID is looked up once and then reused, the same way the field IDs are.
			if (id_getCode == IntPtr.Zero)
				id_getCode = JNIEnv.GetMethodID (class_ref, "getCode", "()I");
			// Handle is this constant's own Java reference, so the call returns the int code of
			// this specific constant.
			return JNIEnv.CallNonvirtualIntMethod (Handle, ThresholdClass, id_getCode);
		}
	}

	static IntPtr id_getMessage;
	// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='PlayerError']/method[@name='getMessage' and count(parameter)=0]"
	public unsafe string Message {
		[Register ("getMessage", "()Ljava/lang/String;", "")]
		get {
			if (id_getMessage == IntPtr.Zero)
				id_getMessage = JNIEnv.GetMethodID (class_ref, "getMessage", "()Ljava/lang/String;");
			// The Java string arrives as a local reference, which GetString converts to a .NET
			// string and releases; a null Java string gives null.
			return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod (Handle, ThresholdClass, id_getMessage), JniHandleOwnership.TransferLocalRef);
		}
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='PlayerError']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
	[Register ("valueOf", "(Ljava/lang/String;)Lfm/feed/android/playersdk/PlayerError;", "")]
	public static unsafe global::FM.Feed.Android.Playersdk.PlayerError ValueOf (string p0)
	{
		// Creates a JNI local reference for the name, and the finally block deletes it even when
		// the Java call throws.
		IntPtr native_p0 = JNIEnv.NewString (p0);
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (native_p0);
			// The key "name.signature" lets _members find and cache the static method ID itself,
			// rather than using a static field as the properties do. Java's enum valueOf throws
			// for a name that matches no constant, and that exception reaches the caller.
			var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lfm/feed/android/playersdk/PlayerError;", __args);
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		} finally {
			JNIEnv.DeleteLocalRef (native_p0);
		}
	}

	// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='PlayerError']/method[@name='values' and count(parameter)=0]"
	[Register ("values", "()[Lfm/feed/android/playersdk/PlayerError;", "")]
	public static unsafe global::FM.Feed.Android.Playersdk.PlayerError[] Values ()
	{
		// Java's values() returns a new array in declaration order. GetArray copies it into a
		// managed PlayerError array and releases the Java array's local reference.
		return (global::FM.Feed.Android.Playersdk.PlayerError[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lfm/feed/android/playersdk/PlayerError;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::FM.Feed.Android.Playersdk.PlayerError));
	}

	/// <summary>
	/// Wraps the nested Java class PlayerError$Companion; the constructor is internal, so instances
	/// only come from wrapping existing Java references.
	/// </summary>
	[Register ("fm/feed/android/playersdk/PlayerError$Companion", DoNotGenerateAcw=true)]
	public sealed class Companion : global::Java.Lang.Object {

		/// <summary>
		/// Separate from the outer _members, so calls made from Companion resolve against the
		/// $Companion Java class.
		/// </summary>
		static readonly JniPeerMembers _members =  new XAPeerMembers ("fm/feed/android/playersdk/PlayerError$Companion", typeof (PlayerError.Companion));
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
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
		/// Used when a Java reference to the companion object is wrapped; transfer states whether
		/// the wrapper takes over that reference.
		/// </summary>
		internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {} 

		static IntPtr id_fromCode_I;
		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='PlayerError.Companion']/method[@name='fromCode' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("fromCode", "(I)Lfm/feed/android/playersdk/PlayerError;", "")]
		public unsafe global::FM.Feed.Android.Playersdk.PlayerError FromCode (int code)
		{
			if (id_fromCode_I == IntPtr.Zero)
				id_fromCode_I = JNIEnv.GetMethodID (class_ref, "fromCode", "(I)Lfm/feed/android/playersdk/PlayerError;");
			// One argument slot on the stack holds the int code for the JNI call.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (code);
			// Calls the companion's own fromCode on this instance without virtual dispatch; the
			// result is a local reference to a PlayerError.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("fromCode.(I)Lfm/feed/android/playersdk/PlayerError;", this, __args);
			// If the Java side returns null, for example for an unmatched code, GetObject returns
			// null rather than a wrapper.
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		static IntPtr id_fromError_Lfm_feed_android_playersdk_models_webservice_FeedFMError_;
		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='PlayerError.Companion']/method[@name='fromError' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.webservice.FeedFMError']]"
		[Register ("fromError", "(Lfm/feed/android/playersdk/models/webservice/FeedFMError;)Lfm/feed/android/playersdk/PlayerError;", "")]
		public unsafe global::FM.Feed.Android.Playersdk.PlayerError FromError (global::FM.Feed.Android.Playersdk.Models.Webservice.FeedFMError error)
		{
			if (id_fromError_Lfm_feed_android_playersdk_models_webservice_FeedFMError_ == IntPtr.Zero)
				id_fromError_Lfm_feed_android_playersdk_models_webservice_FeedFMError_ = JNIEnv.GetMethodID (class_ref, "fromError", "(Lfm/feed/android/playersdk/models/webservice/FeedFMError;)Lfm/feed/android/playersdk/PlayerError;");
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null error becomes a null Java reference. Otherwise the FeedFMError is cast to
			// Throwable to get its Java handle, so it must wrap a live Java object.
			__args [0] = new JniArgumentValue (error == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) error).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("fromError.(Lfm/feed/android/playersdk/models/webservice/FeedFMError;)Lfm/feed/android/playersdk/PlayerError;", this, __args);
			// The Java result is wrapped like the other lookups, with ownership of the local
			// reference moving to GetObject.
			return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.PlayerError> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
