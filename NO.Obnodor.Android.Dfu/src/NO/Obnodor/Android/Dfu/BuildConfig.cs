/*
 * Exposes a Java class's build settings to .NET code. The string settings are copied in as C#
 * compile-time constants, while Debug is read from the Java static boolean field each time it is
 * accessed. The static _members table resolves the Java class by its JNI name, and class_ref,
 * JniPeerMembers, ThresholdClass, ThresholdType, Debug and the public constructor all work through
 * it. The public constructor creates a fresh Java instance, and the internal one wraps a Java
 * reference that already exists.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace NO.Obnodor.Android.Dfu {
	// Metadata.xml XPath class reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("no/obnodor/android/dfu/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {


		// Metadata.xml XPath field reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[global::Android.Runtime.Register ("BUILD_TYPE")]
		public const string BuildType = (string) "debug";

		// Metadata.xml XPath field reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[global::Android.Runtime.Register ("DEBUG")]
		public static bool Debug {
			get {
				// The id pairs the field name with its JNI type letter Z, which means boolean, so
				// the lookup finds the static boolean field of that name.
				const string __id = "DEBUG.Z";

			// The value is read from Java on every get rather than cached, so it always matches
			// the Java class that is loaded at run time.
			var __v = _members.StaticFields.GetBooleanValue (__id);
				return __v;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='BuildConfig']/field[@name='LIBRARY_PACKAGE_NAME']"
		[global::Android.Runtime.Register ("LIBRARY_PACKAGE_NAME")]
		public const string LibraryPackageName = (string) "no.obnodor.android.dfu";

		// Metadata.xml XPath field reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[global::Android.Runtime.Register ("VERSION_CODE")]
		public const string VersionCode = (string) "232711";

		// Metadata.xml XPath field reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[global::Android.Runtime.Register ("VERSION_NAME")]
		public const string VersionName = (string) "debug";

		/// <summary>
		/// Gives the handle of the resolved Java class. This is the same handle that ThresholdClass
		/// returns.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Unintentional.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Unintentional.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Style", "IDE1006:Naming Styles", Justification = "Unintentional.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference. The transfer value decides whether this wrapper takes
		/// ownership of that reference or leaves it with the caller.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	

		/// <summary>
		/// Built once, when the type is initialised. Every member that reads fields, finds the
		/// class or creates instances depends on this lookup by JNI class name.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("no/obnodor/android/dfu/BuildConfig", typeof (BuildConfig));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, a Java peer exists and no second Java object is created.
			if (Handle != IntPtr.Zero)
				return;
	
			// The Java object is created for the runtime type, so the handle fits this instance
			// even when a subclass is being built.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// TransferLocalRef makes this wrapper take over the local reference that the creation
			// step returned.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// This runs the no-argument Java constructor, after the handle has been bound to this
			// wrapper.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

	}
}
