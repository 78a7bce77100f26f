/*
 * Exposes the Java class com/sydevik/androidsdk/helpers/NsdWrapper to C# as a managed peer with
 * one void method, a, taking an int and a boolean, surfaced as Configure. Outgoing calls pack both
 * arguments into a stack-allocated JNI argument array and invoke a virtually through the shared
 * _members table. Incoming Java calls reach n_A_IZ through the delegate that GetA_IZHandler
 * caches, which finds the managed peer and forwards both values to Configure.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Sydevik.Androidsdk.Helpers {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.sydevik.androidsdk.helpers']/class[@name='NsdWrapper']"
	[global::Android.Runtime.Register ("com/sydevik/androidsdk/helpers/NsdWrapper", DoNotGenerateAcw=true)]
	public class NsdWrapper : global::Java.Lang.Object {
		/// <summary>
		/// Gives the JNI class handle from _members, so it works before any instance exists.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// This simulates 'abstract' for constructor preservation.
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:Using member 'System.Delegate.DynamicInvoke(Object[])' which has 'RequiresUnreferencedCodeAttribute' can break functionality when trimming application code. Method used to marshal managed methods when using runtime marshalling.", Justification = "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL3050:Using member 'System.Delegate.DynamicInvoke(Object[])' which requires dynamic code can break functionality when AOT compiling. Method used to marshal managed methods when using runtime marshalling.", Justification = "")]
		protected NsdWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Both threshold members read the binding held in _members. The class name given there
		/// must match the Register attribute, or methods would be resolved on the wrong Java class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sydevik.androidsdk.helpers']/class[@name='NsdWrapper']/method[@name='a' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
		[Register ("a", "(IZ)V", "GetA_IZHandler")]
		public virtual unsafe void Configure (int p0, bool p1)
		{
			const string __id = "a.(IZ)V";
			try {
				// The two slots live on the stack and are gone when the method returns. Slot 0
				// carries p0 and slot 1 carries p1, matching the order in (IZ).
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		static Delegate cb_a_IZ;

		static Delegate GetA_IZHandler ()
		{
			// The cast to Action<IntPtr, IntPtr, int, bool> fixes the shape the native call must
			// have: env, object, then the int and the boolean. The delegate is created once and
			// reused afterwards.
			if (cb_a_IZ == null)
				cb_a_IZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, bool>)n_A_IZ);
			return cb_a_IZ;
		}

		static void n_A_IZ (IntPtr jnienv, IntPtr native__this, int p0, bool p1)
		{
			// DoNotTransfer keeps the caller's ownership of native__this, so looking up the peer
			// does not release the Java reference.
			global::Com.Sydevik.Androidsdk.Helpers.NsdWrapper __this = global::Java.Lang.Object.GetObject<global::Com.Sydevik.Androidsdk.Helpers.NsdWrapper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Configure (p0, p1);
		}

		/// <summary>
		/// The class name here must equal the one in the Register attribute, since the runtime uses
		/// it to find the Java class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/sydevik/androidsdk/helpers/NsdWrapper", typeof (NsdWrapper));
	}
}
