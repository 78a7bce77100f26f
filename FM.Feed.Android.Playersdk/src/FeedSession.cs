/*
 * Exposes a Java session object to C# by forwarding each public constructor, property and method
 * through JNI to the Java class fm/feed/android/playersdk/FeedSession. Arguments are turned into
 * JNI handles, and results are wrapped back into managed types. Nine C# events share one listener
 * object: the first handler added for any of them creates an IEventListenerImplementor and
 * registers it once through AddEventListener, and later handlers are only attached to that
 * object's delegate fields. Each nested listener interface has an Invoker, which lets C# call a
 * Java implementation, and usually an Implementor, which lets Java call back into C# delegates.
 * Four methods take a Kotlin Continuation and return the raw suspend-function result instead of a
 * managed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession", DoNotGenerateAcw=true)]
	public sealed class FeedSession : global::Java.Lang.Object {
		/// <summary>
		/// Peer-member table for the Java FeedSession class. Every constructor, property and method
		/// below finds its Java method through this table, using an id of the form
		/// "name.signature", so the id strings must match the Java declarations exactly.
		/// </summary>
		internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession", typeof (FeedSession));

		/// <summary>
		/// Handle of the Java FeedSession class as held by the peer table, for other binding code
		/// in this assembly that needs the class reference.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this type's table makes the base Java.Lang.Object plumbing resolve members
		/// against the FeedSession Java class rather than java/lang/Object.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Class handle the base type compares against when it chooses between virtual and
		/// nonvirtual dispatch. It is the same class handle that class_ref returns.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Shared by all nine events below. EventHelper keeps the single IEventListenerImplementor
		/// here through a weak reference. It creates and registers a new one when this is null or
		/// its target has been collected, and reuses it otherwise, so AddEventListener runs once
		/// per live implementor rather than once per event.
		/// </summary>
		System.WeakReference weak_implementor_AddEventListener;

		/// <summary>
		/// Raised when Java calls cacheFilesAvailable on the registered shared listener. The Java
		/// list of CacheInfo reaches handlers wrapped in CacheFilesAvailableEventArgs.
		/// </summary>
		public event EventHandler<CacheFilesAvailableEventArgs> CacheFilesAvailable {
			add {
				// The factory and AddEventListener are passed so that only the first subscription
				// to any of the events creates and registers the implementor. The lambda then
				// combines this handler into the matching delegate field.
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.CacheFilesAvailableHandler += value);
			}
			// The remove lambda takes the handler out of its field. When __IsEmpty then finds all
			// nine fields null, EventHelper hands the implementor to the third argument, which
			// throws NotSupportedException. Removing the final remaining handler across every
			// event therefore ends in that exception.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.CacheFilesAvailableHandler -= value);
			}
		}

		/// <summary>
		/// Plain EventHandler because noMoreMusic carries no arguments; the implementor raises it
		/// with a fresh empty EventArgs each time.
		/// </summary>
		public event EventHandler NoMoreMusic {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.NoMoreMusicHandler += value);
			}
			// The exception path is reached only after the remove lambda has already run, so the
			// handler is out of the field even when NotSupportedException escapes to the caller.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.NoMoreMusicHandler -= value);
			}
		}

		/// <summary>
		/// Raised with the Java list of Station passed to remoteOfflineStationListAvailable. The
		/// list is wrapped with DoNotTransfer on the way in, so the Java caller keeps ownership of
		/// that reference.
		/// </summary>
		public event EventHandler<RemoteOfflineStationListAvailableEventArgs> RemoteOfflineStationListAvailable {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.RemoteOfflineStationListAvailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.RemoteOfflineStationListAvailableHandler -= value);
			}
		}

		/// <summary>
		/// Handlers receive this FeedSession as sender, because __CreateIEventListenerImplementor
		/// passes this into the implementor it builds.
		/// </summary>
		public event EventHandler SessionAvailable {
			add {
				// Every add block passes the same factory and register method and differs only in
				// the setter lambda. That is how nine events end up sharing one Java listener.
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.SessionAvailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.SessionAvailableHandler -= value);
			}
		}

		/// <summary>
		/// The Java exception given to sessionNotAvailable is exposed as
		/// SessionNotAvailableEventArgs.P0. A zero handle from Java wraps to null, so P0 can be
		/// null.
		/// </summary>
		public event EventHandler<SessionNotAvailableEventArgs> SessionNotAvailable {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.SessionNotAvailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.SessionNotAvailableHandler -= value);
			}
		}

		/// <summary>
		/// Carries the boolean from skipStatusDidChange, marshalled as a JNI jboolean (signature Z)
		/// and delivered as SkipStatusDidChangeEventArgs.P0.
		/// </summary>
		public event EventHandler<SkipStatusDidChangeEventArgs> SkipStatusDidChange {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.SkipStatusDidChangeHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.SkipStatusDidChangeHandler -= value);
			}
		}

		/// <summary>
		/// Delivers both a Station and an IStationDownloadListener. The listener is a managed
		/// wrapper around the object Java supplied, so calls made on it go back into Java.
		/// </summary>
		public event EventHandler<StationInfoAvailableEventArgs> StationInfoAvailable {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.StationInfoAvailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.StationInfoAvailableHandler -= value);
			}
		}

		/// <summary>
		/// Receives the station list handed to stationListAvailable, wrapped as IList of Station
		/// without taking ownership of the Java reference.
		/// </summary>
		public event EventHandler<StationListAvailableEventArgs> StationListAvailable {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.StationListAvailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.StationListAvailableHandler -= value);
			}
		}

		/// <summary>
		/// Same shape as SessionNotAvailable but driven by unexpectedError; both expose a
		/// Java.Lang.Exception as P0.
		/// </summary>
		public event EventHandler<UnexpectedErrorEventArgs> UnexpectedError {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<
					FM.Feed.Android.Playersdk.FeedSession.IEventListener,
					FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor>
					(ref weak_implementor_AddEventListener,
					__CreateIEventListenerImplementor,
					AddEventListener,
					__h => __h.UnexpectedErrorHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<FeedSession.IEventListener, FeedSession.IEventListenerImplementor> (
						ref weak_implementor_AddEventListener,
						FeedSession.IEventListenerImplementor.__IsEmpty,
						(__v) => { throw new System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.FeedSession.IEventListener.AddEventListener"); },
						__h => __h.UnexpectedErrorHandler -= value);
			}
		}

		/// <summary>
		/// Factory handed to EventHelper by every event's add block. Passing this makes the
		/// FeedSession the sender for every event the implementor raises.
		/// </summary>
		FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor __CreateIEventListenerImplementor ()
		{
			// A new implementor is built only when EventHelper has none alive in
			// weak_implementor_AddEventListener.
			return new FM.Feed.Android.Playersdk.FeedSession.IEventListenerImplementor (this);
		}

		/// <summary>
		/// Wraps an existing Java FeedSession handle without running any Java constructor. The
		/// runtime uses this form when a Java-created instance first crosses into C#, and transfer
		/// states whether the wrapper takes ownership of the reference.
		/// </summary>
		internal FeedSession (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/constructor[@name='FeedSession' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;)V", "")]
		public unsafe FeedSession (global::Android.Content.Context mContext) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips construction if a Java object is already attached to this wrapper, so a second
			// Java instance is never created for it.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null context is passed as a zero handle, which the Java constructor sees as null.
			__args [0] = new JniArgumentValue (((object) mContext) == null ? IntPtr.Zero : ((global::Java.Lang.Object) mContext).Handle);
			// StartCreateInstance returns a local reference to the new Java object, SetHandle
			// takes ownership of it, and FinishCreateInstance completes construction. The calls
			// must stay in this order because the last one uses this wrapper's handle.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;)V", this.GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;)V", this, __args);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/constructor[@name='FeedSession' and count(parameter)=4 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='fm.feed.android.playersdk.FeedSession.EventListener']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;)V", "")]
		public unsafe FeedSession (global::Android.Content.Context secret, string listener, string p2, global::FM.Feed.Android.Playersdk.FeedSession.IEventListener p3) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if ((((global::Java.Lang.Object) this).Handle != IntPtr.Zero))
				return;

			// Both strings become local Java references before the try block, so the finally block
			// can delete them whether or not construction throws.
			IntPtr native_listener = global::Android.Runtime.JNIEnv.NewString (listener);
			IntPtr native_p2 = global::Android.Runtime.JNIEnv.NewString (p2);
			try {
				// Arguments are placed by position to match the signature (Context, String,
				// String, EventListener): the parameter named secret fills the Context slot,
				// listener and p2 fill the two string slots, and p3 fills the listener slot.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (((object) secret) == null ? IntPtr.Zero : ((global::Java.Lang.Object) secret).Handle);
				__args [1] = new JniArgumentValue (native_listener);
				__args [2] = new JniArgumentValue (native_p2);
				// An IEventListener given here reaches Java at construction time. It is separate
				// from the shared implementor that the C# events register later through
				// AddEventListener.
				__args [3] = new JniArgumentValue ((p3 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p3).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;)V", this, __args);
			} finally {
				// Local references only matter for the current native frame. Deleting them here
				// frees JNI local slots, and any string Java kept is held by its own reference.
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_listener);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p2);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/constructor[@name='FeedSession' and count(parameter)=5 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='fm.feed.android.playersdk.FeedSession.EventListener'] and parameter[5][@type='java.lang.String']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;Ljava/lang/String;)V", "")]
		public unsafe FeedSession (global::Android.Content.Context secret, string listener, string clientId, global::FM.Feed.Android.Playersdk.FeedSession.IEventListener p3, string p4) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if ((((global::Java.Lang.Object) this).Handle != IntPtr.Zero))
				return;

			// Three strings, including the trailing p4, become local references that the finally
			// block deletes together.
			IntPtr native_listener = global::Android.Runtime.JNIEnv.NewString (listener);
			IntPtr native_clientId = global::Android.Runtime.JNIEnv.NewString (clientId);
			IntPtr native_p4 = global::Android.Runtime.JNIEnv.NewString (p4);
			try {
				// Five slots in signature order: the Context from secret, the strings from
				// listener and clientId, the listener p3, then the string p4.
				JniArgumentValue* __args = stackalloc JniArgumentValue [5];
				__args [0] = new JniArgumentValue (((object) secret) == null ? IntPtr.Zero : ((global::Java.Lang.Object) secret).Handle);
				__args [1] = new JniArgumentValue (native_listener);
				__args [2] = new JniArgumentValue (native_clientId);
				__args [3] = new JniArgumentValue ((p3 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p3).Handle);
				__args [4] = new JniArgumentValue (native_p4);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;Ljava/lang/String;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;Ljava/lang/String;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_listener);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_clientId);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p4);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/constructor[@name='FeedSession' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='fm.feed.android.playersdk.FeedSession.EventListener'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='fm.feed.android.playersdk.MockLocations']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;Ljava/lang/String;Lfm/feed/android/playersdk/MockLocations;)V", "")]
		public unsafe FeedSession (global::Android.Content.Context context, string token, string secret, global::FM.Feed.Android.Playersdk.FeedSession.IEventListener listener, string clientId, global::FM.Feed.Android.Playersdk.MockLocations location) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if ((((global::Java.Lang.Object) this).Handle != IntPtr.Zero))
				return;

			// Here the parameter names line up with the signature: context, token, secret,
			// listener, clientId and a MockLocations object. Only the three strings need local
			// references.
			IntPtr native_token = global::Android.Runtime.JNIEnv.NewString (token);
			IntPtr native_secret = global::Android.Runtime.JNIEnv.NewString (secret);
			IntPtr native_clientId = global::Android.Runtime.JNIEnv.NewString (clientId);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue (((object) context) == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_token);
				__args [2] = new JniArgumentValue (native_secret);
				__args [3] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				__args [4] = new JniArgumentValue (native_clientId);
				// MockLocations is a wrapped Java object, so, like the context, it goes across as
				// its handle, or zero for null, and needs no cleanup.
				__args [5] = new JniArgumentValue (((object) location) == null ? IntPtr.Zero : ((global::Java.Lang.Object) location).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;Ljava/lang/String;Lfm/feed/android/playersdk/MockLocations;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/FeedSession$EventListener;Ljava/lang/String;Lfm/feed/android/playersdk/MockLocations;)V", this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_token);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_secret);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_clientId);
			}
		}

		/// <summary>
		/// Getter and setter each call the Java accessor nonvirtually. The getter converts the
		/// returned Java string with TransferLocalRef, which also releases the local reference Java
		/// returned.
		/// </summary>
		public unsafe string ClientId {
			[global::Android.Runtime.Register ("getClientId", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getClientId.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[global::Android.Runtime.Register ("setClientId", "(Ljava/lang/String;)V", "")]
			set {
				const string __id = "setClientId.(Ljava/lang/String;)V";
				// The value becomes a local Java string only for the duration of setClientId and
				// is deleted in finally whether or not the call throws.
				IntPtr native_value = global::Android.Runtime.JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Boolean pair mapped to getLogEverything and setLogEverything with JNI signatures ()Z and
		/// (Z)V. No references are created, so nothing needs releasing.
		/// </summary>
		public unsafe bool LogEverything {
			[global::Android.Runtime.Register ("getLogEverything", "()Z", "")]
			get {
				const string __id = "getLogEverything.()Z";
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			}
			[global::Android.Runtime.Register ("setLogEverything", "(Z)V", "")]
			set {
				const string __id = "setLogEverything.(Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// A separate Java flag from LogEverything. This code forwards each one on its own and does
		/// not tie the two together.
		/// </summary>
		public unsafe bool LoggingEnabled {
			[global::Android.Runtime.Register ("getLoggingEnabled", "()Z", "")]
			get {
				const string __id = "getLoggingEnabled.()Z";
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			}
			[global::Android.Runtime.Register ("setLoggingEnabled", "(Z)V", "")]
			set {
				const string __id = "setLoggingEnabled.(Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Read-only, since only getMAudioFormat is bound. The returned Java ArrayList is wrapped
		/// as IList of string, and TransferLocalRef passes ownership of the local reference to the
		/// wrapper.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<string> MAudioFormat {
			[global::Android.Runtime.Register ("getMAudioFormat", "()Ljava/util/ArrayList;", "")]
			get {
				const string __id = "getMAudioFormat.()Ljava/util/ArrayList;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Passed as a JNI jint (signature I). The wrapper applies no range check, so any int,
		/// including zero or a negative value, reaches setMaxBitrate unchanged.
		/// </summary>
		public unsafe int MaxBitrate {
			[global::Android.Runtime.Register ("getMaxBitrate", "()I", "")]
			get {
				const string __id = "getMaxBitrate.()I";
				return _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
			}
			[global::Android.Runtime.Register ("setMaxBitrate", "(I)V", "")]
			set {
				const string __id = "setMaxBitrate.(I)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Boolean flag forwarded to the Java getter and setter with no managed-side state; each
		/// read asks Java again.
		/// </summary>
		public unsafe bool RemoteCrossfadeEnabled {
			[global::Android.Runtime.Register ("getRemoteCrossfadeEnabled", "()Z", "")]
			get {
				const string __id = "getRemoteCrossfadeEnabled.()Z";
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			}
			[global::Android.Runtime.Register ("setRemoteCrossfadeEnabled", "(Z)V", "")]
			set {
				const string __id = "setRemoteCrossfadeEnabled.(Z)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Float marshalled as a jfloat (F). No unit conversion or clamping happens on this side,
		/// so the value Java stores is exactly the one assigned.
		/// </summary>
		public unsafe float RemoteCrossfadeTime {
			[global::Android.Runtime.Register ("getRemoteCrossfadeTime", "()F", "")]
			get {
				const string __id = "getRemoteCrossfadeTime.()F";
				return _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
			}
			[global::Android.Runtime.Register ("setRemoteCrossfadeTime", "(F)V", "")]
			set {
				const string __id = "setRemoteCrossfadeTime.(F)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Read-only list of Station wrappers. The Java method is declared to return java.util.List
		/// rather than ArrayList, and the result is wrapped through JavaList like MAudioFormat.
		/// </summary>
		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> StationList {
			[global::Android.Runtime.Register ("getStationList", "()Ljava/util/List;", "")]
			get {
				const string __id = "getStationList.()Ljava/util/List;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='addEventListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.FeedSession.EventListener']]"
		[global::Android.Runtime.Register ("addEventListener", "(Lfm/feed/android/playersdk/FeedSession$EventListener;)V", "")]
		public unsafe void AddEventListener (global::FM.Feed.Android.Playersdk.FeedSession.IEventListener eventListener)
		{
			// Registers a listener with the Java session. The C# events call this with the shared
			// implementor the first time any of them gains a handler, so calling it directly as
			// well passes Java a further listener object.
			const string __id = "addEventListener.(Lfm/feed/android/playersdk/FeedSession$EventListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null listener goes across as a zero handle; what Java does with null is decided on
			// the Java side.
			__args [0] = new JniArgumentValue ((eventListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='canRequestPlays' and count(parameter)=0]"
		[global::Android.Runtime.Register ("canRequestPlays", "()Z", "")]
		public unsafe bool CanRequestPlays ()
		{
			// Boolean query answered by the Java object at call time; nothing is cached on the
			// managed side, so each call crosses JNI.
			const string __id = "canRequestPlays.()Z";
			try {
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='canSkip' and count(parameter)=0]"
		[global::Android.Runtime.Register ("canSkip", "()Z", "")]
		public unsafe bool CanSkip ()
		{
			// Like CanRequestPlays, a direct jboolean query that asks Java afresh on every call.
			const string __id = "canSkip.()Z";
			try {
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='downloadAndSync' and count(parameter)=4 and parameter[1][@type='fm.feed.android.playersdk.models.Station'] and parameter[2][@type='int'] and parameter[3][@type='java.util.List&lt;java.lang.String&gt;'] and parameter[4][@type='fm.feed.android.playersdk.StationDownloadListener']]"
		[global::Android.Runtime.Register ("downloadAndSync", "(Lfm/feed/android/playersdk/models/Station;ILjava/util/List;Lfm/feed/android/playersdk/StationDownloadListener;)V", "")]
		public unsafe void DownloadAndSync (global::FM.Feed.Android.Playersdk.Models.Station station, int targetMins, global::System.Collections.Generic.IList<string> audioFileIds, global::FM.Feed.Android.Playersdk.IStationDownloadListener downloadListener)
		{
			// The station and download listener go across as handles (zero for null) and
			// targetMins as a jint. The id list is turned into a local Java list reference first.
			const string __id = "downloadAndSync.(Lfm/feed/android/playersdk/models/Station;ILjava/util/List;Lfm/feed/android/playersdk/StationDownloadListener;)V";
			// Created before the try block so that the finally block can delete the list reference
			// even if downloadAndSync throws.
			IntPtr native_audioFileIds = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (audioFileIds);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : ((global::Java.Lang.Object) station).Handle);
				__args [1] = new JniArgumentValue (targetMins);
				__args [2] = new JniArgumentValue (native_audioFileIds);
				__args [3] = new JniArgumentValue ((downloadListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) downloadListener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_audioFileIds);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='generateClientId' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.FeedSession.ClientIdListener']]"
		[global::Android.Runtime.Register ("generateClientId", "(Lfm/feed/android/playersdk/FeedSession$ClientIdListener;)V", "")]
		public unsafe void GenerateClientId (global::FM.Feed.Android.Playersdk.FeedSession.IClientIdListener listener)
		{
			// The outcome arrives through the IClientIdListener callbacks rather than a return
			// value: Java calls onSuccess with a string or onError with a Throwable.
			const string __id = "generateClientId.(Lfm/feed/android/playersdk/FeedSession$ClientIdListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		/// <summary>
		/// Kotlin suspend function seen through JNI. The trailing Continuation receives the
		/// eventual result, and the returned Object is either the result itself or Kotlin's
		/// suspension marker, so callers must handle both cases.
		/// </summary>
		[global::Android.Runtime.Register ("getNextPlayForStation", "(Lfm/feed/android/playersdk/models/Station;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object GetNextPlayForStation (global::FM.Feed.Android.Playersdk.Models.Station station, global::Kotlin.Coroutines.IContinuation _completion)
		{
			const string __id = "getNextPlayForStation.(Lfm/feed/android/playersdk/models/Station;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : ((global::Java.Lang.Object) station).Handle);
			__args [1] = new JniArgumentValue ((_completion == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// The raw Object is wrapped as Java.Lang.Object with ownership of the returned local
			// reference; no cast to a more specific type is attempted here.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='isAvailable' and count(parameter)=0]"
		[global::Android.Runtime.Register ("isAvailable", "()Ljava/lang/Boolean;", "")]
		public unsafe global::Java.Lang.Boolean IsAvailable ()
		{
			// Returns a boxed java.lang.Boolean rather than bool, so the result is null when Java
			// returns null, and callers must check it before reading the value.
			const string __id = "isAvailable.()Ljava/lang/Boolean;";
			try {
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='logEvent' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("logEvent", "(Ljava/lang/String;)V", "")]
		public unsafe void LogEvent (string e)
		{
			// Single-argument overload; the event name becomes a local string reference that is
			// deleted after the call.
			const string __id = "logEvent.(Ljava/lang/String;)V";
			IntPtr native_e = global::Android.Runtime.JNIEnv.NewString (e);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_e);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_e);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='logEvent' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("logEvent", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
		public unsafe void LogEvent (string e, global::Java.Lang.Object parameters)
		{
			// parameters is already a Java.Lang.Object, so its handle is passed directly with no
			// extra reference to release; a null becomes a zero handle.
			const string __id = "logEvent.(Ljava/lang/String;Ljava/lang/Object;)V";
			IntPtr native_e = global::Android.Runtime.JNIEnv.NewString (e);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_e);
				__args [1] = new JniArgumentValue (((object) parameters) == null ? IntPtr.Zero : parameters.Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_e);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='playCompleted' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[global::Android.Runtime.Register ("playCompleted", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
		public unsafe void PlayCompleted (global::FM.Feed.Android.Playersdk.Models.Play play)
		{
			// Reports a play as finished by forwarding its handle. Unlike PlayStarted, this is not
			// a suspend function and returns nothing.
			const string __id = "playCompleted.(Lfm/feed/android/playersdk/models/Play;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		/// <summary>
		/// Suspend function with five JNI arguments: bufferingTime as a jlong (J), waitingTime as a
		/// jint (I), then the Continuation. As with GetNextPlayForStation, the returned Object is
		/// either a result or the suspension marker.
		/// </summary>
		[global::Android.Runtime.Register ("playStarted", "(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/models/Play;JILkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object PlayStarted (global::FM.Feed.Android.Playersdk.Models.Station station, global::FM.Feed.Android.Playersdk.Models.Play play, long bufferingTime, int waitingTime, global::Kotlin.Coroutines.IContinuation _completion)
		{
			const string __id = "playStarted.(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/models/Play;JILkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [5];
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : ((global::Java.Lang.Object) station).Handle);
			__args [1] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			__args [2] = new JniArgumentValue (bufferingTime);
			__args [3] = new JniArgumentValue (waitingTime);
			__args [4] = new JniArgumentValue ((_completion == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='prepareCache' and count(parameter)=0]"
		[global::Android.Runtime.Register ("prepareCache", "()V", "")]
		public unsafe void PrepareCache ()
		{
			// No-argument call with no return value; any work it starts and its results stay on
			// the Java side.
			const string __id = "prepareCache.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='prepareStationCache' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;fm.feed.android.playersdk.models.Station&gt;']]"
		[global::Android.Runtime.Register ("prepareStationCache", "(Ljava/util/List;)V", "")]
		public unsafe void PrepareStationCache (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> stations)
		{
			// The station list is turned into a local java.util.List reference for the call, and
			// the finally block deletes that reference afterwards.
			const string __id = "prepareStationCache.(Ljava/util/List;)V";
			IntPtr native_stations = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.ToLocalJniHandle (stations);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_stations);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_stations);
			}
		}


		/// <summary>
		/// Suspend function taking a play and a reason string. The reason's local reference is
		/// deleted in finally after the result object has already been wrapped for return.
		/// </summary>
		[global::Android.Runtime.Register ("rejectPlay", "(Lfm/feed/android/playersdk/models/Play;Ljava/lang/String;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object RejectPlay (global::FM.Feed.Android.Playersdk.Models.Play play, string reason, global::Kotlin.Coroutines.IContinuation _completion)
		{
			const string __id = "rejectPlay.(Lfm/feed/android/playersdk/models/Play;Ljava/lang/String;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			IntPtr native_reason = global::Android.Runtime.JNIEnv.NewString (reason);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
				__args [1] = new JniArgumentValue (native_reason);
				__args [2] = new JniArgumentValue ((_completion == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				// The return expression is evaluated before the finally block runs, so the wrapped
				// result exists before the reason string is released.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
			}
		}


		/// <summary>
		/// Suspend function over a station and an AudioFile. It creates no local references of its
		/// own, so there is nothing to release afterwards.
		/// </summary>
		[global::Android.Runtime.Register ("requestAudioFile", "(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object RequestAudioFile (global::FM.Feed.Android.Playersdk.Models.Station station, global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile, global::Kotlin.Coroutines.IContinuation _completion)
		{
			const string __id = "requestAudioFile.(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : ((global::Java.Lang.Object) station).Handle);
			__args [1] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			__args [2] = new JniArgumentValue ((_completion == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestDislike' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[global::Android.Runtime.Register ("requestDislike", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void RequestDislike (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			// AudioFile overload of requestDislike; the managed parameter type selects which JNI
			// signature is called.
			const string __id = "requestDislike.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestDislike' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("requestDislike", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe void RequestDislike (string type, string id)
		{
			// This overload names the item by a type string and an id string instead of a model
			// object. Both strings are local references released together in finally.
			const string __id = "requestDislike.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_type = global::Android.Runtime.JNIEnv.NewString (type);
			IntPtr native_id = global::Android.Runtime.JNIEnv.NewString (id);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_type);
				__args [1] = new JniArgumentValue (native_id);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_type);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_id);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestDislikeForItem' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[global::Android.Runtime.Register ("requestDislikeForItem", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
		public unsafe void RequestDislikeForItem (global::FM.Feed.Android.Playersdk.Models.Play play)
		{
			// Bound to the separate Java method requestDislikeForItem, taking a Play rather than
			// an AudioFile.
			const string __id = "requestDislikeForItem.(Lfm/feed/android/playersdk/models/Play;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestLike' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[global::Android.Runtime.Register ("requestLike", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void RequestLike (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			// Overloads of RequestLike are chosen by the managed parameter type; each is bound to
			// a different requestLike signature.
			const string __id = "requestLike.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestLike' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[global::Android.Runtime.Register ("requestLike", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
		public unsafe void RequestLike (global::FM.Feed.Android.Playersdk.Models.Play play)
		{
			// Play overload; its id differs from the AudioFile overload only in the parameter
			// class within the signature.
			const string __id = "requestLike.(Lfm/feed/android/playersdk/models/Play;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestSession' and count(parameter)=0]"
		[global::Android.Runtime.Register ("requestSession", "()V", "")]
		public unsafe void RequestSession ()
		{
			// No arguments and no result; the call returns once the Java method returns.
			const string __id = "requestSession.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestSkip' and count(parameter)=3 and parameter[1][@type='fm.feed.android.playersdk.models.Play'] and parameter[2][@type='float'] and parameter[3][@type='fm.feed.android.playersdk.FeedSession.SkipRequestListener']]"
		[global::Android.Runtime.Register ("requestSkip", "(Lfm/feed/android/playersdk/models/Play;FLfm/feed/android/playersdk/FeedSession$SkipRequestListener;)V", "")]
		public unsafe void RequestSkip (global::FM.Feed.Android.Playersdk.Models.Play play, float elapsedTime, global::FM.Feed.Android.Playersdk.FeedSession.ISkipRequestListener skipRequestListener)
		{
			// elapsedTime goes across as a jfloat (F). The outcome is reported through
			// ISkipRequestListener's onSuccess or onFailure rather than returned.
			const string __id = "requestSkip.(Lfm/feed/android/playersdk/models/Play;FLfm/feed/android/playersdk/FeedSession$SkipRequestListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [3];
			__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			__args [1] = new JniArgumentValue (elapsedTime);
			__args [2] = new JniArgumentValue ((skipRequestListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) skipRequestListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestUnlike' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[global::Android.Runtime.Register ("requestUnlike", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void RequestUnlike (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			// AudioFile overload of requestUnlike, mirroring the RequestLike overload with the
			// same parameter type.
			const string __id = "requestUnlike.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestUnlike' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[global::Android.Runtime.Register ("requestUnlike", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
		public unsafe void RequestUnlike (global::FM.Feed.Android.Playersdk.Models.Play play)
		{
			// Play overload of requestUnlike.
			const string __id = "requestUnlike.(Lfm/feed/android/playersdk/models/Play;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='requestUnlike' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("requestUnlike", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe void RequestUnlike (string type, string id)
		{
			// String overload: the type and id strings are local references freed in finally, as
			// in the string form of RequestDislike.
			const string __id = "requestUnlike.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_type = global::Android.Runtime.JNIEnv.NewString (type);
			IntPtr native_id = global::Android.Runtime.JNIEnv.NewString (id);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_type);
				__args [1] = new JniArgumentValue (native_id);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_type);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_id);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='reset' and count(parameter)=0]"
		[global::Android.Runtime.Register ("reset", "()V", "")]
		public unsafe void Reset ()
		{
			// No-argument call into the Java reset method.
			const string __id = "reset.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='resetSessionToNull' and count(parameter)=0]"
		[global::Android.Runtime.Register ("resetSessionToNull", "()V", "")]
		public unsafe void ResetSessionToNull ()
		{
			// A separate Java method from reset, also taking no arguments and returning nothing.
			const string __id = "resetSessionToNull.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='sendOfflineLogs' and count(parameter)=2 and parameter[1][@type='org.json.JSONArray'] and parameter[2][@type='fm.feed.android.playersdk.FeedSession.OfflineLogsListener']]"
		[global::Android.Runtime.Register ("sendOfflineLogs", "(Lorg/json/JSONArray;Lfm/feed/android/playersdk/FeedSession$OfflineLogsListener;)V", "")]
		public unsafe void SendOfflineLogs (global::Org.Json.JSONArray logs, global::FM.Feed.Android.Playersdk.FeedSession.IOfflineLogsListener listener)
		{
			// Passes the JSONArray handle and a listener. Java reports a failed save to
			// IOfflineLogsListener.offlineLogSaveFailed, which receives a JSONArray.
			const string __id = "sendOfflineLogs.(Lorg/json/JSONArray;Lfm/feed/android/playersdk/FeedSession$OfflineLogsListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((logs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) logs).Handle);
			__args [1] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='setClientTokenAndSecret' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("setClientTokenAndSecret", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe void SetClientTokenAndSecret (string token, string secret)
		{
			// Both strings become local references that the finally block deletes once
			// setClientTokenAndSecret returns or throws.
			const string __id = "setClientTokenAndSecret.(Ljava/lang/String;Ljava/lang/String;)V";
			IntPtr native_token = global::Android.Runtime.JNIEnv.NewString (token);
			IntPtr native_secret = global::Android.Runtime.JNIEnv.NewString (secret);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_token);
				__args [1] = new JniArgumentValue (native_secret);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_token);
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_secret);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/method[@name='updatePlayTime' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Play'] and parameter[2][@type='float']]"
		[global::Android.Runtime.Register ("updatePlayTime", "(Lfm/feed/android/playersdk/models/Play;F)V", "")]
		public unsafe void UpdatePlayTime (global::FM.Feed.Android.Playersdk.Models.Play play, float elapsedTime)
		{
			// Sends the elapsed play time as a jfloat (F) alongside the play handle.
			const string __id = "updatePlayTime.(Lfm/feed/android/playersdk/models/Play;F)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			__args [1] = new JniArgumentValue (elapsedTime);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/interface[@name='FeedSession.EventListener']"
		[Register ("fm/feed/android/playersdk/FeedSession$EventListener", "", "FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker")]
		public interface IEventListener : IJavaObject, IDisposable, IJavaPeerable {

			/// <summary>
			/// Each Register attribute ties a Java method name and signature to a connector method
			/// on IEventListenerInvoker. The runtime calls that connector to get the native
			/// callback when a managed class implements this interface.
			/// </summary>
			[Register ("cacheFilesAvailable", "(Ljava/util/List;)V", "GetCacheFilesAvailable_Ljava_util_List_Handler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void CacheFilesAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.CacheInfo> p0);

			[Register ("noMoreMusic", "()V", "GetNoMoreMusicHandler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void NoMoreMusic ();

			[Register ("remoteOfflineStationListAvailable", "(Ljava/util/List;)V", "GetRemoteOfflineStationListAvailable_Ljava_util_List_Handler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void RemoteOfflineStationListAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0);

			[Register ("sessionAvailable", "()V", "GetSessionAvailableHandler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void SessionAvailable ();

			[Register ("sessionNotAvailable", "(Ljava/lang/Exception;)V", "GetSessionNotAvailable_Ljava_lang_Exception_Handler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void SessionNotAvailable (global::Java.Lang.Exception p0);

			/// <summary>
			/// Z marks a jboolean argument, which the connector receives already converted to bool.
			/// </summary>
			[Register ("skipStatusDidChange", "(Z)V", "GetSkipStatusDidChange_ZHandler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void SkipStatusDidChange (bool p0);

			/// <summary>
			/// Two object arguments, so its connector delegate takes four IntPtr values: the JNI
			/// environment, the receiver, and one per argument.
			/// </summary>
			[Register ("stationInfoAvailable", "(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V", "GetStationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_Handler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void StationInfoAvailable (global::FM.Feed.Android.Playersdk.Models.Station p0, global::FM.Feed.Android.Playersdk.IStationDownloadListener p1);

			[Register ("stationListAvailable", "(Ljava/util/List;)V", "GetStationListAvailable_Ljava_util_List_Handler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void StationListAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0);

			[Register ("unexpectedError", "(Ljava/lang/Exception;)V", "GetUnexpectedError_Ljava_lang_Exception_Handler:FM.Feed.Android.Playersdk.FeedSession/IEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void UnexpectedError (global::Java.Lang.Exception p0);
		}

		/// <summary>
		/// Wraps a Java object that implements EventListener so C# code can call it. It also holds
		/// the static n_ callbacks that Java invokes on managed implementations such as
		/// IEventListenerImplementor.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession$EventListener", DoNotGenerateAcw=true)]
		internal class IEventListenerInvoker : global::Java.Lang.Object, IEventListener {

			/// <summary>
			/// Peer table keyed on the interface's Java name; java_class_ref reads the interface
			/// class from it for the type check in Validate.
			/// </summary>
			internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession$EventListener", typeof (IEventListenerInvoker));

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Unlike FeedSession, this uses the wrapped object's own concrete class, which the
			/// constructor captures in class_ref.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the concrete Java class of the wrapped object. Method IDs below
			/// are looked up on it, and Dispose deletes it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for a handle, creating an invoker when no managed object
			/// represents it yet.
			/// </summary>
			public static IEventListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IEventListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base-constructor call, before the base takes the handle. A handle of
			/// another Java type throws InvalidCastException naming both classes.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.FeedSession.EventListener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference and zeroes the field, so a repeated Dispose does
			/// not delete it twice; base.Dispose then releases the object handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IEventListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference. It is promoted to a global one so it
				// outlives this native frame, and the local reference is then deleted.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}


			/// <summary>
			/// Cached native-callback delegate, created on first request and reused for every later
			/// registration of this method.
			/// </summary>
			static Delegate cb_cacheFilesAvailable_Ljava_util_List_;
			#pragma warning disable 0169
			/// <summary>
			/// Connector named in the Register attribute. JNINativeWrapper.CreateDelegate wraps
			/// n_CacheFilesAvailable so that managed exceptions are handed back to Java instead of
			/// crossing the native boundary unhandled.
			/// </summary>
			static Delegate GetCacheFilesAvailable_Ljava_util_List_Handler ()
			{
				if (cb_cacheFilesAvailable_Ljava_util_List_ == null)
					cb_cacheFilesAvailable_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_CacheFilesAvailable_Ljava_util_List_);
				return cb_cacheFilesAvailable_Ljava_util_List_;
			}

			/// <summary>
			/// Java entry point. It resolves the managed object behind native__this, which is the
			/// IEventListenerImplementor when the shared listener is registered, wraps the list
			/// without taking ownership, since the reference belongs to the JNI call, and
			/// dispatches.
			/// </summary>
			static void n_CacheFilesAvailable_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.CacheInfo> p0 = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.CacheInfo>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.CacheFilesAvailable (p0);
			}
			#pragma warning restore 0169

			/// <summary>
			/// Method ID cached per invoker instance and looked up against class_ref on the first
			/// call.
			/// </summary>
			IntPtr id_cacheFilesAvailable_Ljava_util_List_;
			public unsafe void CacheFilesAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.CacheInfo> p0)
			{
				if (id_cacheFilesAvailable_Ljava_util_List_ == IntPtr.Zero)
					id_cacheFilesAvailable_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "cacheFilesAvailable", "(Ljava/util/List;)V");
				// The managed list becomes a local Java list that is deleted right after
				// CallVoidMethod.
				IntPtr native_p0 = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.CacheInfo>.ToLocalJniHandle (p0);
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_cacheFilesAvailable_Ljava_util_List_, __args);
				JNIEnv.DeleteLocalRef (native_p0);
			}

			/// <summary>
			/// Cached delegate for the argument-less noMoreMusic callback.
			/// </summary>
			static Delegate cb_noMoreMusic;
			#pragma warning disable 0169
			static Delegate GetNoMoreMusicHandler ()
			{
				if (cb_noMoreMusic == null)
					cb_noMoreMusic = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NoMoreMusic);
				return cb_noMoreMusic;
			}

			/// <summary>
			/// Only the receiver needs resolving, since noMoreMusic has no arguments.
			/// </summary>
			static void n_NoMoreMusic (IntPtr jnienv, IntPtr native__this)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.NoMoreMusic ();
			}
			#pragma warning restore 0169

			IntPtr id_noMoreMusic;
			/// <summary>
			/// With no arguments, CallVoidMethod is used without an argument array.
			/// </summary>
			public void NoMoreMusic ()
			{
				if (id_noMoreMusic == IntPtr.Zero)
					id_noMoreMusic = JNIEnv.GetMethodID (class_ref, "noMoreMusic", "()V");
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_noMoreMusic);
			}

			static Delegate cb_remoteOfflineStationListAvailable_Ljava_util_List_;
			#pragma warning disable 0169
			/// <summary>
			/// Same lazy creation as the other connectors, wrapping
			/// n_RemoteOfflineStationListAvailable with a three-IntPtr signature.
			/// </summary>
			static Delegate GetRemoteOfflineStationListAvailable_Ljava_util_List_Handler ()
			{
				if (cb_remoteOfflineStationListAvailable_Ljava_util_List_ == null)
					cb_remoteOfflineStationListAvailable_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RemoteOfflineStationListAvailable_Ljava_util_List_);
				return cb_remoteOfflineStationListAvailable_Ljava_util_List_;
			}

			/// <summary>
			/// Same wrapping as the cache-files callback, but with Station elements; the list
			/// handle stays owned by the JNI call.
			/// </summary>
			static void n_RemoteOfflineStationListAvailable_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0 = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.RemoteOfflineStationListAvailable (p0);
			}
			#pragma warning restore 0169

			IntPtr id_remoteOfflineStationListAvailable_Ljava_util_List_;
			public unsafe void RemoteOfflineStationListAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0)
			{
				if (id_remoteOfflineStationListAvailable_Ljava_util_List_ == IntPtr.Zero)
					id_remoteOfflineStationListAvailable_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "remoteOfflineStationListAvailable", "(Ljava/util/List;)V");
				// Converts the station list to a local Java list, deleted once the call returns.
				IntPtr native_p0 = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.ToLocalJniHandle (p0);
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_remoteOfflineStationListAvailable_Ljava_util_List_, __args);
				JNIEnv.DeleteLocalRef (native_p0);
			}

			static Delegate cb_sessionAvailable;
			#pragma warning disable 0169
			/// <summary>
			/// Connector for the argument-less sessionAvailable callback.
			/// </summary>
			static Delegate GetSessionAvailableHandler ()
			{
				if (cb_sessionAvailable == null)
					cb_sessionAvailable = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SessionAvailable);
				return cb_sessionAvailable;
			}

			/// <summary>
			/// Resolves the receiver and calls its SessionAvailable; no arguments need converting.
			/// </summary>
			static void n_SessionAvailable (IntPtr jnienv, IntPtr native__this)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.SessionAvailable ();
			}
			#pragma warning restore 0169

			IntPtr id_sessionAvailable;
			/// <summary>
			/// Method ID cached on first use, then called with no argument array.
			/// </summary>
			public void SessionAvailable ()
			{
				if (id_sessionAvailable == IntPtr.Zero)
					id_sessionAvailable = JNIEnv.GetMethodID (class_ref, "sessionAvailable", "()V");
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_sessionAvailable);
			}

			static Delegate cb_sessionNotAvailable_Ljava_lang_Exception_;
			#pragma warning disable 0169
			static Delegate GetSessionNotAvailable_Ljava_lang_Exception_Handler ()
			{
				if (cb_sessionNotAvailable_Ljava_lang_Exception_ == null)
					cb_sessionNotAvailable_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SessionNotAvailable_Ljava_lang_Exception_);
				return cb_sessionNotAvailable_Ljava_lang_Exception_;
			}

			/// <summary>
			/// Wraps the incoming exception handle without ownership; a zero handle gives a null
			/// p0.
			/// </summary>
			static void n_SessionNotAvailable_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Exception p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.SessionNotAvailable (p0);
			}
			#pragma warning restore 0169

			IntPtr id_sessionNotAvailable_Ljava_lang_Exception_;
			public unsafe void SessionNotAvailable (global::Java.Lang.Exception p0)
			{
				if (id_sessionNotAvailable_Ljava_lang_Exception_ == IntPtr.Zero)
					id_sessionNotAvailable_Ljava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "sessionNotAvailable", "(Ljava/lang/Exception;)V");
				JValue* __args = stackalloc JValue [1];
				// Casting to Throwable exposes Handle; a null exception is passed as zero so Java
				// receives null.
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_sessionNotAvailable_Ljava_lang_Exception_, __args);
			}

			static Delegate cb_skipStatusDidChange_Z;
			#pragma warning disable 0169
			static Delegate GetSkipStatusDidChange_ZHandler ()
			{
				if (cb_skipStatusDidChange_Z == null)
					cb_skipStatusDidChange_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_SkipStatusDidChange_Z);
				return cb_skipStatusDidChange_Z;
			}

			/// <summary>
			/// The bool arrives already converted by the delegate signature, so no wrapping is
			/// needed before dispatch.
			/// </summary>
			static void n_SkipStatusDidChange_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.SkipStatusDidChange (p0);
			}
			#pragma warning restore 0169

			IntPtr id_skipStatusDidChange_Z;
			public unsafe void SkipStatusDidChange (bool p0)
			{
				if (id_skipStatusDidChange_Z == IntPtr.Zero)
					id_skipStatusDidChange_Z = JNIEnv.GetMethodID (class_ref, "skipStatusDidChange", "(Z)V");
				JValue* __args = stackalloc JValue [1];
				// The jboolean slot is filled straight from the managed bool.
				__args [0] = new JValue (p0);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_skipStatusDidChange_Z, __args);
			}

			static Delegate cb_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_;
			#pragma warning disable 0169
			static Delegate GetStationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_Handler ()
			{
				if (cb_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_ == null)
					cb_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_StationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_);
				return cb_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_;
			}

			/// <summary>
			/// Wraps both arguments without ownership. For a plain Java implementation, the
			/// download listener resolves to its own invoker wrapper.
			/// </summary>
			static void n_StationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::FM.Feed.Android.Playersdk.Models.Station p0 = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.Models.Station> (native_p0, JniHandleOwnership.DoNotTransfer);
				global::FM.Feed.Android.Playersdk.IStationDownloadListener p1 = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.IStationDownloadListener> (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.StationInfoAvailable (p0, p1);
			}
			#pragma warning restore 0169

			IntPtr id_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_;
			public unsafe void StationInfoAvailable (global::FM.Feed.Android.Playersdk.Models.Station p0, global::FM.Feed.Android.Playersdk.IStationDownloadListener p1)
			{
				if (id_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_ == IntPtr.Zero)
					id_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_ = JNIEnv.GetMethodID (class_ref, "stationInfoAvailable", "(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V");
				// Two handle slots, each zero for null, in signature order: station first, then
				// download listener.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_stationInfoAvailable_Lfm_feed_android_playersdk_models_Station_Lfm_feed_android_playersdk_StationDownloadListener_, __args);
			}

			static Delegate cb_stationListAvailable_Ljava_util_List_;
			#pragma warning disable 0169
			static Delegate GetStationListAvailable_Ljava_util_List_Handler ()
			{
				if (cb_stationListAvailable_Ljava_util_List_ == null)
					cb_stationListAvailable_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_StationListAvailable_Ljava_util_List_);
				return cb_stationListAvailable_Ljava_util_List_;
			}

			/// <summary>
			/// Wraps the station list without ownership and dispatches to the receiver's
			/// StationListAvailable.
			/// </summary>
			static void n_StationListAvailable_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0 = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.StationListAvailable (p0);
			}
			#pragma warning restore 0169

			IntPtr id_stationListAvailable_Ljava_util_List_;
			public unsafe void StationListAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0)
			{
				if (id_stationListAvailable_Ljava_util_List_ == IntPtr.Zero)
					id_stationListAvailable_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "stationListAvailable", "(Ljava/util/List;)V");
				// Local Java list for the call, deleted once CallVoidMethod returns.
				IntPtr native_p0 = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.ToLocalJniHandle (p0);
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_stationListAvailable_Ljava_util_List_, __args);
				JNIEnv.DeleteLocalRef (native_p0);
			}

			static Delegate cb_unexpectedError_Ljava_lang_Exception_;
			#pragma warning disable 0169
			static Delegate GetUnexpectedError_Ljava_lang_Exception_Handler ()
			{
				if (cb_unexpectedError_Ljava_lang_Exception_ == null)
					cb_unexpectedError_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnexpectedError_Ljava_lang_Exception_);
				return cb_unexpectedError_Ljava_lang_Exception_;
			}

			/// <summary>
			/// Same pattern as the session-not-available callback, dispatching to UnexpectedError
			/// instead.
			/// </summary>
			static void n_UnexpectedError_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IEventListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Exception p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.UnexpectedError (p0);
			}
			#pragma warning restore 0169

			IntPtr id_unexpectedError_Ljava_lang_Exception_;
			public unsafe void UnexpectedError (global::Java.Lang.Exception p0)
			{
				if (id_unexpectedError_Ljava_lang_Exception_ == IntPtr.Zero)
					id_unexpectedError_Ljava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "unexpectedError", "(Ljava/lang/Exception;)V");
				// Null exceptions go across as zero; the Throwable cast is used only to reach the
				// handle.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_unexpectedError_Ljava_lang_Exception_, __args);
			}

		}

		/// <summary>
		/// Holds the cache list from cacheFilesAvailable for the CacheFilesAvailable event; P0
		/// returns it as received.
		/// </summary>
		public class CacheFilesAvailableEventArgs : global::System.EventArgs
		{

			public CacheFilesAvailableEventArgs (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.CacheInfo> p0)
			{
				this.p0 = p0;
			}

			global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.CacheInfo> p0;
			public global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.CacheInfo> P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Holds the station list from remoteOfflineStationListAvailable; the event args class adds
		/// no copying or checking.
		/// </summary>
		public class RemoteOfflineStationListAvailableEventArgs : global::System.EventArgs
		{

			public RemoteOfflineStationListAvailableEventArgs (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0)
			{
				this.p0 = p0;
			}

			global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0;
			public global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Holds the exception passed to sessionNotAvailable, which may be null.
		/// </summary>
		public class SessionNotAvailableEventArgs : global::System.EventArgs
		{

			public SessionNotAvailableEventArgs (global::Java.Lang.Exception p0)
			{
				this.p0 = p0;
			}

			global::Java.Lang.Exception p0;
			public global::Java.Lang.Exception P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Holds the boolean passed to skipStatusDidChange.
		/// </summary>
		public class SkipStatusDidChangeEventArgs : global::System.EventArgs
		{

			public SkipStatusDidChangeEventArgs (bool p0)
			{
				this.p0 = p0;
			}

			bool p0;
			public bool P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Holds both values from stationInfoAvailable: P0 is the station and P1 the download
		/// listener Java supplied.
		/// </summary>
		public class StationInfoAvailableEventArgs : global::System.EventArgs
		{

			public StationInfoAvailableEventArgs (global::FM.Feed.Android.Playersdk.Models.Station p0, global::FM.Feed.Android.Playersdk.IStationDownloadListener p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			global::FM.Feed.Android.Playersdk.Models.Station p0;
			public global::FM.Feed.Android.Playersdk.Models.Station P0 {
				get { return p0; }
			}

			global::FM.Feed.Android.Playersdk.IStationDownloadListener p1;
			public global::FM.Feed.Android.Playersdk.IStationDownloadListener P1 {
				get { return p1; }
			}
		}

		/// <summary>
		/// Holds the station list from stationListAvailable.
		/// </summary>
		public class StationListAvailableEventArgs : global::System.EventArgs
		{

			public StationListAvailableEventArgs (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0)
			{
				this.p0 = p0;
			}

			global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0;
			public global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Holds the exception passed to unexpectedError, which may be null.
		/// </summary>
		public class UnexpectedErrorEventArgs : global::System.EventArgs
		{

			public UnexpectedErrorEventArgs (global::Java.Lang.Exception p0)
			{
				this.p0 = p0;
			}

			global::Java.Lang.Exception p0;
			public global::Java.Lang.Exception P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Managed listener with a Java peer of its own class name, so Java can hold it as an
		/// EventListener. Java calls reach it through the n_ connectors of IEventListenerInvoker,
		/// and each interface method forwards to the matching delegate field.
		/// </summary>
		[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/FeedSession_EventListenerImplementor")]
		internal sealed class IEventListenerImplementor : global::Java.Lang.Object, IEventListener {
			/// <summary>
			/// Reported as the sender of every event; FeedSession sets it to itself through
			/// __CreateIEventListenerImplementor.
			/// </summary>
			object sender;

			/// <summary>
			/// StartCreateInstance makes the Java peer with its no-argument constructor, and the
			/// base constructor takes ownership of the local reference; FinishCreateInstance
			/// completes construction before sender is stored.
			/// </summary>
			public IEventListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/FeedSession_EventListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Public delegate fields rather than events, so EventHelper's setter lambdas in
			/// FeedSession can combine and remove handlers directly.
			/// </summary>
			public EventHandler<CacheFilesAvailableEventArgs> CacheFilesAvailableHandler;

			public void CacheFilesAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.CacheInfo> p0)
			{
				// Copying the field to a local before the null check means a handler removed on
				// another thread between the check and the call cannot cause a
				// NullReferenceException.
				var __h = CacheFilesAvailableHandler;
				if (__h != null)
					__h (sender, new CacheFilesAvailableEventArgs (p0));
			}

			public EventHandler NoMoreMusicHandler;

			public void NoMoreMusic ()
			{
				// Same copy-then-check pattern; a fresh EventArgs is built for each call.
				var __h = NoMoreMusicHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			public EventHandler<RemoteOfflineStationListAvailableEventArgs> RemoteOfflineStationListAvailableHandler;

			public void RemoteOfflineStationListAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0)
			{
				// Wraps the received list in new event args on every call, so handlers of one call
				// never share an args object with another.
				var __h = RemoteOfflineStationListAvailableHandler;
				if (__h != null)
					__h (sender, new RemoteOfflineStationListAvailableEventArgs (p0));
			}

			public EventHandler SessionAvailableHandler;

			public void SessionAvailable ()
			{
				// Argument-less event, raised with an empty EventArgs.
				var __h = SessionAvailableHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			public EventHandler<SessionNotAvailableEventArgs> SessionNotAvailableHandler;

			public void SessionNotAvailable (global::Java.Lang.Exception p0)
			{
				// The exception is passed through as received, including null.
				var __h = SessionNotAvailableHandler;
				if (__h != null)
					__h (sender, new SessionNotAvailableEventArgs (p0));
			}

			public EventHandler<SkipStatusDidChangeEventArgs> SkipStatusDidChangeHandler;

			public void SkipStatusDidChange (bool p0)
			{
				// The boolean is copied into new args per call.
				var __h = SkipStatusDidChangeHandler;
				if (__h != null)
					__h (sender, new SkipStatusDidChangeEventArgs (p0));
			}

			public EventHandler<StationInfoAvailableEventArgs> StationInfoAvailableHandler;

			public void StationInfoAvailable (global::FM.Feed.Android.Playersdk.Models.Station p0, global::FM.Feed.Android.Playersdk.IStationDownloadListener p1)
			{
				// Both the station and the download listener go into one args object.
				var __h = StationInfoAvailableHandler;
				if (__h != null)
					__h (sender, new StationInfoAvailableEventArgs (p0, p1));
			}

			public EventHandler<StationListAvailableEventArgs> StationListAvailableHandler;

			public void StationListAvailable (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> p0)
			{
				// Same forwarding as the offline station list, using
				// StationListAvailableEventArgs.
				var __h = StationListAvailableHandler;
				if (__h != null)
					__h (sender, new StationListAvailableEventArgs (p0));
			}

			public EventHandler<UnexpectedErrorEventArgs> UnexpectedErrorHandler;

			public void UnexpectedError (global::Java.Lang.Exception p0)
			{
				// The last of the nine forwarding methods; nothing runs when no handler is
				// attached.
				var __h = UnexpectedErrorHandler;
				if (__h != null)
					__h (sender, new UnexpectedErrorEventArgs (p0));
			}
			/// <summary>
			/// True only when all nine fields are null. EventHelper checks it after each removal,
			/// and a true result leads to the throwing unregister lambda in FeedSession.
			/// </summary>
			internal static bool __IsEmpty (IEventListenerImplementor value)
			{
				return value.CacheFilesAvailableHandler == null && value.NoMoreMusicHandler == null && value.RemoteOfflineStationListAvailableHandler == null && value.SessionAvailableHandler == null && value.SessionNotAvailableHandler == null && value.SkipStatusDidChangeHandler == null && value.StationInfoAvailableHandler == null && value.StationListAvailableHandler == null && value.UnexpectedErrorHandler == null;
			}
		}
		// Metadata.xml XPath interface reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/interface[@name='FeedSession.ClientIdListener']"
		[Register ("fm/feed/android/playersdk/FeedSession$ClientIdListener", "", "FM.Feed.Android.Playersdk.FeedSession/IClientIdListenerInvoker")]
		public interface IClientIdListener : IJavaObject, IDisposable, IJavaPeerable {

			/// <summary>
			/// Failure callback for GenerateClientId; takes a Throwable rather than an Exception.
			/// </summary>
			[Register ("onError", "(Ljava/lang/Throwable;)V", "GetOnError_Ljava_lang_Throwable_Handler:FM.Feed.Android.Playersdk.FeedSession/IClientIdListenerInvoker, fenreVio.Feed.FM.Android")]
			void OnError (global::Java.Lang.Throwable p0);

			/// <summary>
			/// Success callback carrying the client id string.
			/// </summary>
			[Register ("onSuccess", "(Ljava/lang/String;)V", "GetOnSuccess_Ljava_lang_String_Handler:FM.Feed.Android.Playersdk.FeedSession/IClientIdListenerInvoker, fenreVio.Feed.FM.Android")]
			void OnSuccess (string p0);
		}

		/// <summary>
		/// Invoker for Java implementations of ClientIdListener, built like IEventListenerInvoker:
		/// validated handle, global class reference, and lazily cached method IDs.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession$ClientIdListener", DoNotGenerateAcw=true)]
		internal class IClientIdListenerInvoker : global::Java.Lang.Object, IClientIdListener {

			/// <summary>
			/// Peer table keyed on the ClientIdListener interface name, used for the instance check
			/// in Validate.
			/// </summary>
			internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession$ClientIdListener", typeof (IClientIdListenerInvoker));

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Global reference to the wrapped object's concrete class; Dispose deletes it.
			/// </summary>
			IntPtr class_ref;

			public static IClientIdListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IClientIdListener> (handle, transfer);
			}

			/// <summary>
			/// Rejects handles that are not ClientIdListener instances before the base constructor
			/// takes them.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.FeedSession.ClientIdListener"));
				return handle;
			}

			/// <summary>
			/// Frees the global class reference once, then lets the base release the object handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Promotes the object's class to a global reference, because the local one returned by
			/// GetObjectClass would not outlive this call.
			/// </summary>
			public IClientIdListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}


			static Delegate cb_onError_Ljava_lang_Throwable_;
			#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the native callback for onError.
			/// </summary>
			static Delegate GetOnError_Ljava_lang_Throwable_Handler ()
			{
				if (cb_onError_Ljava_lang_Throwable_ == null)
					cb_onError_Ljava_lang_Throwable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnError_Ljava_lang_Throwable_);
				return cb_onError_Ljava_lang_Throwable_;
			}

			/// <summary>
			/// Wraps the Throwable without ownership and dispatches to the managed OnError.
			/// </summary>
			static void n_OnError_Ljava_lang_Throwable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IClientIdListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IClientIdListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Throwable p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Throwable> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnError (p0);
			}
			#pragma warning restore 0169

			IntPtr id_onError_Ljava_lang_Throwable_;
			/// <summary>
			/// The method ID is looked up on first use, and the Throwable is passed as its handle
			/// or zero.
			/// </summary>
			public unsafe void OnError (global::Java.Lang.Throwable p0)
			{
				if (id_onError_Ljava_lang_Throwable_ == IntPtr.Zero)
					id_onError_Ljava_lang_Throwable_ = JNIEnv.GetMethodID (class_ref, "onError", "(Ljava/lang/Throwable;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onError_Ljava_lang_Throwable_, __args);
			}

			static Delegate cb_onSuccess_Ljava_lang_String_;
			#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the native callback for onSuccess.
			/// </summary>
			static Delegate GetOnSuccess_Ljava_lang_String_Handler ()
			{
				if (cb_onSuccess_Ljava_lang_String_ == null)
					cb_onSuccess_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnSuccess_Ljava_lang_String_);
				return cb_onSuccess_Ljava_lang_String_;
			}

			static void n_OnSuccess_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IClientIdListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IClientIdListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				// GetString with DoNotTransfer converts the Java string without deleting the
				// caller's reference.
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnSuccess (p0);
			}
			#pragma warning restore 0169

			IntPtr id_onSuccess_Ljava_lang_String_;
			public unsafe void OnSuccess (string p0)
			{
				if (id_onSuccess_Ljava_lang_String_ == IntPtr.Zero)
					id_onSuccess_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onSuccess", "(Ljava/lang/String;)V");
				// The string becomes a local reference that is deleted right after the call.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onSuccess_Ljava_lang_String_, __args);
				JNIEnv.DeleteLocalRef (native_p0);
			}

		}

		/// <summary>
		/// Holds the Throwable passed to onError.
		/// </summary>
		public class ErrorEventArgs : global::System.EventArgs
		{

			public ErrorEventArgs (global::Java.Lang.Throwable p0)
			{
				this.p0 = p0;
			}

			global::Java.Lang.Throwable p0;
			public global::Java.Lang.Throwable P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Holds the string passed to onSuccess.
		/// </summary>
		public class SuccessEventArgs : global::System.EventArgs
		{

			public SuccessEventArgs (string p0)
			{
				this.p0 = p0;
			}

			string p0;
			public string P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// Managed ClientIdListener with its own Java peer class. onError and onSuccess forward to
		/// OnErrorHandler and OnSuccessHandler with the sender given at construction.
		/// </summary>
		[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/FeedSession_ClientIdListenerImplementor")]
		internal sealed class IClientIdListenerImplementor : global::Java.Lang.Object, IClientIdListener {
			object sender;

			/// <summary>
			/// Creates the Java peer with its no-argument constructor, then stores the sender used
			/// for both callbacks.
			/// </summary>
			public IClientIdListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/FeedSession_ClientIdListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			public EventHandler<ErrorEventArgs> OnErrorHandler;

			public void OnError (global::Java.Lang.Throwable p0)
			{
				// Copied to a local before the null check so a concurrent removal cannot null it
				// between the check and the call.
				var __h = OnErrorHandler;
				if (__h != null)
					__h (sender, new ErrorEventArgs (p0));
			}

			public EventHandler<SuccessEventArgs> OnSuccessHandler;

			public void OnSuccess (string p0)
			{
				// Same pattern for the success path, wrapping the string in SuccessEventArgs.
				var __h = OnSuccessHandler;
				if (__h != null)
					__h (sender, new SuccessEventArgs (p0));
			}
			/// <summary>
			/// True only when neither handler field is set.
			/// </summary>
			internal static bool __IsEmpty (IClientIdListenerImplementor value)
			{
				return value.OnErrorHandler == null && value.OnSuccessHandler == null;
			}
		}
		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.Companion']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {

			/// <summary>
			/// Wrapper for the Java FeedSession$Companion object. Its methods are instance methods
			/// called nonvirtually, and there is no public constructor, so instances come only
			/// through the handle constructor.
			/// </summary>
			internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession$Companion", typeof (Companion));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java companion handle; no Java constructor runs here.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.Companion']/method[@name='changeBaseURL' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("changeBaseURL", "(Ljava/lang/String;)V", "")]
			public unsafe void ChangeBaseURL (string url)
			{
				// Passes the URL as a local Java string that is deleted in finally.
				const string __id = "changeBaseURL.(Ljava/lang/String;)V";
				IntPtr native_url = global::Android.Runtime.JNIEnv.NewString (url);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_url);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_url);
				}
			}


			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.Companion']/method[@name='persistClientId' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
			[global::Android.Runtime.Register ("persistClientId", "(Landroid/content/Context;Ljava/lang/String;)V", "")]
			public unsafe void PersistClientId (global::Android.Content.Context context, string clientId)
			{
				// Sends the context handle (zero for null) and the client id string; only the
				// string needs a local reference.
				const string __id = "persistClientId.(Landroid/content/Context;Ljava/lang/String;)V";
				IntPtr native_clientId = global::Android.Runtime.JNIEnv.NewString (clientId);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					__args [0] = new JniArgumentValue (((object) context) == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
					__args [1] = new JniArgumentValue (native_clientId);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_clientId);
				}
			}


			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.Companion']/method[@name='resetClientId' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[global::Android.Runtime.Register ("resetClientId", "(Landroid/content/Context;)V", "")]
			public unsafe void ResetClientId (global::Android.Content.Context context)
			{
				// Passes only the context handle, so there is nothing to release afterwards.
				const string __id = "resetClientId.(Landroid/content/Context;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (((object) context) == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}


			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.Companion']/method[@name='retrieveClientId' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[global::Android.Runtime.Register ("retrieveClientId", "(Landroid/content/Context;)Ljava/lang/String;", "")]
			public unsafe string RetrieveClientId (global::Android.Content.Context context)
			{
				// Converts the returned Java string with TransferLocalRef; a null Java string
				// gives a null result.
				const string __id = "retrieveClientId.(Landroid/content/Context;)Ljava/lang/String;";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (((object) context) == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Android.Runtime.JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

		}

		/// <summary>
		/// Holds the JSONArray passed to offlineLogSaveFailed.
		/// </summary>
		public class OfflineLogsEventArgs : global::System.EventArgs
		{

			public OfflineLogsEventArgs (global::Org.Json.JSONArray p0)
			{
				this.p0 = p0;
			}

			global::Org.Json.JSONArray p0;
			public global::Org.Json.JSONArray P0 {
				get { return p0; }
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/interface[@name='FeedSession.OfflineLogsListener']"
		[Register ("fm/feed/android/playersdk/FeedSession$OfflineLogsListener", "", "FM.Feed.Android.Playersdk.FeedSession/IOfflineLogsListenerInvoker")]
		public interface IOfflineLogsListener : IJavaObject, IDisposable, IJavaPeerable {

			/// <summary>
			/// Only callback of OfflineLogsListener; receives a JSONArray.
			/// </summary>
			[Register ("offlineLogSaveFailed", "(Lorg/json/JSONArray;)V", "GetOfflineLogSaveFailed_Lorg_json_JSONArray_Handler:FM.Feed.Android.Playersdk.FeedSession/IOfflineLogsListenerInvoker, fenreVio.Feed.FM.Android")]
			void OfflineLogSaveFailed (global::Org.Json.JSONArray p0);
		}

		/// <summary>
		/// Invoker for Java implementations of OfflineLogsListener, built the same way as the other
		/// invokers in this class.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession$OfflineLogsListener", DoNotGenerateAcw=true)]
		internal class IOfflineLogsListenerInvoker : global::Java.Lang.Object, IOfflineLogsListener {

			internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession$OfflineLogsListener", typeof (IOfflineLogsListenerInvoker));

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static IOfflineLogsListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IOfflineLogsListener> (handle, transfer);
			}

			/// <summary>
			/// Rejects handles that are not OfflineLogsListener instances, naming both classes in
			/// the exception message.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.FeedSession.OfflineLogsListener"));
				return handle;
			}

			/// <summary>
			/// Frees the global class reference once and zeroes it before base disposal.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Caches a global reference to the wrapped object's class for the method-ID lookup
			/// below.
			/// </summary>
			public IOfflineLogsListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}


			static Delegate cb_offlineLogSaveFailed_Lorg_json_JSONArray_;
			#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the native callback for offlineLogSaveFailed.
			/// </summary>
			static Delegate GetOfflineLogSaveFailed_Lorg_json_JSONArray_Handler ()
			{
				if (cb_offlineLogSaveFailed_Lorg_json_JSONArray_ == null)
					cb_offlineLogSaveFailed_Lorg_json_JSONArray_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OfflineLogSaveFailed_Lorg_json_JSONArray_);
				return cb_offlineLogSaveFailed_Lorg_json_JSONArray_;
			}

			/// <summary>
			/// Wraps the JSONArray without ownership and dispatches to the managed implementation.
			/// </summary>
			static void n_OfflineLogSaveFailed_Lorg_json_JSONArray_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				IOfflineLogsListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.IOfflineLogsListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Org.Json.JSONArray p0 = global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OfflineLogSaveFailed (p0);
			}
			#pragma warning restore 0169

			IntPtr id_offlineLogSaveFailed_Lorg_json_JSONArray_;
			/// <summary>
			/// Passes the array handle, or zero for null, to Java's offlineLogSaveFailed.
			/// </summary>
			public unsafe void OfflineLogSaveFailed (global::Org.Json.JSONArray p0)
			{
				if (id_offlineLogSaveFailed_Lorg_json_JSONArray_ == IntPtr.Zero)
					id_offlineLogSaveFailed_Lorg_json_JSONArray_ = JNIEnv.GetMethodID (class_ref, "offlineLogSaveFailed", "(Lorg/json/JSONArray;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_offlineLogSaveFailed_Lorg_json_JSONArray_, __args);
			}

		}

		/// <summary>
		/// Managed OfflineLogsListener with its own Java peer class. Its single delegate field is
		/// simply named Handler because the interface has one method.
		/// </summary>
		[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/FeedSession_OfflineLogsListenerImplementor")]
		internal sealed class IOfflineLogsListenerImplementor : global::Java.Lang.Object, IOfflineLogsListener {
			object sender;

			public IOfflineLogsListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/FeedSession_OfflineLogsListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Raised with OfflineLogsEventArgs whenever offlineLogSaveFailed is called, if a
			/// handler is attached.
			/// </summary>
			public EventHandler<OfflineLogsEventArgs> Handler;

			public void OfflineLogSaveFailed (global::Org.Json.JSONArray p0)
			{
				// Local copy before the null check, as in the other implementors.
				var __h = Handler;
				if (__h != null)
					__h (sender, new OfflineLogsEventArgs (p0));
			}
			/// <summary>
			/// True when no handler is attached.
			/// </summary>
			internal static bool __IsEmpty (IOfflineLogsListenerImplementor value)
			{
				return value.Handler == null;
			}
		}
		/// <summary>
		/// Holds the exception passed to onFailure of a skip request.
		/// </summary>
		public class FailureEventArgs : global::System.EventArgs
		{

			public FailureEventArgs (global::Java.Lang.Exception p0)
			{
				this.p0 = p0;
			}

			global::Java.Lang.Exception p0;
			public global::Java.Lang.Exception P0 {
				get { return p0; }
			}
		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/interface[@name='FeedSession.SkipRequestListener']"
		[Register ("fm/feed/android/playersdk/FeedSession$SkipRequestListener", "", "FM.Feed.Android.Playersdk.FeedSession/ISkipRequestListenerInvoker")]
		public interface ISkipRequestListener : IJavaObject, IDisposable, IJavaPeerable {

			/// <summary>
			/// Failure callback for RequestSkip, taking an Exception.
			/// </summary>
			[Register ("onFailure", "(Ljava/lang/Exception;)V", "GetOnFailure_Ljava_lang_Exception_Handler:FM.Feed.Android.Playersdk.FeedSession/ISkipRequestListenerInvoker, fenreVio.Feed.FM.Android")]
			void OnFailure (global::Java.Lang.Exception p0);

			/// <summary>
			/// Argument-less success callback. It shares the Java name onSuccess with
			/// ClientIdListener but has the signature ()V.
			/// </summary>
			[Register ("onSuccess", "()V", "GetOnSuccessHandler:FM.Feed.Android.Playersdk.FeedSession/ISkipRequestListenerInvoker, fenreVio.Feed.FM.Android")]
			void OnSuccess ();
		}

		/// <summary>
		/// Invoker for Java implementations of SkipRequestListener, with the same validation and
		/// class-reference handling as the other invokers.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession$SkipRequestListener", DoNotGenerateAcw=true)]
		internal class ISkipRequestListenerInvoker : global::Java.Lang.Object, ISkipRequestListener {

			internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession$SkipRequestListener", typeof (ISkipRequestListenerInvoker));

			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			IntPtr class_ref;

			public static ISkipRequestListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<ISkipRequestListener> (handle, transfer);
			}

			/// <summary>
			/// Rejects handles that are not SkipRequestListener instances.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.FeedSession.SkipRequestListener"));
				return handle;
			}

			/// <summary>
			/// Frees the global class reference once before base disposal.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Caches a global reference to the wrapped object's class for the method-ID lookups.
			/// </summary>
			public ISkipRequestListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}


			static Delegate cb_onFailure_Ljava_lang_Exception_;
			#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the native callback for onFailure.
			/// </summary>
			static Delegate GetOnFailure_Ljava_lang_Exception_Handler ()
			{
				if (cb_onFailure_Ljava_lang_Exception_ == null)
					cb_onFailure_Ljava_lang_Exception_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnFailure_Ljava_lang_Exception_);
				return cb_onFailure_Ljava_lang_Exception_;
			}

			/// <summary>
			/// Wraps the exception without ownership; a zero handle gives null.
			/// </summary>
			static void n_OnFailure_Ljava_lang_Exception_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				ISkipRequestListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.ISkipRequestListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::Java.Lang.Exception p0 = global::Java.Lang.Object.GetObject<global::Java.Lang.Exception> (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnFailure (p0);
			}
			#pragma warning restore 0169

			IntPtr id_onFailure_Ljava_lang_Exception_;
			/// <summary>
			/// Passes the exception handle, or zero for null, to Java's onFailure.
			/// </summary>
			public unsafe void OnFailure (global::Java.Lang.Exception p0)
			{
				if (id_onFailure_Ljava_lang_Exception_ == IntPtr.Zero)
					id_onFailure_Ljava_lang_Exception_ = JNIEnv.GetMethodID (class_ref, "onFailure", "(Ljava/lang/Exception;)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Throwable) p0).Handle);
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onFailure_Ljava_lang_Exception_, __args);
			}

			static Delegate cb_onSuccess;
			#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the argument-less onSuccess callback.
			/// </summary>
			static Delegate GetOnSuccessHandler ()
			{
				if (cb_onSuccess == null)
					cb_onSuccess = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnSuccess);
				return cb_onSuccess;
			}

			/// <summary>
			/// Only the receiver needs resolving before dispatch.
			/// </summary>
			static void n_OnSuccess (IntPtr jnienv, IntPtr native__this)
			{
				ISkipRequestListener __this = global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.FeedSession.ISkipRequestListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnSuccess ();
			}
			#pragma warning restore 0169

			IntPtr id_onSuccess;
			/// <summary>
			/// Looks up the ()V onSuccess on first use and calls it with no argument array.
			/// </summary>
			public void OnSuccess ()
			{
				if (id_onSuccess == IntPtr.Zero)
					id_onSuccess = JNIEnv.GetMethodID (class_ref, "onSuccess", "()V");
				JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onSuccess);
			}

		}

		/// <summary>
		/// Managed SkipRequestListener with its own Java peer class, forwarding onFailure and
		/// onSuccess to two delegate fields.
		/// </summary>
		[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/FeedSession_SkipRequestListenerImplementor")]
		internal sealed class ISkipRequestListenerImplementor : global::Java.Lang.Object, ISkipRequestListener {
			object sender;

			/// <summary>
			/// Creates the Java peer, then stores the sender reported by both callbacks.
			/// </summary>
			public ISkipRequestListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/FeedSession_SkipRequestListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			public EventHandler<FailureEventArgs> OnFailureHandler;

			public void OnFailure (global::Java.Lang.Exception p0)
			{
				// Local copy before the null check guards against a concurrent removal.
				var __h = OnFailureHandler;
				if (__h != null)
					__h (sender, new FailureEventArgs (p0));
			}

			public EventHandler OnSuccessHandler;

			public void OnSuccess ()
			{
				// The success path has no data, so it is raised with an empty EventArgs.
				var __h = OnSuccessHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}
			/// <summary>
			/// True only when neither handler is attached.
			/// </summary>
			internal static bool __IsEmpty (ISkipRequestListenerImplementor value)
			{
				return value.OnFailureHandler == null && value.OnSuccessHandler == null;
			}
		}
		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.WhenMappings']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession$WhenMappings", DoNotGenerateAcw=true)]
		public sealed class WhenMappings : global::Java.Lang.Object {

			/// <summary>
			/// Peer table for FeedSession$WhenMappings; the class binds no methods, only the
			/// plumbing needed to wrap a handle.
			/// </summary>
			internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession$WhenMappings", typeof (WhenMappings));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java handle without running a Java constructor.
			/// </summary>
			internal WhenMappings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

		}

		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.CancelledRequest']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedSession$CancelledRequest", DoNotGenerateAcw=true)]
		public sealed class CancelledRequest : global::Java.Lang.Exception {

			/// <summary>
			/// Peer table for the FeedSession$CancelledRequest exception class, which derives from
			/// Java.Lang.Exception.
			/// </summary>
			internal static readonly JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("fm/feed/android/playersdk/FeedSession$CancelledRequest", typeof (CancelledRequest));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java exception handle, for example one obtained from Java code.
			/// </summary>
			internal CancelledRequest (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedSession']/class[@name='FeedSession.CancelledRequest']/constructor[@name='FeedSession.CancelledRequest' and count(parameter)=0]"
			[global::Android.Runtime.Register (".ctor", "()V", "")]
			public unsafe CancelledRequest () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Casting to Throwable reaches the exception base's Handle; a nonzero value means
				// a Java object is already attached.
				if ((((global::Java.Lang.Throwable) this).Handle != IntPtr.Zero))
					return;

				// The no-argument constructor signature ()V takes no arguments, so null is passed
				// in place of an argument array.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			}
		}
	}
}
