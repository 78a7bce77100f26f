/*
 * Wraps a Java listener that has two callbacks: one takes a DfuState, the other takes an int. .NET
 * calls to OnStateChanged or OnUploadProgressChanged are sent to the Java methods through virtual
 * JNI calls. In the other direction, each Register attribute names a Get…Handler method. That
 * method lazily builds and caches a delegate to the matching n_ method. The n_ method turns the
 * raw JNI handles back into managed objects and calls the virtual C# method, so a .NET subclass
 * that overrides it receives the call.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace NO.Obnodor.Android.Dfu {
	// Metadata.xml XPath class reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='DfuListener']"
	[global::Android.Runtime.Register ("no/obnodor/android/dfu/DfuListener", DoNotGenerateAcw=true)]
	public class DfuListener : global::Java.Lang.Object {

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
		/// Protected so that subclasses can also be wrapped around an existing Java reference.
		/// </summary>
		protected DfuListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


		static readonly JniPeerMembers _members = new XAPeerMembers ("no/obnodor/android/dfu/DfuListener", typeof (DfuListener));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='DfuListener']/constructor[@name='DfuListener' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe DfuListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;
	
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Stays null until the handler getter is first called. After that, the same delegate is
		/// returned on every later request.
		/// </summary>
		static Delegate? cb_onStateChanged_Lno_obnodor_android_dfu_DfuState_;
#pragma warning disable 0169
		static Delegate GetOnStateChanged_Lno_obnodor_android_dfu_DfuState_Handler ()
		{
			if (cb_onStateChanged_Lno_obnodor_android_dfu_DfuState_ == null)
				cb_onStateChanged_Lno_obnodor_android_dfu_DfuState_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnStateChanged_Lno_obnodor_android_dfu_DfuState_);
			return cb_onStateChanged_Lno_obnodor_android_dfu_DfuState_;
		}

		/// <summary>
		/// Receives the JNI environment, the Java receiver and the DfuState reference.
		/// DoNotTransfer leaves those references with the caller, and the wrappers only look them
		/// up.
		/// </summary>
		static void n_OnStateChanged_Lno_obnodor_android_dfu_DfuState_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<NO.Obnodor.Android.Dfu.DfuListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<NO.Obnodor.Android.Dfu.DfuState> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			// The call goes through the virtual method, so an override in a .NET subclass handles
			// the event.
			__this.OnStateChanged (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// The third argument names the handler getter above. This is how the Java method
		/// onStateChanged is linked to n_OnStateChanged_Lno_obnodor_android_dfu_DfuState_.
		/// </summary>
		[global::Android.Runtime.Register ("onStateChanged", "(Lno/obnodor/android/dfu/DfuState;)V", "GetOnStateChanged_Lno_obnodor_android_dfu_DfuState_Handler")]
		public virtual unsafe void OnStateChanged (NO.Obnodor.Android.Dfu.DfuState? p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null state is passed to Java as a null reference (IntPtr.Zero).
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The method is found by a "name.signature" key, and the call is dispatched
				// virtually on the Java side.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("onStateChanged.(Lno/obnodor/android/dfu/DfuState;)V", this, __args);
			} finally {
				// Keeps p0 reachable until the Java call has returned, so its handle stays valid
				// while the call is in progress.
				global::System.GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// A lazily filled delegate cache for the progress callback, which works the same way as
		/// the state-changed cache.
		/// </summary>
		static Delegate? cb_onUploadProgressChanged_I;
#pragma warning disable 0169
		static Delegate GetOnUploadProgressChanged_IHandler ()
		{
			if (cb_onUploadProgressChanged_I == null)
				cb_onUploadProgressChanged_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnUploadProgressChanged_I);
			return cb_onUploadProgressChanged_I;
		}

		/// <summary>
		/// The int arrives by value, so only the receiver needs a lookup for its managed peer.
		/// </summary>
		static void n_OnUploadProgressChanged_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			var __this = global::Java.Lang.Object.GetObject<NO.Obnodor.Android.Dfu.DfuListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnUploadProgressChanged (p0);
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("onUploadProgressChanged", "(I)V", "GetOnUploadProgressChanged_IHandler")]
		public virtual unsafe void OnUploadProgressChanged (int p0)
		{
			// A stack array with one slot holds the int argument. No KeepAlive is needed because
			// no managed object is passed.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onUploadProgressChanged.(I)V", this, __args);
		}

	}
}
