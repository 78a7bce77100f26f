/*
 * Exposes a Java station music source to C# as a managed peer built from a FeedSession. Three
 * read-write properties, the current play, the active station and the next play, forward each get
 * and set to the Java getter and setter, so the Java object holds that state and the managed side
 * stores none. FetchNextStationPlay and RequestAudioFile wrap Kotlin suspend functions: the caller
 * passes a continuation and receives either the result or the coroutine suspension marker, in
 * which case the result arrives later through the continuation. PlayStart passes a play to the
 * Java method of the same name.
 */
using System;
using Android.Runtime;
using Java.Interop;
using FM.Feed.Android.Playersdk.Models;
using Kotlin.Coroutines;


namespace FM.Feed.Android.Playersdk {

	/// <summary>
	/// Binds this managed type to the Java class path; every JNI lookup below depends on that path.
	/// </summary>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/StationMusicSource", DoNotGenerateAcw=true)]
	public sealed class StationMusicSource : global::Java.Lang.Object {
		/// <summary>
		/// JNI class handle for the Java class, shared by all instances through _members.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the Java.Lang.Object base this type's member table.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this binding's JNI class and managed type to the Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer tells the base whether this wrapper takes over
		/// the reference.
		/// </summary>
		internal StationMusicSource (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}


		/// <summary>
		/// Caches class and method IDs keyed by the "name.signature" strings used in each member
		/// below.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/StationMusicSource", typeof (StationMusicSource));

		/// <summary>
		/// The JNI signature takes one FeedSession and returns void; it must match the Java
		/// constructor exactly.
		/// </summary>
		[Register (".ctor", "(Lfm/feed/android/playersdk/FeedSession;)V", "")]
		public unsafe StationMusicSource (global::FM.Feed.Android.Playersdk.FeedSession mSession) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already bound, so the constructor stops
			// rather than creating another.
			if (Handle != IntPtr.Zero)
				return;

			// One-slot argument buffer on the stack, valid only for the duration of this
			// constructor.
			var __args = stackalloc JniArgumentValue [1];
			// A null session is passed to Java as a null reference (IntPtr.Zero) rather than
			// failing on the managed side.
			__args [0] = new JniArgumentValue ((mSession == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mSession).Handle);
			// SetHandle must come between StartCreateInstance and FinishCreateInstance so the
			// finishing step works on this instance's handle, which takes over the local
			// reference.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lfm/feed/android/playersdk/FeedSession;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Lfm/feed/android/playersdk/FeedSession;)V", this, __args);
		}


		/// <summary>
		/// Reads and writes go straight to the Java getCurrentPlay and setCurrentPlay, so a value
		/// set here is what a later get returns only as far as the Java side keeps it.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play CurrentPlay {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='getCurrentPlay' and count(parameter)=0]"
			[Register ("getCurrentPlay", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				const string __id = "getCurrentPlay.()Lfm/feed/android/playersdk/models/Play;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='setCurrentPlay' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
			[Register ("setCurrentPlay", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
			set {
				const string __id = "setCurrentPlay.(Lfm/feed/android/playersdk/models/Play;)V";
				var __args = stackalloc JniArgumentValue [1];
				// A null value reaches the Java setter as null.
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Forwards to getMActiveStation and setMActiveStation; the odd name follows the Java
		/// accessor names as they stand.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.Station MActiveStation {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='getMActiveStation' and count(parameter)=0]"
			[Register ("getMActiveStation", "()Lfm/feed/android/playersdk/models/Station;", "")]
			get {
				const string __id = "getMActiveStation.()Lfm/feed/android/playersdk/models/Station;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Station> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='setMActiveStation' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Station']]"
			[Register ("setMActiveStation", "(Lfm/feed/android/playersdk/models/Station;)V", "")]
			set {
				const string __id = "setMActiveStation.(Lfm/feed/android/playersdk/models/Station;)V";
				var __args = stackalloc JniArgumentValue [1];
				// A null station reaches the Java setter as null.
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Forwards to getMNextPlay and setMNextPlay in the same way as CurrentPlay.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play MNextPlay {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='getMNextPlay' and count(parameter)=0]"
			[Register ("getMNextPlay", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				const string __id = "getMNextPlay.()Lfm/feed/android/playersdk/models/Play;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='setMNextPlay' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
			[Register ("setMNextPlay", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
			set {
				const string __id = "setMNextPlay.(Lfm/feed/android/playersdk/models/Play;)V";
				var __args = stackalloc JniArgumentValue [1];
				// A null play reaches the Java setter as null.
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='fetchNextStationPlay' and count(parameter)=1 and parameter[1][@type='kotlin.coroutines.Continuation&lt;? super fm.feed.android.playersdk.models.StationPlay&gt;']]"
		[Register ("fetchNextStationPlay", "(Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object FetchNextStationPlay (global::Kotlin.Coroutines.IContinuation _completion)
		{
			// Kotlin suspend function seen from the JVM: it takes a Continuation and returns
			// Object, where the Continuation is typed for StationPlay.
			const string __id = "fetchNextStationPlay.(Lkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			var __args = stackalloc JniArgumentValue [1];
			// The continuation must be a Java-side object whose handle can be passed; null goes
			// through as a Java null.
			__args [0] = new JniArgumentValue ((_completion == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// The result is returned untyped, either the StationPlay value or the suspension
			// marker; callers must check which before casting.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='playStart' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[Register ("playStart", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
		public unsafe void PlayStart (global::FM.Feed.Android.Playersdk.Models.Play play)
		{
			const string __id = "playStart.(Lfm/feed/android/playersdk/models/Play;)V";
			var __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((play == null) ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			// Calls the Java playStart with the given play, passing null as a Java null.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='StationMusicSource']/method[@name='requestAudioFile' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile'] and parameter[2][@type='kotlin.coroutines.Continuation&lt;? super fm.feed.android.playersdk.models.StationPlay&gt;']]"
		[Register ("requestAudioFile", "(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object RequestAudioFile (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile, global::Kotlin.Coroutines.IContinuation _completion)
		{
			// Suspend function taking an AudioFile plus a continuation typed for StationPlay; the
			// continuation is always the last JNI argument.
			const string __id = "requestAudioFile.(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			// Two-slot stack buffer, ordered audioFile then _completion to match the signature.
			var __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			__args [1] = new JniArgumentValue ((_completion == null) ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// The result is returned untyped, as with FetchNextStationPlay: either the StationPlay
			// or the suspension marker, with a suspended result delivered through _completion.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
