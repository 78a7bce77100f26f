/*
 * Exposes three types from the Java player SDK to .NET through JNI peers: two Java enums,
 * SimulcastPlaybackState and LogLevel, and one exception, FeedException. Each class holds a static
 * JniPeerMembers `_members` built from the Java class path and the managed type. Every property,
 * method and constructor finds its Java member by a string id made of the member name and its JNI
 * signature, then calls through `_members`. Java handles that come back are wrapped with
 * TransferLocalRef, so the wrapper takes over the local reference. Strings sent to Java are local
 * references that are deleted in finally blocks.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {
	/// <java-name>
	/// fm/feed/android/playersdk/SimulcastPlaybackState
	/// </java-name>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/SimulcastPlaybackState", DoNotGenerateAcw=true)]
	public sealed partial class SimulcastPlaybackState : global::Java.Lang.Enum {

		/// <summary>
		/// Each getter reads the Java static field named before the dot in __id, typed by the
		/// descriptor after it. Nothing is stored on the managed side, so every access makes a JNI
		/// field read. GetObject takes ownership of the returned local reference and hands back a
		/// managed wrapper.
		/// </summary>
		[global::Android.Runtime.Register ("Available")]
		public static global::FM.Feed.Android.Playersdk.SimulcastPlaybackState Available {
			get {
				// The descriptor must match the Java field exactly, including the package path and
				// the trailing semicolon, or the lookup fails at runtime instead of at compile
				// time.
				const string __id = "Available.Lfm/feed/android/playersdk/SimulcastPlaybackState;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("Idle")]
		public static global::FM.Feed.Android.Playersdk.SimulcastPlaybackState Idle {
			get {
				const string __id = "Idle.Lfm/feed/android/playersdk/SimulcastPlaybackState;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("Playing")]
		public static global::FM.Feed.Android.Playersdk.SimulcastPlaybackState Playing {
			get {
				const string __id = "Playing.Lfm/feed/android/playersdk/SimulcastPlaybackState;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("Stalled")]
		public static global::FM.Feed.Android.Playersdk.SimulcastPlaybackState Stalled {
			get {
				const string __id = "Stalled.Lfm/feed/android/playersdk/SimulcastPlaybackState;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same pattern as Available: only the field name in __id and in Register differs.
		/// </summary>
		[global::Android.Runtime.Register ("Stopped")]
		public static global::FM.Feed.Android.Playersdk.SimulcastPlaybackState Stopped {
			get {
				const string __id = "Stopped.Lfm/feed/android/playersdk/SimulcastPlaybackState;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("Unavailable")]
		public static global::FM.Feed.Android.Playersdk.SimulcastPlaybackState Unavailable {
			get {
				const string __id = "Unavailable.Lfm/feed/android/playersdk/SimulcastPlaybackState;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The Register name, the property name and the field name in __id are spelled as the Java
		/// field is; a spelling change on either side breaks the field lookup.
		/// </summary>
		[global::Android.Runtime.Register ("Unintialized")]
		public static global::FM.Feed.Android.Playersdk.SimulcastPlaybackState Unintialized {
			get {
				const string __id = "Unintialized.Lfm/feed/android/playersdk/SimulcastPlaybackState;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Returns the JNI class handle cached in _members. `new` hides the base class's member of
		/// the same name, so callers get this Java class and not the base class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the Java.Lang.Object base this class's member table, so base-class calls resolve
		/// against this Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give this class's own Java class and managed type to
		/// the base peer machinery.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether the wrapper takes ownership
		/// of the handle. Because it is internal, outside code gets instances only through the
		/// static properties, ValueOf or Values.
		/// </summary>
		internal SimulcastPlaybackState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lfm/feed/android/playersdk/SimulcastPlaybackState;", "")]
		public static unsafe global::FM.Feed.Android.Playersdk.SimulcastPlaybackState ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lfm/feed/android/playersdk/SimulcastPlaybackState;";
			// Makes a Java string local reference from p0. The finally block deletes it whether
			// the call returns or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// Holds the single argument in a one-slot stack buffer that lives only for this
				// call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Java's Enum.valueOf matches constant names exactly and throws
				// IllegalArgumentException for an unknown name. That exception reaches the caller
				// after the finally block runs.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("values", "()[Lfm/feed/android/playersdk/SimulcastPlaybackState;", "")]
		public static unsafe global::FM.Feed.Android.Playersdk.SimulcastPlaybackState[] Values ()
		{
			const string __id = "values.()[Lfm/feed/android/playersdk/SimulcastPlaybackState;";
			// values takes no arguments, so the argument pointer is null. GetArray turns the
			// returned Java array into a managed array of wrappers in Java declaration order.
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			return (global::FM.Feed.Android.Playersdk.SimulcastPlaybackState[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::FM.Feed.Android.Playersdk.SimulcastPlaybackState));
		}

		/// <summary>
		/// The Java class path and managed type given here must agree with the Register attribute
		/// on the class. Every static member above reads this field.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/SimulcastPlaybackState", typeof (SimulcastPlaybackState));
	}
}
namespace FM.Feed.Android.Playersdk {
	/// <java-name>
	/// fm/feed/android/playersdk/FeedException
	/// </java-name>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedException", DoNotGenerateAcw=true)]
	public sealed partial class FeedException : global::Java.Lang.Exception {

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

		internal FeedException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// The base constructor is called with a zero handle and DoNotTransfer, so no Java object
		/// exists yet when this body starts.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/Exception;)V", "")]
		public unsafe FeedException (global::Java.Lang.Exception? wrappedException) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, a Java object is already bound to this wrapper, and
			// creating a second one would replace it.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Ljava/lang/Exception;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null wrappedException is passed as IntPtr.Zero, which Java receives as a null
			// argument.
			__args [0] = new JniArgumentValue (((object) wrappedException) == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) wrappedException).Handle);
			// StartCreateInstance creates the Java object for the runtime type. SetHandle then
			// binds this wrapper to it, taking the local reference, before FinishCreateInstance
			// runs the Java constructor with the same arguments.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this)!.GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
		_members.InstanceMethods.FinishCreateInstance (__id, (global::Java.Interop.IJavaPeerable) this, __args);
		}

		[global::Android.Runtime.Register ("toString", "()Ljava/lang/String;", "")]
		public override unsafe string? ToString ()
		{
			const string __id = "toString.()Ljava/lang/String;";
			// Calls Java toString on this instance. GetString turns the returned local reference
			// into a managed string, which is null if Java returns null.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedException", typeof (FeedException));
	}
}
namespace FM.Feed.Android.Playersdk {
	/// <java-name>
	/// fm/feed/android/playersdk/LogLevel
	/// </java-name>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/LogLevel", DoNotGenerateAcw=true)]
	public sealed partial class LogLevel : global::Java.Lang.Enum {

		/// <summary>
		/// LogLevel uses the same static-field pattern as SimulcastPlaybackState. The PascalCase
		/// property Assert maps to the Java field ASSERT through Register and __id.
		/// </summary>
		[global::Android.Runtime.Register ("ASSERT")]
		public static global::FM.Feed.Android.Playersdk.LogLevel Assert {
			get {
				const string __id = "ASSERT.Lfm/feed/android/playersdk/LogLevel;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("DEBUG")]
		public static global::FM.Feed.Android.Playersdk.LogLevel Debug {
			get {
				const string __id = "DEBUG.Lfm/feed/android/playersdk/LogLevel;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("ERROR")]
		public static global::FM.Feed.Android.Playersdk.LogLevel Error {
			get {
				const string __id = "ERROR.Lfm/feed/android/playersdk/LogLevel;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("INFO")]
		public static global::FM.Feed.Android.Playersdk.LogLevel Info {
			get {
				const string __id = "INFO.Lfm/feed/android/playersdk/LogLevel;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// NONE is a constant like the others; this binding gives it no special handling.
		/// </summary>
		[global::Android.Runtime.Register ("NONE")]
		public static global::FM.Feed.Android.Playersdk.LogLevel None {
			get {
				const string __id = "NONE.Lfm/feed/android/playersdk/LogLevel;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("VERBOSE")]
		public static global::FM.Feed.Android.Playersdk.LogLevel Verbose {
			get {
				const string __id = "VERBOSE.Lfm/feed/android/playersdk/LogLevel;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::Android.Runtime.Register ("WARN")]
		public static global::FM.Feed.Android.Playersdk.LogLevel Warn {
			get {
				const string __id = "WARN.Lfm/feed/android/playersdk/LogLevel;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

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
		/// Internal for the same reason as the SimulcastPlaybackState constructor: instances come
		/// only from Java.
		/// </summary>
		internal LogLevel (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Takes the Java constant name, not the C# property name. For example, ValueOf("WARN")
		/// returns the same constant as Warn, while ValueOf("Warn") makes Java throw
		/// IllegalArgumentException.
		/// </summary>
		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lfm/feed/android/playersdk/LogLevel;", "")]
		public static unsafe global::FM.Feed.Android.Playersdk.LogLevel ValueOf (string p0)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lfm/feed/android/playersdk/LogLevel;";
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.LogLevel> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deleting the local reference here keeps repeated calls from filling the JNI
				// local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("values", "()[Lfm/feed/android/playersdk/LogLevel;", "")]
		public static unsafe global::FM.Feed.Android.Playersdk.LogLevel[] Values ()
		{
			const string __id = "values.()[Lfm/feed/android/playersdk/LogLevel;";
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			// The cast is needed because GetArray returns an untyped Array; the element type
			// passed in sets what the array holds.
			return (global::FM.Feed.Android.Playersdk.LogLevel[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::FM.Feed.Android.Playersdk.LogLevel));
		}

		/// <summary>
		/// As in the other classes, _members ties this managed type to its Java class; every static
		/// property and method of LogLevel goes through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/LogLevel", typeof (LogLevel));
	}
}
