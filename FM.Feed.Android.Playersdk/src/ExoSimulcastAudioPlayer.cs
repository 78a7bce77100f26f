/*
 * Wraps a Java audio player object so .NET code can create it, drive playback and read its state.
 * The constructor builds the Java object from a context, a looper and a token string. Each
 * property and method then forwards to the Java method named in its id string through the shared
 * _members table. The four .NET events share one listener implementor. The first handler added
 * registers that implementor with the Java player through SetEventListener, and removing the last
 * handler unregisters it by passing null.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Lang;
using FM.Feed.Android.Playersdk.Models;
using Android.Content;
using Android.OS;
using Android.Bluetooth;
using Java.Util.Concurrent;
using AUtil = Android.Util;
using Android.Media;
using Java.IO;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {
    // Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']"
    [global::Android.Runtime.Register ("fm/feed/android/playersdk/ExoSimulcastAudioPlayer", DoNotGenerateAcw=true)]
    public sealed class ExoSimulcastAudioPlayer : global::Java.Lang.Object {

		/// <summary>
		/// Holds the one listener implementor that all four events share, so adding a second
		/// event's handler reuses the listener already registered with Java. Because the reference
		/// is weak, this field alone does not keep the implementor alive; once it has been
		/// collected, the next add creates and registers a fresh one.
		/// </summary>
		private global::System.WeakReference weak_implementor_SetEventListener;

		/// <summary>Occurs when PlayItemBeganPlayback is raised.</summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.PlayItemBeganPlaybackEventArgs> PlayItemBeganPlayback {
			add {
				// If the weak reference has no live implementor, EventHelper creates one with
				// __CreateISimulcastEventListenerImplementor and passes it to SetEventListener; it
				// then attaches this handler to that implementor's PlayItemBeganPlayback delegate.
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor> (
						ref weak_implementor_SetEventListener,
						__CreateISimulcastEventListenerImplementor,
						SetEventListener,
						(__h) => __h.OnPlayItemBeganPlaybackHandler += value);
			}
			remove {
				// Detaches the handler from the shared implementor; if __IsEmpty then reports no
				// handlers left on any of the four delegates, the Java listener is cleared with
				// SetEventListener(null).
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor>(
						ref weak_implementor_SetEventListener,
						global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor.__IsEmpty,
						(__v) => SetEventListener (null),
						(__h) => __h.OnPlayItemBeganPlaybackHandler -= value);
			}
		}

		/// <summary>Occurs when PlayerError is raised.</summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.PlayerErrorEventArgs> PlayerError {
			add {
				// Same shared registration path as the other events; only the delegate that
				// receives the handler differs.
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor> (
						ref weak_implementor_SetEventListener,
						__CreateISimulcastEventListenerImplementor,
						SetEventListener,
						(__h) => __h.OnPlayerErrorHandler += value);
			}
			remove {
				// Removing this handler clears the Java listener only when the other three events
				// have no handlers left either.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor>(
						ref weak_implementor_SetEventListener,
						global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor.__IsEmpty,
						(__v) => SetEventListener (null),
						(__h) => __h.OnPlayerErrorHandler -= value);
			}
		}

		/// <summary>Occurs when PlayerStateChanged is raised.</summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.PlayerStateChangedEventArgs> PlayerStateChanged {
			add {
				// Shares the implementor with the other events, so subscribing here does not
				// replace a listener already registered for them.
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor> (
						ref weak_implementor_SetEventListener,
						__CreateISimulcastEventListenerImplementor,
						SetEventListener,
						(__h) => __h.OnPlayerStateChangedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor>(
						ref weak_implementor_SetEventListener,
						global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor.__IsEmpty,
						(__v) => SetEventListener (null),
						(__h) => __h.OnPlayerStateChangedHandler -= value);
			}
		}

		/// <summary>Occurs when ProgressUpdate is raised.</summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.SimulcastEventListenerProgressUpdateEventArgs> ProgressUpdate {
			add {
				// Progress handlers land on the same implementor; a handler added after the Java
				// listener was cleared makes EventHelper register a listener again.
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor> (
						ref weak_implementor_SetEventListener,
						__CreateISimulcastEventListenerImplementor,
						SetEventListener,
						(__h) => __h.OnProgressUpdateHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.ISimulcastEventListener, global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor>(
						ref weak_implementor_SetEventListener,
						global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor.__IsEmpty,
						(__v) => SetEventListener (null),
						(__h) => __h.OnProgressUpdateHandler -= value);
			}
		}

		/// <summary>
		/// Exposes the JNI class handle that _members resolved from the class name, for code that
		/// needs the raw class reference.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Points every member lookup on this object at the table built for this Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the Java class this wrapper is bound to; the runtime compares it with the
		/// object's own class when choosing how to dispatch calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Managed counterpart of ThresholdClass, here always ExoSimulcastAudioPlayer.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Resolves the Java class by its JNI name and caches method ids; every id string below,
		/// such as "play.()V", is looked up in this table.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/ExoSimulcastAudioPlayer", typeof (ExoSimulcastAudioPlayer));
		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer.Companion']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/ExoSimulcastAudioPlayer$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {


			internal static IntPtr class_ref {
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
			/// Wraps an existing Java Companion reference; transfer decides whether the wrapper
			/// takes ownership of that reference.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

			/// <summary>
			/// The new modifier hides the base type's table, so member lookups on Companion resolve
			/// against the nested Java class rather than java.lang.Object.
			/// </summary>
			internal static new readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/ExoSimulcastAudioPlayer$Companion", typeof (ExoSimulcastAudioPlayer.Companion));
		}

		/// <summary>
		/// Wraps a Java player that already exists instead of constructing one; used when a Java
		/// reference is turned into a managed object.
		/// </summary>
		internal ExoSimulcastAudioPlayer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/constructor[@name='ExoSimulcastAudioPlayer' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.os.Looper'] and parameter[3][@type='java.lang.String']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/os/Looper;Ljava/lang/String;)V", "")]
		public unsafe ExoSimulcastAudioPlayer (global::Android.Content.Context mContext, global::Android.OS.Looper looper, string token) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer is already attached to this object, so a second
			// Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			// The token is copied into a Java string as a local reference, which the finally block
			// releases whether or not construction succeeds.
			IntPtr native_token = JNIEnv.NewString (token);
			try {
				// The three slots follow the order of the constructor signature: context, looper,
				// token.
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// A null context or looper is passed as a Java null reference rather than failing
				// here.
				__args [0] = new JniArgumentValue (mContext == null ? IntPtr.Zero : ((global::Java.Lang.Object) mContext).Handle);
				__args [1] = new JniArgumentValue (looper == null ? IntPtr.Zero : ((global::Java.Lang.Object) looper).Handle);
				__args [2] = new JniArgumentValue (native_token);
				// Allocates the Java object; the Java constructor has not run yet.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Landroid/os/Looper;Ljava/lang/String;)V", this.GetType (), __args);
				// The wrapper takes ownership of the new local reference before
				// FinishCreateInstance runs the Java constructor, so the object is already bound
				// to this peer when that constructor executes.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Landroid/os/Looper;Ljava/lang/String;)V", this, __args);
			} finally {
				// Releases the token string's local reference; the Java object now holds its own
				// reference if it kept the string.
				JNIEnv.DeleteLocalRef (native_token);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.Models.Play CurrentPlay {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='getCurrentPlay' and count(parameter)=0]"
			[Register ("getCurrentPlay", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				// Id format is name, dot, JNI signature; it must match the Java method exactly or
				// the lookup fails.
				const string __id = "getCurrentPlay.()Lfm/feed/android/playersdk/models/Play;";

				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to the wrapper, which
				// releases it; a null Java result yields null.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='setCurrentPlay' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
			[Register ("setCurrentPlay", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
			set {
				const string __id = "setCurrentPlay.(Lfm/feed/android/playersdk/models/Play;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null Play is sent as a Java null reference.
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		public unsafe float CurrentTime {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='getCurrentTime' and count(parameter)=0]"
			[Register ("getCurrentTime", "()F", "")]
			get {
				const string __id = "getCurrentTime.()F";

				// A float comes back by value, so there is no reference to release, unlike the
				// object getters.
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
				return __rm;
			}
		}

		public unsafe global::Android.OS.Looper Looper {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='getLooper' and count(parameter)=0]"
			[Register ("getLooper", "()Landroid/os/Looper;", "")]
			get {
				const string __id = "getLooper.()Landroid/os/Looper;";

				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Wraps the Java looper and takes ownership of the returned local reference.
				return global::Java.Lang.Object.GetObject<global::Android.OS.Looper> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.SimulcastPlaybackState PlayerState {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='getPlayerState' and count(parameter)=0]"
			[Register ("getPlayerState", "()Lfm/feed/android/playersdk/SimulcastPlaybackState;", "")]
			get {
				const string __id = "getPlayerState.()Lfm/feed/android/playersdk/SimulcastPlaybackState;";

				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Returns the Java-side state object wrapped as SimulcastPlaybackState.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.SimulcastPlaybackState> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='setPlayerState' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.SimulcastPlaybackState']]"
			[Register ("setPlayerState", "(Lfm/feed/android/playersdk/SimulcastPlaybackState;)V", "")]
			set {
				const string __id = "setPlayerState.(Lfm/feed/android/playersdk/SimulcastPlaybackState;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null state is passed through as a Java null reference.
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		public unsafe string Token {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='getToken' and count(parameter)=0]"
			[Register ("getToken", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getToken.()Ljava/lang/String;";

				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Converts the Java string to a .NET string and releases its local reference in
				// the same step.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe float Volume {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='getVolume' and count(parameter)=0]"
			[Register ("getVolume", "()F", "")]
			get {
				const string __id = "getVolume.()F";

				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
				return __rm;
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='setVolume' and count(parameter)=1 and parameter[1][@type='float']]"
			[Register ("setVolume", "(F)V", "")]
			set {
				const string __id = "setVolume.(F)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The float goes to the Java setter unchanged; this wrapper applies no range
				// check.
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='play' and count(parameter)=0]"
		[Register ("play", "()V", "")]
		public unsafe void Play ()
		{
			const string __id = "play.()V";
			// Calls the Java play method with no arguments.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='setEventListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.SimulcastEventListener']]"
		[Register ("setEventListener", "(Lfm/feed/android/playersdk/SimulcastEventListener;)V", "")]
		public unsafe void SetEventListener (global::FM.Feed.Android.Playersdk.ISimulcastEventListener eventListener)
		{
			const string __id = "setEventListener.(Lfm/feed/android/playersdk/SimulcastEventListener;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// Passing null clears the Java listener; the remove accessors rely on this when the
			// last handler goes.
			__args [0] = new JniArgumentValue ((eventListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='ExoSimulcastAudioPlayer']/method[@name='stop' and count(parameter)=0]"
		[Register ("stop", "()V", "")]
		public unsafe void Stop ()
		{
			const string __id = "stop.()V";
			// Calls the Java stop method with no arguments.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		private global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor __CreateISimulcastEventListenerImplementor ()
		{
			// The implementor receives this player, so each event raised through it has this
			// player as its sender.
			return new global::FM.Feed.Android.Playersdk.ISimulcastEventListenerImplementor (this);
		}
	}
}
