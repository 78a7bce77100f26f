/*
 * Gives the Java ServiceEndpointsBuilder class, whose build method is abstract on the managed
 * side, a concrete managed type, so a Java object of that class can be wrapped and used through
 * the managed base type. Build forwards to the Java object's own implementation.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Launchdarkly.Sdk.Android.Integrations {
	[global::Android.Runtime.Register ("com/launchdarkly/sdk/android/integrations/ServiceEndpointsBuilder", DoNotGenerateAcw=true)]
	internal class ServiceEndpointsBuilderInvoker : global::Com.Launchdarkly.Sdk.Android.Integrations.ServiceEndpointsBuilder {

		/// <summary>
		/// Peer metadata keyed by the Java class; its InstanceMethods resolve and invoke build.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/sdk/android/integrations/ServiceEndpointsBuilder", typeof (ServiceEndpointsBuilderInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsableAttribute (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public ServiceEndpointsBuilderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>Creates an immutable <c>ServiceEndpoints</c> instance.</summary>
		/// <returns>The configured <c>ServiceEndpoints</c> object.</returns>
		[global::Android.Runtime.Register ("build", "()Lcom/launchdarkly/sdk/android/subsystems/ServiceEndpoints;", "GetBuildHandler")]
		public override unsafe global::Com.Launchdarkly.Sdk.Android.Subsystems.ServiceEndpoints Build ()
		{
			const string __id = "build.()Lcom/launchdarkly/sdk/android/subsystems/ServiceEndpoints;";
			// The id is the method name and JNI signature joined by a dot.
			// InvokeAbstractObjectMethod dispatches to the Java object's implementation, and
			// TransferLocalRef lets the returned wrapper own the result reference.
			return global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Sdk.Android.Subsystems.ServiceEndpoints> (_members.InstanceMethods.InvokeAbstractObjectMethod (
					__id, this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
		}

	}
}
