/*
 * Wraps a Java session model object so managed code can read and write its properties through JNI.
 * A single peer-member table, keyed by the Java class path, looks up each Java method by name and
 * signature and invokes it nonvirtually on the wrapped handle. The public constructor creates a
 * new Java object and attaches its handle, while the internal constructor adopts a handle that
 * already exists. String properties convert between managed strings and Java string references and
 * free the temporary reference after each call. Boolean properties pass their values straight
 * through.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk.Models {

	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/models/Session", DoNotGenerateAcw=true)]
	public sealed class Session : global::Java.Lang.Object {
		/// <summary>
		/// Returns the JNI class handle held by the shared peer table, so every caller sees the
		/// same resolved class.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the shared table to the base class so member lookups resolve against this Java
		/// class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the same class handle as class_ref.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether this wrapper takes ownership of
		/// that reference or leaves it with the caller.
		/// </summary>
		internal Session (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Created once per type, and every constructor and property below invokes through it.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/models/Session", typeof (Session));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/constructor[@name='Session' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe Session () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java peer is already attached, so a second Java object is not
			// made.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			// Creation takes two steps around SetHandle, so the finishing step already sees this
			// wrapper bound to the new handle.
			var __return = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
			SetHandle (__return.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		public unsafe string ClientId {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='getClientId' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getClientId", "()Ljava/lang/String;", "")]
			get {
				// The id joins the Java method name to its JNI signature, and the table finds the
				// method by that id.
				const string __id = "getClientId.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// GetString converts the returned Java string and releases its local reference; a
				// null Java result becomes null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='setClientId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("setClientId", "(Ljava/lang/String;)V", "")]
			set {
				// NewString makes a local Java string reference, and a null value stays a null
				// reference.
				IntPtr native_value = JNIEnv.NewString (value);
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				const string __id = "setClientId.(Ljava/lang/String;)V";
				try {
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					// Runs even if the Java call throws, so repeated sets do not leak local
					// references.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Read-only: the Java side exposes only a getter for this flag.
		/// </summary>
		public unsafe bool IsAvailable {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='isAvailable' and count(parameter)=0]"
			[global::Android.Runtime.Register ("isAvailable", "()Z", "")]
			get {
				const string __id = "isAvailable.()Z";

				// A boolean result comes back as a managed bool, with no reference to release.
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
				return __rm;
			}
		}

		public unsafe bool LogEverything {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='getLogEverything' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getLogEverything", "()Z", "")]
			get {
				const string __id = "getLogEverything.()Z";

				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='setLogEverything' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("setLogEverything", "(Z)V", "")]
			set {
				const string __id = "setLogEverything.(Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A boolean argument needs no Java object, so unlike the string setters there is
				// nothing to free afterward.
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// A separate flag from LogEverything, backed by its own getter and setter pair on the Java
		/// object.
		/// </summary>
		public unsafe bool LoggingEnabled {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='getLoggingEnabled' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getLoggingEnabled", "()Z", "")]
			get {
				const string __id = "getLoggingEnabled.()Z";

				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
				return __rm;
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='setLoggingEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[global::Android.Runtime.Register ("setLoggingEnabled", "(Z)V", "")]
			set {
				const string __id = "setLoggingEnabled.(Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		public unsafe string Message {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='getMessage' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMessage", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getMessage.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Same conversion as ClientId: the local reference is released and null maps to
				// null.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk.models']/class[@name='Session']/method[@name='setMessage' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("setMessage", "(Ljava/lang/String;)V", "")]
			set {
				// Follows the same allocate, call, and delete order as the ClientId setter.
				IntPtr native_value = JNIEnv.NewString (value);
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				const string __id = "setMessage.(Ljava/lang/String;)V";
				try {
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

	}
}
