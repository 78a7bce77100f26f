/*
 * Exposes a Java HTTP data source factory class to C# by wrapping a Java object handle and
 * forwarding calls through JNI. Every public constructor follows the same path. It returns early
 * if a Java handle already exists. Otherwise it packs its arguments into a stack-allocated JNI
 * argument array in the order of its signature string, creates the Java instance, takes ownership
 * of the returned local reference, then finishes construction. The constructors differ only in
 * which of the engine wrapper, executor, transfer listener, timeouts, redirect flag, fallback
 * factory or user agent they pass. All lookups go through one static peer-members table keyed by
 * the Java class name, and the single method override forwards request properties to Java and
 * wraps the data source it returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2.Ext.Cronet {
	/// <summary>
	/// Binds this managed class to the named Java class; DoNotGenerateAcw means no separate Java
	/// callable wrapper is produced for it, so the Java class itself must already exist at run
	/// time.
	/// </summary>
	[global::Android.Runtime.RegisterAttribute ("com/google/android/exoplayer2/ext/cronet/CronetDataSourceFactory", DoNotGenerateAcw = true)]
	public sealed class CronetDataSourceFactory : global::Com.Google.Android.Exoplayer2.Upstream.HttpDataSourceBaseFactory {

		/// <summary>
		/// Hides the base class's class_ref with the Java class handle resolved for this type
		/// through _members, so code asking for this class gets the factory's own Java class rather
		/// than the base factory's.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Points the interop runtime at this type's own member table, so constructor and method
		/// lookups resolve against this factory's Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType hand the binding base this type's Java class handle and
		/// managed type, so the base's interop logic works with this class rather than the base
		/// factory's.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object rather than creating one; transfer tells the base whether
		/// this wrapper takes ownership of javaReference.
		/// </summary>
		internal CronetDataSourceFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Shared by every member below: members are resolved by their JNI signature strings, so
		/// each __id must match the Java declaration exactly or the lookup fails when that member
		/// runs.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/exoplayer2/ext/cronet/CronetDataSourceFactory", typeof (CronetDataSourceFactory));
		/// <summary>
		/// Default connection timeout in milliseconds: 8000 ms is 8 seconds. As a C# const, the
		/// value is copied into calling assemblies when they compile.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("DEFAULT_CONNECT_TIMEOUT_MILLIS")]
		public const int DefaultConnectTimeoutMillis = (int) 8000;
		/// <summary>
		/// Default read timeout, also 8000 ms (8 seconds), mirroring the Java field named in the
		/// attribute.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("DEFAULT_READ_TIMEOUT_MILLIS")]
		public const int DefaultReadTimeoutMillis = (int) 8000;
		/// <summary>
		/// Creates a Java factory from an engine wrapper, an executor and a fallback factory,
		/// passing no listener, timeouts or user agent.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactory fallbackFactory)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If the base constructor left a Java handle on this object, a Java instance is
			// already bound, so no second instance is created.
			if (Handle != IntPtr.Zero)
				return;

			// JNI constructor signature: the three L...; entries are the parameter classes in
			// order and V is the void return; it must agree with __args position by position.
			const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V";
			// The arguments live on the stack for this call only; the array length, 3, equals the
			// parameter count in the signature.
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			// Each reference argument passes its Java handle, or IntPtr.Zero for a C# null, which
			// reaches Java as a null reference.
			__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
			__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
			__args [2] = new JniArgumentValue ((fallbackFactory == null) ? IntPtr.Zero : ((global::Java.Lang.Object) fallbackFactory).Handle);
			// StartCreateInstance returns a local reference to a new Java object for this runtime
			// type. FinishCreateInstance then completes construction with the same signature and
			// arguments, so both calls must use the identical __id and __args.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			// TransferLocalRef hands the local reference to this wrapper, which takes it over; the
			// reference must not be used or deleted separately after this line.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Same steps as above with a transfer listener inserted before the fallback factory,
		/// giving four arguments in signature order: engine, executor, listener, factory.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;Lcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, global::Com.Google.Android.Exoplayer2.Upstream.ITransferListener transferListener, global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactory fallbackFactory)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;Lcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [4];
			__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
			__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
			__args [2] = new JniArgumentValue ((transferListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) transferListener).Handle);
			__args [3] = new JniArgumentValue ((fallbackFactory == null) ? IntPtr.Zero : ((global::Java.Lang.Object) fallbackFactory).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Adds explicit timeouts and a redirect flag. In the signature, IIZ is int, int, boolean,
		/// so __args 3 to 5 carry connectTimeoutMs, readTimeoutMs and resetTimeoutOnRedirects.
		/// Swapping the two timeouts would still pass every type check yet set the wrong limits.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;IIZLcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, global::Com.Google.Android.Exoplayer2.Upstream.ITransferListener transferListener, int connectTimeoutMs, int readTimeoutMs, bool resetTimeoutOnRedirects, global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactory fallbackFactory)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;IIZLcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [7];
			__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
			__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
			__args [2] = new JniArgumentValue ((transferListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) transferListener).Handle);
			// Primitive values go into the array directly, with no handle lookup and nothing to
			// release afterwards.
			__args [3] = new JniArgumentValue (connectTimeoutMs);
			__args [4] = new JniArgumentValue (readTimeoutMs);
			__args [5] = new JniArgumentValue (resetTimeoutOnRedirects);
			__args [6] = new JniArgumentValue ((fallbackFactory == null) ? IntPtr.Zero : ((global::Java.Lang.Object) fallbackFactory).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Takes a user agent string in place of the fallback factory. The managed string must
		/// first become a Java string, which adds a cleanup step.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;IIZLjava/lang/String;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, global::Com.Google.Android.Exoplayer2.Upstream.ITransferListener transferListener, int connectTimeoutMs, int readTimeoutMs, bool resetTimeoutOnRedirects, string userAgent)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// Creates a JNI local reference to a new Java string holding userAgent. It is created
			// before the try, so the finally only deletes a reference that exists.
			IntPtr native_userAgent = JNIEnv.NewString (userAgent);
			try {
				const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;IIZLjava/lang/String;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [7];
				__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
				__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
				__args [2] = new JniArgumentValue ((transferListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) transferListener).Handle);
				__args [3] = new JniArgumentValue (connectTimeoutMs);
				__args [4] = new JniArgumentValue (readTimeoutMs);
				__args [5] = new JniArgumentValue (resetTimeoutOnRedirects);
				__args [6] = new JniArgumentValue (native_userAgent);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Runs whether construction succeeded or threw, releasing the string's local
				// reference. Under JNI rules, deleting this local reference does not take away any
				// reference the Java side holds of its own.
				JNIEnv.DeleteLocalRef (native_userAgent);
			}
		}

		/// <summary>
		/// Listener and user agent only; no timeout or redirect arguments are passed, so the
		/// signature has four parameters.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;Ljava/lang/String;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, global::Com.Google.Android.Exoplayer2.Upstream.ITransferListener transferListener, string userAgent)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_userAgent = JNIEnv.NewString (userAgent);
			try {
				const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Lcom/google/android/exoplayer2/upstream/TransferListener;Ljava/lang/String;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
				__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
				__args [2] = new JniArgumentValue ((transferListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) transferListener).Handle);
				__args [3] = new JniArgumentValue (native_userAgent);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_userAgent);
			}
		}

		/// <summary>
		/// Timeouts, redirect flag and fallback factory without a listener. Compared with the
		/// seven-argument form, every index after the executor shifts down by one, so IIZ occupies
		/// __args 2 to 4.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;IIZLcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, int connectTimeoutMs, int readTimeoutMs, bool resetTimeoutOnRedirects, global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactory fallbackFactory)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;IIZLcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
			__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
			__args [2] = new JniArgumentValue (connectTimeoutMs);
			__args [3] = new JniArgumentValue (readTimeoutMs);
			__args [4] = new JniArgumentValue (resetTimeoutOnRedirects);
			__args [5] = new JniArgumentValue ((fallbackFactory == null) ? IntPtr.Zero : ((global::Java.Lang.Object) fallbackFactory).Handle);
			var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Same as the previous constructor but ending in a user agent string, whose local
		/// reference is released in finally.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;IIZLjava/lang/String;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, int connectTimeoutMs, int readTimeoutMs, bool resetTimeoutOnRedirects, string userAgent)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_userAgent = JNIEnv.NewString (userAgent);
			try {
				const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;IIZLjava/lang/String;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
				__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
				__args [2] = new JniArgumentValue (connectTimeoutMs);
				__args [3] = new JniArgumentValue (readTimeoutMs);
				__args [4] = new JniArgumentValue (resetTimeoutOnRedirects);
				__args [5] = new JniArgumentValue (native_userAgent);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_userAgent);
			}
		}

		/// <summary>
		/// Smallest user agent form: engine, executor and user agent, three arguments in that
		/// order.
		/// </summary>
		[global::Android.Runtime.Register (".ctor", "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Ljava/lang/String;)V", "")]
		public unsafe CronetDataSourceFactory (global::Com.Google.Android.Exoplayer2.Ext.Cronet.CronetEngineWrapper cronetEngineWrapper, global::Java.Util.Concurrent.IExecutor executor, string userAgent)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			IntPtr native_userAgent = JNIEnv.NewString (userAgent);
			try {
				const string __id = "(Lcom/google/android/exoplayer2/ext/cronet/CronetEngineWrapper;Ljava/util/concurrent/Executor;Ljava/lang/String;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((cronetEngineWrapper == null) ? IntPtr.Zero : ((global::Java.Lang.Object) cronetEngineWrapper).Handle);
				__args [1] = new JniArgumentValue ((executor == null) ? IntPtr.Zero : ((global::Java.Lang.Object) executor).Handle);
				__args [2] = new JniArgumentValue (native_userAgent);
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_userAgent);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.ext.cronet']/class[@name='CronetDataSourceFactory']/method[@name='createDataSourceInternal' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.upstream.HttpDataSource.RequestProperties']]"
		[global::Android.Runtime.Register ("createDataSourceInternal", "(Lcom/google/android/exoplayer2/upstream/HttpDataSource$RequestProperties;)Lcom/google/android/exoplayer2/upstream/HttpDataSource;", "")]
		protected override unsafe global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSource CreateDataSourceInternal (global::Com.Google.Android.Exoplayer2.Upstream.HttpDataSourceRequestProperties defaultRequestProperties)
		{
				// The method is resolved by name plus signature: it takes a RequestProperties and
				// returns an HttpDataSource.
				const string __id = "createDataSourceInternal.(Lcom/google/android/exoplayer2/upstream/HttpDataSource$RequestProperties;)Lcom/google/android/exoplayer2/upstream/HttpDataSource;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null defaultRequestProperties is sent to Java as a null reference.
			__args [0] = new JniArgumentValue ((defaultRequestProperties == null) ? IntPtr.Zero : ((global::Java.Lang.Object) defaultRequestProperties).Handle);
			// InvokeAbstractObjectMethod calls the Java method through virtual dispatch, so the
			// Java class's own implementation runs. The returned local reference is wrapped as an
			// IHttpDataSource, and TransferLocalRef moves its ownership to that wrapper.
			return global::Java.Lang.Object.GetObject<global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSource> (_members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __args).Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
