/*
 * Exposes the Java class com/sydevik/androidsdk/helpers/X to C# and forwards one static call, a,
 * which takes a Context, two strings, three SydeVikCallback objects and six ints. Initialize turns
 * each managed argument into a JNI value in signature order and invokes a statically through the
 * shared _members table. It then deletes the temporary string references and keeps the passed Java
 * objects reachable until the call has returned. No instance or callback delegate is involved,
 * because the method is static and its Register attribute names no connector.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Sydevik.Androidsdk.Helpers {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.sydevik.androidsdk.helpers']/class[@name='x']"
	[global::Android.Runtime.Register ("com/sydevik/androidsdk/helpers/X", DoNotGenerateAcw=true)]
	public class SdkInitializer : global::Java.Lang.Object {
		/// <summary>
		/// Returns the JNI class handle from the static _members table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		// This simulates 'abstract' for constructor preservation.
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:Using member 'System.Delegate.DynamicInvoke(Object[])' which has 'RequiresUnreferencedCodeAttribute' can break functionality when trimming application code. Method used to marshal managed methods when using runtime marshalling.", Justification = "")]
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL3050:Using member 'System.Delegate.DynamicInvoke(Object[])' which requires dynamic code can break functionality when AOT compiling. Method used to marshal managed methods when using runtime marshalling.", Justification = "")]
		protected SdkInitializer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Shared by every instance, so the lookup for the static a happens against one cached set.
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

		// Metadata.xml XPath method reference: path="/api/package[@name='com.sydevik.androidsdk.helpers']/class[@name='x']/method[@name='a' and count(parameter)=12 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='int'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='com.sydevik.androidsdk.SydeVikCallback'] and parameter[6][@type='com.sydevik.androidsdk.SydeVikCallback'] and parameter[7][@type='int'] and parameter[8][@type='int'] and parameter[9][@type='int'] and parameter[10][@type='int'] and parameter[11][@type='int'] and parameter[12][@type='com.sydevik.androidsdk.SydeVikCallback']]"
		[Register ("a", "(Landroid/content/Context;Ljava/lang/String;ILjava/lang/String;Lcom/sydevik/androidsdk/SydeVikCallback;Lcom/sydevik/androidsdk/SydeVikCallback;IIIIILcom/sydevik/androidsdk/SydeVikCallback;)V", "")]
		public static unsafe void Initialize (global::Android.Content.Context p0, string p1, int p2, string p3, global::Com.Sydevik.Androidsdk.SydeVikCallback p4, global::Com.Sydevik.Androidsdk.SydeVikCallback p5, int p6, int p7, int p8, int p9, int p10, global::Com.Sydevik.Androidsdk.SydeVikCallback p11)
		{
			// Both strings are converted to local JNI references before the try block, so the
			// finally block can delete them even if the Java call throws.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			const string __id = "a.(Landroid/content/Context;Ljava/lang/String;ILjava/lang/String;Lcom/sydevik/androidsdk/SydeVikCallback;Lcom/sydevik/androidsdk/SydeVikCallback;IIIIILcom/sydevik/androidsdk/SydeVikCallback;)V";
			try {
				// There are twelve slots, and each index must match the position in the signature.
				// For example, index 4 is the first SydeVikCallback and index 11 is the last.
				JniArgumentValue* __args = stackalloc JniArgumentValue [12];
				// A null Context or callback is sent as IntPtr.Zero. Otherwise the existing JNI
				// handle of the wrapper is passed as it is.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				// The int slots take their values directly. For example, p2 goes in slot 2, and p6
				// through p10 fill slots 6 to 10, between the second callback and the last.
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (native_p3);
				__args [4] = new JniArgumentValue ((p4 == null) ? IntPtr.Zero : p4.Handle);
				__args [5] = new JniArgumentValue ((p5 == null) ? IntPtr.Zero : p5.Handle);
				__args [6] = new JniArgumentValue (p6);
				__args [7] = new JniArgumentValue (p7);
				__args [8] = new JniArgumentValue (p8);
				__args [9] = new JniArgumentValue (p9);
				__args [10] = new JniArgumentValue (p10);
				__args [11] = new JniArgumentValue ((p11 == null) ? IntPtr.Zero : p11.Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Deleting these local references keeps the JNI local reference table from filling
				// up if Initialize is called many times on a thread that stays in managed code.
				JNIEnv.DeleteLocalRef (native_p1);
				JNIEnv.DeleteLocalRef (native_p3);
				// Each KeepAlive holds a wrapper reachable until this point. Without it, the
				// garbage collector could collect the Context or a callback, and its handle with
				// it, while Java was still using the raw handle taken from it.
				GC.KeepAlive (p0);
				GC.KeepAlive (p4);
				GC.KeepAlive (p5);
				GC.KeepAlive (p11);
			}
		}

		/// <summary>
		/// Binds this type to the Java class named in the Register attribute. Class handles and the
		/// lookup of the static method come from here.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/sydevik/androidsdk/helpers/X", typeof (SdkInitializer));
	}
}
