/*
 * Wraps a Java media source factory so managed code can create it and call it through JNI. Each of
 * the four public constructors creates the Java object from one argument set and binds the new
 * reference to this wrapper. Every other method follows the same steps: pack the arguments into a
 * stack-allocated JNI argument array, invoke the Java method named by a signature string, then
 * wrap the returned reference. All of them resolve their JNI IDs through the shared peer member
 * table in _members. The setters return the Java factory so calls can be chained, and
 * CreateMediaSource passes a media item to the Java object and wraps the media source it returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2.Source {

	/// <java-name>
	/// com/google/android/exoplayer2/source/DefaultMediaSourceFactory
	/// </java-name>
	[global::Android.Runtime.Register("com/google/android/exoplayer2/source/DefaultMediaSourceFactory", DoNotGenerateAcw = true)]
	public sealed partial class DefaultMediaSourceFactory : global::Java.Lang.Object, global::Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory {

		/// <summary>
		/// Peer member table bound to the Java class name and this managed type; every constructor
		/// and method resolves its JNI IDs through it, so the name string must match the Java class
		/// exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers("com/google/android/exoplayer2/source/DefaultMediaSourceFactory", typeof(DefaultMediaSourceFactory));

		/// <summary>
		/// Raw handle to the Java class, read from the peer member table rather than looked up
		/// again.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Exposes the same shared member table to the base class, hidden from the debugger and
		/// editor because callers never need it.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Returns the Java class handle, and the next property returns the managed type, that this
		/// wrapper is bound to; the base object uses them when it resolves calls against this
		/// class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference instead of creating a new object; transfer decides
		/// whether this wrapper takes ownership of the reference or leaves it with the caller.
		/// </summary>
		internal DefaultMediaSourceFactory(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) {
		}

		/// <java-name>
		/// DefaultMediaSourceFactory
		/// </java-name>
		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe DefaultMediaSourceFactory(global::Android.Content.Context context) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			// The signature picks the Java constructor taking a Context; it must agree in count
			// and type with the argument array built below.
			const global::System.String __id = "(Landroid/content/Context;)V";
			// A non-zero handle means a Java object is already bound to this wrapper, so no second
			// object is created.
			if (Handle != IntPtr.Zero)
				return;
			try {
				// One stack slot for the Context; the array lives only for the duration of this
				// call.
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				// A null context is passed as a null Java reference rather than rejected here.
				__args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				// StartCreateInstance returns a local reference to the new Java object. SetHandle
				// takes ownership of that reference and binds it to this wrapper, and
				// FinishCreateInstance completes construction with the same signature and
				// arguments. The handle must be set between the two calls, so the three steps keep
				// this order.
				JniObjectReference __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, __args);
			} finally {
				// Keeps the managed context reachable until the Java call has returned, since only
				// its raw handle went into the argument array and collecting the wrapper early
				// could release that handle.
				GC.KeepAlive(context);
			}
		}

		/// <java-name>
		/// DefaultMediaSourceFactory
		/// </java-name>
		[global::Android.Runtime.Register(".ctor", "(Landroid/content/Context;Lcom/google/android/exoplayer2/extractor/ExtractorsFactory;" +
			")V", "")]
		public unsafe DefaultMediaSourceFactory(global::Android.Content.Context context, global::Com.Google.Android.Exoplayer2.Extractor.IExtractorsFactory extractorsFactory) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			// Same construction steps as the Context-only constructor, with a second slot for the
			// extractors factory.
			const global::System.String __id = "(Landroid/content/Context;Lcom/google/android/exoplayer2/extractor/ExtractorsFactory;)V";
			if (Handle != IntPtr.Zero)
				return;
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
				// Interface arguments are cast to Java.Lang.Object to reach their handle; null
				// becomes a null Java reference.
				__args[1] = new JniArgumentValue(extractorsFactory == null ? IntPtr.Zero : ((global::Java.Lang.Object)extractorsFactory).Handle);
				JniObjectReference __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, __args);
			} finally {
				// Both arguments stay reachable until the Java constructor has run, for the same
				// reason as in the other constructors.
				GC.KeepAlive(context);
				GC.KeepAlive(extractorsFactory);
			}
		}

		/// <java-name>
		/// DefaultMediaSourceFactory
		/// </java-name>
		[global::Android.Runtime.Register(".ctor", "(Lcom/google/android/exoplayer2/upstream/DataSource$Factory;)V", "")]
		public unsafe DefaultMediaSourceFactory(global::Com.Google.Android.Exoplayer2.Upstream.IDataSourceFactory dataSourceFactory) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			// Selects the Java constructor that takes a data source factory instead of a Context.
			const global::System.String __id = "(Lcom/google/android/exoplayer2/upstream/DataSource$Factory;)V";
			if (Handle != IntPtr.Zero)
				return;
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				// The data source factory is passed by its Java handle, or as null.
				__args[0] = new JniArgumentValue(dataSourceFactory == null ? IntPtr.Zero : ((global::Java.Lang.Object)dataSourceFactory).Handle);
				JniObjectReference __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, __args);
			} finally {
				GC.KeepAlive(dataSourceFactory);
			}
		}

		/// <java-name>
		/// DefaultMediaSourceFactory
		/// </java-name>
		[global::Android.Runtime.Register(".ctor", "(Lcom/google/android/exoplayer2/upstream/DataSource$Factory;Lcom/google/android/ex" +
			"oplayer2/extractor/ExtractorsFactory;)V", "")]
		public unsafe DefaultMediaSourceFactory(global::Com.Google.Android.Exoplayer2.Upstream.IDataSourceFactory dataSourceFactory, global::Com.Google.Android.Exoplayer2.Extractor.IExtractorsFactory extractorsFactory) : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
			// Data source factory first, extractors factory second, in the order the signature
			// lists them.
			const global::System.String __id = "(Lcom/google/android/exoplayer2/upstream/DataSource$Factory;Lcom/google/android/exoplayer2/extractor/ExtractorsFactory;)V";
			if (Handle != IntPtr.Zero)
				return;
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[2];
				__args[0] = new JniArgumentValue(dataSourceFactory == null ? IntPtr.Zero : ((global::Java.Lang.Object)dataSourceFactory).Handle);
				__args[1] = new JniArgumentValue(extractorsFactory == null ? IntPtr.Zero : ((global::Java.Lang.Object)extractorsFactory).Handle);
				JniObjectReference __r = _members.InstanceMethods.StartCreateInstance(__id, GetType(), __args);
				SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance(__id, this, __args);
			} finally {
				GC.KeepAlive(dataSourceFactory);
				GC.KeepAlive(extractorsFactory);
			}
		}

		/// <java-name>
		/// createMediaSource
		/// </java-name>
		[global::Android.Runtime.Register("createMediaSource", "(Lcom/google/android/exoplayer2/MediaItem;)Lcom/google/android/exoplayer2/" +
			"source/MediaSource;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.IMediaSource CreateMediaSource(global::Com.Google.Android.Exoplayer2.MediaItem mediaItem) {
			// Hands the media item to the Java object and returns the media source it builds,
			// wrapped as the managed interface.
			const global::System.String __id = "createMediaSource.(Lcom/google/android/exoplayer2/MediaItem;)Lcom/google/android/exoplayer2/source/MediaSource;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				// A null media item is passed as a null Java reference.
				__args[0] = new JniArgumentValue(mediaItem == null ? IntPtr.Zero : mediaItem.Handle);
				// The call is dispatched on the Java object itself, so the Java class's own
				// implementation runs.
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				// TransferLocalRef gives the returned local reference to the wrapper, which then
				// owns it and releases it later.
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.IMediaSource>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive(mediaItem);

			}
		}

		/// <java-name>
		/// getSupportedTypes
		/// </java-name>
		[global::Android.Runtime.Register("getSupportedTypes", "()[I", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.ContentType[] GetSupportedTypes() {
			// Takes no arguments, so null is passed instead of an argument array.
			const global::System.String __id = "getSupportedTypes.()[I";
			JniObjectReference __return = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, null);
			// The Java method returns an int array, which GetArray converts into a managed array
			// with ContentType elements while taking ownership of the local reference. For
			// example, a Java array of three ints becomes a three-element ContentType array.
			return (global::Com.Google.Android.Exoplayer2.ContentType[])JNIEnv.GetArray(__return.Handle, JniHandleOwnership.TransferLocalRef, typeof(global::Com.Google.Android.Exoplayer2.ContentType));
		}

		/// <java-name>
		/// setAdViewProvider
		/// </java-name>
		[global::Android.Runtime.Register("setAdViewProvider", "(Lcom/google/android/exoplayer2/source/ads/AdsLoader$AdViewProvider;)Lcom" +
			"/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetAdViewProvider(global::Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderAdViewProvider adViewProvider) {
			// Passes the ad view provider to Java and wraps the returned factory as
			// DefaultMediaSourceFactory, so further setters can be chained directly on the result.
			const global::System.String __id = "setAdViewProvider.(Lcom/google/android/exoplayer2/source/ads/AdsLoader$AdViewProvider;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(adViewProvider == null ? IntPtr.Zero : ((global::Java.Lang.Object)adViewProvider).Handle);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive(adViewProvider);

			}
		}

		/// <java-name>
		/// setAdsLoaderProvider
		/// </java-name>
		[global::Android.Runtime.Register("setAdsLoaderProvider", "(Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory$AdsLoaderPr" +
			"ovider;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetAdsLoaderProvider(global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory.IAdsLoaderProvider adsLoaderProvider) {
			// The ads loader provider is passed by its Java handle; a managed implementation of
			// IAdsLoaderProvider reaches Java through the invoker and handler declared with that
			// interface.
			const global::System.String __id = "setAdsLoaderProvider.(Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory$AdsLoaderProvider;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(adsLoaderProvider == null ? IntPtr.Zero : ((global::Java.Lang.Object)adsLoaderProvider).Handle);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive(adsLoaderProvider);

			}
		}

		/// <java-name>
		/// setDrmHttpDataSourceFactory
		/// </java-name>
		[global::Android.Runtime.Register("setDrmHttpDataSourceFactory", "(Lcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)Lcom" +
			"/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory SetDrmHttpDataSourceFactory(global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactory drmHttpDataSourceFactory) {
			// The Java method returns DefaultMediaSourceFactory, but this wrapper types the result
			// as IMediaSourceFactory. A caller must cast it back to reach setters declared only on
			// DefaultMediaSourceFactory.
			const global::System.String __id = "setDrmHttpDataSourceFactory.(Lcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(drmHttpDataSourceFactory == null ? IntPtr.Zero : ((global::Java.Lang.Object)drmHttpDataSourceFactory).Handle);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the HTTP data source factory wrapper alive until the Java call has
				// returned.
				GC.KeepAlive(drmHttpDataSourceFactory);

			}
		}

		/// <java-name>
		/// setDrmSessionManager
		/// </java-name>
		[global::Android.Runtime.Register("setDrmSessionManager", "(Lcom/google/android/exoplayer2/drm/DrmSessionManager;)Lcom/google/androi" +
			"d/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory SetDrmSessionManager(global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManager drmSessionManager) {
			// Same result typing as the DRM HTTP setter: the Java factory comes back as
			// IMediaSourceFactory.
			const global::System.String __id = "setDrmSessionManager.(Lcom/google/android/exoplayer2/drm/DrmSessionManager;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(drmSessionManager == null ? IntPtr.Zero : ((global::Java.Lang.Object)drmSessionManager).Handle);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive(drmSessionManager);

			}
		}

		/// <java-name>
		/// setDrmSessionManagerProvider
		/// </java-name>
		[global::Android.Runtime.Register("setDrmSessionManagerProvider", "(Lcom/google/android/exoplayer2/drm/DrmSessionManagerProvider;)Lcom" +
			"/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory SetDrmSessionManagerProvider(global::Com.Google.Android.Exoplayer2.Drm.IDrmSessionManagerProvider drmSessionManagerProvider) {
			// Passes the DRM session manager provider by its Java handle, or null, and returns the
			// factory typed as IMediaSourceFactory.
			const global::System.String __id = "setDrmSessionManagerProvider.(Lcom/google/android/exoplayer2/drm/DrmSessionManagerProvider;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(drmSessionManagerProvider == null ? IntPtr.Zero : ((global::Java.Lang.Object)drmSessionManagerProvider).Handle);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive(drmSessionManagerProvider);

			}
		}

		/// <java-name>
		/// setDrmUserAgent
		/// </java-name>
		[global::Android.Runtime.Register("setDrmUserAgent", "(Ljava/lang/String;)Lcom/google/android/exoplayer2/source/DefaultMediaSourc" +
			"eFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory SetDrmUserAgent(global::System.String userAgent) {
			// Unlike the object arguments, the string has no Java peer, so a new Java string is
			// created for the call.
			const global::System.String __id = "setDrmUserAgent.(Ljava/lang/String;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			// NewString yields a local reference that belongs to this method and to no wrapper.
			IntPtr native_userAgent = JNIEnv.NewString(userAgent);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(native_userAgent);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Deleted after the call because nothing else frees it; otherwise it would keep a
				// slot in the JNI local reference table until the native frame ends.
				JNIEnv.DeleteLocalRef(native_userAgent);
			}
		}

		/// <java-name>
		/// setLiveMaxOffsetMs
		/// </java-name>
		[global::Android.Runtime.Register("setLiveMaxOffsetMs", "(J)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetLiveMaxOffsetMs(long liveMaxOffsetMs) {
			// The long is passed by value, so no argument needs to be kept alive or freed, and
			// this method has no try/finally.
			const global::System.String __id = "setLiveMaxOffsetMs.(J)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(liveMaxOffsetMs);
			JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
			return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <java-name>
		/// setLiveMaxSpeed
		/// </java-name>
		[global::Android.Runtime.Register("setLiveMaxSpeed", "(F)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetLiveMaxSpeed(float maxSpeed) {
			// The speed travels as a JNI float, matching the F in the signature.
			const global::System.String __id = "setLiveMaxSpeed.(F)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(maxSpeed);
			JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
			return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <java-name>
		/// setLiveMinOffsetMs
		/// </java-name>
		[global::Android.Runtime.Register("setLiveMinOffsetMs", "(J)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetLiveMinOffsetMs(long liveMinOffsetMs) {
			// Same shape as the other long setters: one value slot, then the factory returned for
			// chaining.
			const global::System.String __id = "setLiveMinOffsetMs.(J)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(liveMinOffsetMs);
			JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
			return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <java-name>
		/// setLiveMinSpeed
		/// </java-name>
		[global::Android.Runtime.Register("setLiveMinSpeed", "(F)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetLiveMinSpeed(float minSpeed) {
			// Float argument passed by value, like the maximum speed setter.
			const global::System.String __id = "setLiveMinSpeed.(F)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(minSpeed);
			JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
			return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <java-name>
		/// setLiveTargetOffsetMs
		/// </java-name>
		[global::Android.Runtime.Register("setLiveTargetOffsetMs", "(J)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetLiveTargetOffsetMs(long liveTargetOffsetMs) {
			// Long argument passed by value; the Java factory is wrapped as
			// DefaultMediaSourceFactory on return.
			const global::System.String __id = "setLiveTargetOffsetMs.(J)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			JniArgumentValue* __args = stackalloc JniArgumentValue[1];
			__args[0] = new JniArgumentValue(liveTargetOffsetMs);
			JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
			return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
		}

		/// <java-name>
		/// setLoadErrorHandlingPolicy
		/// </java-name>
		[global::Android.Runtime.Register("setLoadErrorHandlingPolicy", "(Lcom/google/android/exoplayer2/upstream/LoadErrorHandlingPolicy;" +
			")Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;", "")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory SetLoadErrorHandlingPolicy(global::Com.Google.Android.Exoplayer2.Upstream.ILoadErrorHandlingPolicy loadErrorHandlingPolicy) {
			// Passes the load error handling policy by its Java handle and returns the factory
			// typed as IMediaSourceFactory.
			const global::System.String __id = "setLoadErrorHandlingPolicy.(Lcom/google/android/exoplayer2/upstream/LoadErrorHandlingPolicy;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(loadErrorHandlingPolicy == null ? IntPtr.Zero : ((global::Java.Lang.Object)loadErrorHandlingPolicy).Handle);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.IMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive(loadErrorHandlingPolicy);

			}
		}

		/// <java-name>
		/// setStreamKeys
		/// </java-name>
		[global::Android.Runtime.Register("setStreamKeys", "(Ljava/util/List;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFacto" +
			"ry;", "")]
		[global::System.Obsolete(@"deprecated")]
		public unsafe global::Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory SetStreamKeys(global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.Offline.StreamKey> streamKeys) {
			// Marked obsolete; it still forwards the list to the Java setter.
			const global::System.String __id = "setStreamKeys.(Ljava/util/List;)Lcom/google/android/exoplayer2/source/DefaultMediaSourceFactory;";
			// The managed list is converted into a Java list, yielding a local reference that this
			// method must free.
			IntPtr native_streamKeys = global::Android.Runtime.JavaList<global::Com.Google.Android.Exoplayer2.Offline.StreamKey>.ToLocalJniHandle (streamKeys);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue[1];
				__args[0] = new JniArgumentValue(native_streamKeys);
				JniObjectReference __ret = _members.InstanceMethods.InvokeAbstractObjectMethod(__id, this, __args);
				return global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.DefaultMediaSourceFactory>(__ret.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The managed list is kept reachable and the converted Java list is freed, both
				// only after the Java call has returned.
				global::System.GC.KeepAlive(streamKeys);
				JNIEnv.DeleteLocalRef (native_streamKeys);
			}
		}

	}
}
