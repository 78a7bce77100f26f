/*
 * Exposes the Java enum fm.feed.android.playersdk.ApiErrorEnum to .NET through JNI. Each member
 * builds a key from a name and a JNI signature, resolves the matching Java field or method through
 * the shared _members table, invokes it, and wraps any returned reference in a managed peer.
 * Static property getters read the enum constants from Java static fields. Code, Message and
 * Status call Java getters on one wrapped constant. FromCode, ValueOf and Values look up constants
 * from an int, from a name, or with no input. The nested Companion class does the same lookups
 * through an instance of the Java companion object.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/ApiErrorEnum", DoNotGenerateAcw=true)]
	public sealed class ApiErrorEnum : global::Java.Lang.Enum {


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/method[@name='fromCode' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("fromCode", "(I)Lfm/feed/android/playersdk/ApiErrorEnum;", "")]
		public static unsafe ApiErrorEnum FromCode (int code)
		{
			// The key is the Java method name, a dot, then its JNI signature: (I) is one int
			// argument and the rest is the ApiErrorEnum return type. It must match the Java
			// declaration exactly, or the lookup through _members fails at run time.
			const string __id = "fromCode.(I)Lfm/feed/android/playersdk/ApiErrorEnum;";
			try {
				// A single argument slot, allocated on the stack and valid only during this call;
				// the pointer use is why the method is marked unsafe.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (code);
				// Invokes fromCode as a static method on the Java ApiErrorEnum class, with no
				// instance involved; the result is a JNI local reference.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// TransferLocalRef hands the local reference to GetObject, which takes ownership
				// of it, so this method never deletes it. A zero handle from Java comes back as
				// null.
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='CANT_SKIP_NO_PLAY']"
		[Register ("CANT_SKIP_NO_PLAY")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum CantSkipNoPlay {
			get {
				// Field keys are the field name, a dot and the field's type descriptor, with no
				// parentheses; the name must equal the Java constant's name exactly.
				const string __id = "CANT_SKIP_NO_PLAY.Lfm/feed/android/playersdk/ApiErrorEnum;";
				// Reads the Java static field on every access; the getter keeps no managed cache,
				// and its reference is handed over exactly as in FromCode.
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/method[@name='getCode' and count(parameter)=0]"
		public unsafe int Code {
			[Register ("getCode", "()I", "")]
			get {
				const string __id = "getCode.()I";
				try {
					// A nonvirtual call runs ApiErrorEnum's own getCode on this constant's Java
					// object. The null argument pointer means no arguments, and the int comes back
					// by value, so there is no reference to release.
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='END_OF_PLAYLIST']"
		[Register ("END_OF_PLAYLIST")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum EndOfPlaylist {
			get {
				// The same static-field read as CantSkipNoPlay; only the constant name in the key
				// differs. The remaining constant getters below follow this pattern.
				const string __id = "END_OF_PLAYLIST.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='FORBIDDEN']"
		[Register ("FORBIDDEN")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum Forbidden {
			get {
				const string __id = "FORBIDDEN.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='FORMAT_UNAVAILABLE']"
		[Register ("FORMAT_UNAVAILABLE")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum FormatUnavailable {
			get {
				const string __id = "FORMAT_UNAVAILABLE.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/method[@name='getMessage' and count(parameter)=0]"
		public unsafe string Message {
			[Register ("getMessage", "()Ljava/lang/String;", "")]
			get {
				// The return descriptor Ljava/lang/String; means the Java side returns a string
				// object, not a primitive.
				const string __id = "getMessage.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					// JNIEnv.GetString converts the Java string into a .NET string, and
					// TransferLocalRef tells it to release the Java local reference afterwards.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/class[@name='Companion']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/ApiErrorEnum$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {


			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/class[@name='Companion']/method[@name='fromCode' and count(parameter)=1 and parameter[1][@type='int']]"
			[Register ("fromCode", "(I)Lfm/feed/android/playersdk/ApiErrorEnum;", "")]
			public unsafe FM.Feed.Android.Playersdk.ApiErrorEnum FromCode (int code)
			{
				// Uses the same key text as the static FromCode, but it is resolved against the
				// Companion class's own _members table, not the outer one.
				const string __id = "fromCode.(I)Lfm/feed/android/playersdk/ApiErrorEnum;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (code);
					// Unlike the static FromCode, this calls fromCode as an instance method on the
					// Java companion object that this peer wraps, so a live Companion instance is
					// required.
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/class[@name='Companion']/method[@name='fromError' and count(parameter)=1 and parameter[1][@type='FeedFMError']]"
			[Register ("fromError", "(Lfm/feed/android/playersdk/models/webservice/FeedFMError;)Lfm/feed/android/playersdk/ApiErrorEnum;", "")]
			public unsafe global::FM.Feed.Android.Playersdk.ApiErrorEnum FromError (global::FM.Feed.Android.Playersdk.Models.Webservice.FeedFMError error)
			{
				// The parameter descriptor names the FeedFMError class in the models.webservice
				// package; a different type there would not resolve.
				const string __id = "fromError.(Lfm/feed/android/playersdk/models/webservice/FeedFMError;)Lfm/feed/android/playersdk/ApiErrorEnum;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null error is passed as a zero handle, which is a Java null. Otherwise the
					// handle is read through the Throwable type that the argument is cast to.
					__args [0] = new JniArgumentValue ((error == null) ? IntPtr.Zero : ((global::Java.Lang.Throwable) error).Handle);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
					// The returned constant is wrapped exactly as in FromCode, and GetObject owns
					// the local reference.
					return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			/// <summary>
			/// Companion has its own lookup table, keyed to the JNI class name
			/// ApiErrorEnum$Companion, so its method IDs resolve on that class and not on the outer
			/// enum.
			/// </summary>
			internal static readonly JniPeerMembers _members =
				new XAPeerMembers ("fm/feed/android/playersdk/ApiErrorEnum$Companion", typeof (ApiErrorEnum.Companion));

			/// <summary>
			/// Hides the inherited class_ref and returns the JNI class handle that the table holds
			/// for the Companion Java class.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			/// <summary>
			/// Returning this type's table lets the Java.Lang.Object base use the same Java class
			/// as the members above.
			/// </summary>
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// ThresholdClass and ThresholdType report this binding's Java class and managed type
			/// to the Java.Lang.Object base.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// The only constructor, and it is internal. A Companion peer is made only by wrapping
			/// an existing Java reference, and transfer tells the base how to treat that handle.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}



		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='INVALID_CREDENTIALS']"
		[Register ("INVALID_CREDENTIALS")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum InvalidCredentials {
			get {
				// The INVALID_CREDENTIALS key follows the same field pattern; a spelling that
				// differs from the Java constant fails the field lookup at run time.
				const string __id = "INVALID_CREDENTIALS.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='INVALID_PARAMETER']"
		[Register ("INVALID_PARAMETER")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum InvalidParameter {
			get {
				const string __id = "INVALID_PARAMETER.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='MISSING_PARAMETER']"
		[Register ("MISSING_PARAMETER")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum MissingParameter {
			get {
				const string __id = "MISSING_PARAMETER.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='NOT_IN_US']"
		[Register ("NOT_IN_US")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum NotInUs {
			get {
				const string __id = "NOT_IN_US.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='NOT_ON_DEMAND']"
		[Register ("NOT_ON_DEMAND")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum NotOnDemand {
			get {
				const string __id = "NOT_ON_DEMAND.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='NO_SUCH_OBJECT']"
		[Register ("NO_SUCH_OBJECT")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum NoSuchObject {
			get {
				const string __id = "NO_SUCH_OBJECT.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='PLAYBACK_ALREADY_STARTED']"
		[Register ("PLAYBACK_ALREADY_STARTED")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum PlaybackAlreadyStarted {
			get {
				const string __id = "PLAYBACK_ALREADY_STARTED.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='PLAYBACK_COMPLETE']"
		[Register ("PLAYBACK_COMPLETE")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum PlaybackComplete {
			get {
				const string __id = "PLAYBACK_COMPLETE.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='SKIP_LIMIT_REACHED']"
		[Register ("SKIP_LIMIT_REACHED")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum SkipLimitReached {
			get {
				const string __id = "SKIP_LIMIT_REACHED.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='THROTTLED']"
		[Register ("THROTTLED")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum Throttled {
			get {
				const string __id = "THROTTLED.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/field[@name='UNHANDLED_INTERNAL_ERROR']"
		[Register ("UNHANDLED_INTERNAL_ERROR")]
		public static FM.Feed.Android.Playersdk.ApiErrorEnum UnhandledInternalError {
			get {
				const string __id = "UNHANDLED_INTERNAL_ERROR.Lfm/feed/android/playersdk/ApiErrorEnum;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/method[@name='getStatus' and count(parameter)=0]"
		public unsafe int Status {
			// Binds the getter to the Java method getStatus, which like getCode takes no arguments
			// and returns an int.
			[Register ("getStatus", "()I", "")]
			get {
				const string __id = "getStatus.()I";
				try {
					// The same nonvirtual int call as Code, on this constant's Java object, with
					// nothing to release afterwards.
					var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
					return __rm;
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("valueOf", "(Ljava/lang/String;)Lfm/feed/android/playersdk/ApiErrorEnum;", "")]
		public static unsafe FM.Feed.Android.Playersdk.ApiErrorEnum ValueOf (string p0)
		{
			// valueOf looks a constant up by its Java name, so p0 must be a name such as
			// END_OF_PLAYLIST, not the managed name EndOfPlaylist. A Java enum valueOf throws
			// IllegalArgumentException for a name that matches no constant.
			const string __id = "valueOf.(Ljava/lang/String;)Lfm/feed/android/playersdk/ApiErrorEnum;";
			// Creates a Java string local reference before the try block, so the finally block can
			// release it whether the call returns or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Static call, like FromCode, passing the string's handle as the only argument.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.ApiErrorEnum> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// This reference was created here and no wrapper owns it. Without this call, each
				// ValueOf would leave one local reference alive in the current JNI frame.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ApiErrorEnum']/method[@name='values' and count(parameter)=0]"
		[Register ("values", "()[Lfm/feed/android/playersdk/ApiErrorEnum;", "")]
		public static unsafe FM.Feed.Android.Playersdk.ApiErrorEnum[] Values ()
		{
			// In the return descriptor, the leading [ marks a Java array of ApiErrorEnum.
			const string __id = "values.()[Lfm/feed/android/playersdk/ApiErrorEnum;";
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// JNIEnv.GetArray turns the Java array into a managed ApiErrorEnum[] with elements
				// of the given type, and it takes ownership of the array's local reference.
				return (FM.Feed.Android.Playersdk.ApiErrorEnum[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (FM.Feed.Android.Playersdk.ApiErrorEnum));
			} finally {
			}
		}

		/// <summary>
		/// The outer class's lookup table, bound to the Java class ApiErrorEnum. Every key used
		/// above is resolved through it, and it keeps the resolved field and method IDs.
		/// </summary>
		internal static readonly JniPeerMembers _members =
			new XAPeerMembers ("fm/feed/android/playersdk/ApiErrorEnum", typeof (ApiErrorEnum));

		internal static new IntPtr class_ref {
			get {
				// The JNI class handle held by the table's peer type, exposed for other binding
				// code under the hidden class_ref name.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning _members lets the Java.Lang.Object base resolve members against the same Java
		/// class as the getters and methods above.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// ManagedPeerType is the managed type given to the table, here ApiErrorEnum.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only constructor, and it is internal, so managed code cannot create new constants.
		/// Instances come only from Java references wrapped by GetObject, as in the getters above.
		/// </summary>
		internal ApiErrorEnum (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
