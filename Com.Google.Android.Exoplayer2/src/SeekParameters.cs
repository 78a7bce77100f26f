/*
 * Wraps a Java SeekParameters class so that managed code can use it through JNI. Every member goes
 * through the shared _members table, which finds Java fields and methods by name and JNI type
 * signature; for example, "toleranceAfterUs.J" names a field of type long. The static properties
 * read Java static fields and turn each returned local reference into a managed peer. The instance
 * properties read and write two long fields on the underlying Java object, and
 * ResolveSeekPositionUs passes three longs to the Java method and returns its long result.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']"
	[global::Android.Runtime.Register("com/google/android/exoplayer2/SeekParameters", DoNotGenerateAcw = true)]
	public sealed class SeekParameters : global::Java.Lang.Object
	{
		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/field[@name='CLOSEST_SYNC']"
		[Register ("CLOSEST_SYNC")]
		public static global::Com.Google.Android.Exoplayer2.SeekParameters ClosestSync {
			get {
				// The value is fetched from the Java static field on every access and is not
				// cached. TransferLocalRef passes ownership of the returned local reference to the
				// managed wrapper, so the reference is not leaked.
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.SeekParameters>(_members.StaticFields.GetObjectValue ("CLOSEST_SYNC.Lcom/google/android/exoplayer2/SeekParameters;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/field[@name='DEFAULT']"
		[Register ("DEFAULT")]
		public static global::Com.Google.Android.Exoplayer2.SeekParameters Default {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.SeekParameters>(_members.StaticFields.GetObjectValue ("DEFAULT.Lcom/google/android/exoplayer2/SeekParameters;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/field[@name='EXACT']"
		[Register ("EXACT")]
		public static global::Com.Google.Android.Exoplayer2.SeekParameters Exact {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.SeekParameters>(_members.StaticFields.GetObjectValue ("EXACT.Lcom/google/android/exoplayer2/SeekParameters;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/field[@name='NEXT_SYNC']"
		[Register ("NEXT_SYNC")]
		public static global::Com.Google.Android.Exoplayer2.SeekParameters NextSync {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.SeekParameters>(_members.StaticFields.GetObjectValue ("NEXT_SYNC.Lcom/google/android/exoplayer2/SeekParameters;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/field[@name='PREVIOUS_SYNC']"
		[Register ("PREVIOUS_SYNC")]
		public static global::Com.Google.Android.Exoplayer2.SeekParameters PreviousSync {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.SeekParameters>(_members.StaticFields.GetObjectValue ("PREVIOUS_SYNC.Lcom/google/android/exoplayer2/SeekParameters;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/field[@name='toleranceAfterUs']"
		[Register ("toleranceAfterUs")]
		public long ToleranceAfterUs {
			get {
				const string __id = "toleranceAfterUs.J";
				// Reads the field directly from the Java object on each access, so the value is
				// whatever Java last stored there.
				var __v = _members.InstanceFields.GetInt64Value (__id, this);
				return __v;
			}
			set {
				const string __id = "toleranceAfterUs.J";
				// Writes straight into the Java object's field with no managed-side checks, so
				// Java code holding the same instance sees the new value.
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/field[@name='toleranceBeforeUs']"
		[Register ("toleranceBeforeUs")]
		public long ToleranceBeforeUs {
			get {
				// The "J" suffix in the id is the JNI signature for long; it must match the Java
				// field type or the field lookup fails.
				const string __id = "toleranceBeforeUs.J";
				var __v = _members.InstanceFields.GetInt64Value (__id, this);
				return __v;
			}
			set {
				const string __id = "toleranceBeforeUs.J";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		/// <summary>
		/// Hides the base member and returns the JNI class handle resolved by _members for this
		/// binding's Java class.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// This single static table is used by every member of the class. It caches field and
		/// method lookups for the class path given here, which must match the Java class name
		/// exactly.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/exoplayer2/SeekParameters", typeof (global::Com.Google.Android.Exoplayer2.SeekParameters));

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1822:MarkMembersAsStatic",
			Justification = "Conditional code generation for Xamarin.Android.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1822:MarkMembersAsStatic",
			Justification = "Conditional code generation for Xamarin.Android.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
#pragma warning disable CS0109
		protected override IntPtr ThresholdClass {
			// Reports this binding's Java class to the Java.Lang.Object base type, which pairs it
			// with ThresholdType below.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}
#pragma warning restore CS0109

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1822:MarkMembersAsStatic",
			Justification = "Conditional code generation for Xamarin.Android.")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
#pragma warning disable CS0109
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}
#pragma warning restore CS0109

		/// <summary>
		/// Wraps an existing Java reference without creating a new Java object; transfer decides
		/// whether the wrapper takes over ownership of the reference.
		/// </summary>
		internal SeekParameters (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/constructor[@name='SeekParameters' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='long']]"
		[Register (".ctor", "(JJ)V", "")]
		public unsafe SeekParameters (long toleranceBeforeUs, long toleranceAfterUs) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already set, no second Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			// The signature (JJ)V means two long parameters and a void return, which selects the
			// two-argument Java constructor.
			const string __id = "(JJ)V";
			try {
				var __p0 = new JniArgumentValue (toleranceBeforeUs);
				var __p1 = new JniArgumentValue (toleranceAfterUs);
				// The argument array lives on the stack, which is sound only because the JNI calls
				// below use it synchronously within this method.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2] { __p0, __p1 };
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// The new reference is bound to this wrapper between the two calls, so
				// FinishCreateInstance runs on an object that already has its handle.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/class[@name='SeekParameters']/method[@name='resolveSeekPositionUs' and count(parameter)=3 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='long']]"
		[Register ("resolveSeekPositionUs", "(JJJ)J", "")]
		public unsafe long ResolveSeekPositionUs (long positionUs, long firstSyncUs, long secondSyncUs)
		{
			// The signature (JJJ)J selects the Java overload that takes three longs and returns a
			// long.
			const string __id = "resolveSeekPositionUs.(JJJ)J";
			try {
				var __p0 = new JniArgumentValue (positionUs);
				var __p1 = new JniArgumentValue (firstSyncUs);
				var __p2 = new JniArgumentValue (secondSyncUs);
				JniArgumentValue* __args = stackalloc JniArgumentValue [3] { __p0, __p1, __p2 };
				// Forwards the three arguments in order to the method on this object's Java
				// instance, and returns the Java result without change.
				return _members.InstanceMethods.InvokeAbstractInt64Method (__id, this, __args);
			} finally {
			}
		}

	}
}
