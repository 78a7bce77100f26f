/*
 * Exposes the Java class com/sydevik/androidsdk/helpers/L to C# as a managed peer with one void,
 * no-argument method, b, surfaced as Notify. Calls from C# go out through the shared _members
 * table, which finds b by its name and JNI signature. Calls from Java come back through the
 * delegate that GetBHandler builds, which finds the managed peer for the Java object and runs
 * Notify on it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Sydevik.Androidsdk.Helpers {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.sydevik.androidsdk.helpers']/class[@name='l']"
	[global::Android.Runtime.Register ("com/sydevik/androidsdk/helpers/L", DoNotGenerateAcw=true)]
	public class Notifier : global::Java.Lang.Object {
		/// <summary>
		/// Returns the JNI class handle held by _members, so other code in the assembly can reach
		/// the Java class without an instance.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// This simulates 'abstract' for constructor preservation.
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:Using member 'System.Delegate.DynamicInvoke(Object[])' which has 'RequiresUnreferencedCodeAttribute' can break functionality when trimming application code. Method used to marshal managed methods when using runtime marshalling.", Justification = "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL3050:Using member 'System.Delegate.DynamicInvoke(Object[])' which requires dynamic code can break functionality when AOT compiling. Method used to marshal managed methods when using runtime marshalling.", Justification = "")]
		protected Notifier (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Every instance returns the same static table, so method lookups such as "b.()V" share
		/// one cache.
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

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sydevik.androidsdk.helpers']/class[@name='l']/method[@name='b' and count(parameter)=0]"
		[Register ("b", "()V", "GetBHandler")]
		public virtual unsafe void Notify ()
		{
			try {
				// Passes null for the argument pointer because ()V takes no arguments. The key
				// "b.()V" must match the Java method exactly, or the lookup fails at run time.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("b.()V", this, null);
			} finally {
			}
		}

		static Delegate cb_b;

		static Delegate GetBHandler ()
		{
			// The delegate is built on the first request and then reused, so the runtime is handed
			// the same delegate each time.
			if (cb_b == null)
				cb_b = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>)n_B);
			return cb_b;
		}

		static void n_B (IntPtr jnienv, IntPtr native__this)
		{
			// Java calls in with raw JNI pointers. DoNotTransfer leaves ownership of native__this
			// with the caller, so the wrapper found or created here does not free that reference.
			global::Com.Sydevik.Androidsdk.Helpers.Notifier __this = global::Java.Lang.Object.GetObject<global::Com.Sydevik.Androidsdk.Helpers.Notifier> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Notify ();
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/sydevik/androidsdk/helpers/L", typeof (Notifier));
	}
}
