/*
 * Managed proxy for a Java OnDemandMusicSource that is built from a FeedSession. Every property
 * and method forwards to the Java object by a nonvirtual JNI call, looked up in _members by an id
 * of the form "name.signature". The properties read or replace the current and next Play and the
 * current PlayList, and read the session. RequestAudioFile and RequestNextPlay follow the Kotlin
 * suspend-function calling convention. They take a continuation and return a raw Java object,
 * which is either the result or the coroutine suspension marker, so callers must check which one
 * they got.
 */
using System;
using Android.Runtime;
using FM.Feed.Android.Playersdk.Models;
using Java.Interop;
using Kotlin.Coroutines;

namespace FM.Feed.Android.Playersdk {
	/// <summary>
	/// Sealed peer of an existing Java class; .NET code cannot subclass it.
	/// </summary>
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/OnDemandMusicSource", DoNotGenerateAcw=true)]
	public sealed class OnDemandMusicSource : global::Java.Lang.Object {

		/// <summary>
		/// Class handle from _members, hiding the base member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report this exact Java class and managed type to the
		/// base object.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "_members.JniPeerType is guaranteed to have its type preserved via the DynamicallyAccessedMembers attribute on _members.")]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "_members.ManagedPeerType is guaranteed to have its type preserved via the DynamicallyAccessedMembers attribute on _members.")]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an already existing Java object; transfer governs ownership of the reference.
		/// </summary>
		internal OnDemandMusicSource (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		/// <summary>
		/// Peer description used to resolve every method id in this class.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/OnDemandMusicSource", typeof (OnDemandMusicSource));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/constructor[@name='OnDemandMusicSource' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.FeedSession']]"
		[Register (".ctor", "(Lfm/feed/android/playersdk/FeedSession;)V", "")]
		public unsafe OnDemandMusicSource (global::FM.Feed.Android.Playersdk.FeedSession? mSession) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when a handle is already bound, so a second Java instance is never
			// created for this peer.
			if (Handle != IntPtr.Zero)
				return;

			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null session is sent as a null JNI reference; the Java constructor decides how to
			// handle it.
			__args [0] = new JniArgumentValue (mSession == null ? IntPtr.Zero : ((global::Java.Lang.Object) mSession).Handle);
			// StartCreateInstance creates the Java object for the runtime type, and SetHandle
			// binds its local reference to this peer before FinishCreateInstance runs the
			// constructor with the same arguments; that order means the Java constructor already
			// sees a bound managed peer.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lfm/feed/android/playersdk/FeedSession;)V", GetType (), __args);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Lfm/feed/android/playersdk/FeedSession;)V", this, __args);
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/field[@name='currentItem']"
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play CurrentItem {
			[Register ("getCurrentItem", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				const string __id = "getCurrentItem.()Lfm/feed/android/playersdk/models/Play;";
				// The nonvirtual call invokes OnDemandMusicSource's own getter; null stands for an
				// empty argument list.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// TransferLocalRef hands the returned local reference to the resulting Play peer.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setCurrentItem", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
			set {
				const string __id = "setCurrentItem.(Lfm/feed/android/playersdk/models/Play;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Setting null sends a null JNI reference to setCurrentItem.
				__args [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/field[@name='currentPlayList']"
		public unsafe global::FM.Feed.Android.Playersdk.Models.PlayList CurrentPlayList {
			[Register ("getCurrentPlayList", "()Lfm/feed/android/playersdk/models/PlayList;", "")]
			get {
				const string __id = "getCurrentPlayList.()Lfm/feed/android/playersdk/models/PlayList;";
				// Same getter pattern, returning the PlayList peer and taking over the returned
				// local reference.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.PlayList> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setCurrentPlayList", "(Lfm/feed/android/playersdk/models/PlayList;)V", "")]
			set {
				const string __id = "setCurrentPlayList.(Lfm/feed/android/playersdk/models/PlayList;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null PlayList is passed to setCurrentPlayList as a null reference.
				__args [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/field[@name='mSession']"
		public unsafe global::FM.Feed.Android.Playersdk.FeedSession MSession {
			// Read-only in this wrapper: only a getter is bound for the session.
			[Register ("getMSession", "()Lfm/feed/android/playersdk/FeedSession;", "")]
			get {
				const string __id = "getMSession.()Lfm/feed/android/playersdk/FeedSession;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedSession> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/field[@name='nextItem']"
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play NextItem {
			[Register ("getNextItem", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				const string __id = "getNextItem.()Lfm/feed/android/playersdk/models/Play;";
				// Reads the next Play held by the Java object.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setNextItem", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
			set {
				const string __id = "setNextItem.(Lfm/feed/android/playersdk/models/Play;)V";
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Replaces the next Play on the Java side; null becomes a null reference.
				__args [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/method[@name='playStart' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[Register ("playStart", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
		public unsafe void PlayStart (global::FM.Feed.Android.Playersdk.Models.Play play)
		{
			// Passes one Play to playStart; the call returns nothing, so any effect stays on the
			// Java side.
			const string __id = "playStart.(Lfm/feed/android/playersdk/models/Play;)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (play == null ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/method[@name='requestAudioFile' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile'] and parameter[2][@type='kotlin.coroutines.Continuation&lt;? super java.lang.String&gt;']]"
		[Register ("requestAudioFile", "(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object? RequestAudioFile (global::FM.Feed.Android.Playersdk.Models.AudioFile? audioFile, global::Kotlin.Coroutines.IContinuation? _completion)
		{
			// The JNI signature shows a suspend function: the continuation is the last argument
			// and the return type is a plain Object.
			const string __id = "requestAudioFile.(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (audioFile == null ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			// A null continuation is sent as a null reference, and the Java side defines what
			// happens then.
			__args [1] = new JniArgumentValue (_completion == null ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// The result is returned as an untyped Java object, which may be the requested String
			// or the suspension marker, in which case the value arrives later through the
			// continuation.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OnDemandMusicSource']/method[@name='requestNextPlay' and count(parameter)=1 and parameter[1][@type='kotlin.coroutines.Continuation&lt;? super fm.feed.android.playersdk.models.Play&gt;']]"
		[Register ("requestNextPlay", "(Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object? RequestNextPlay (global::Kotlin.Coroutines.IContinuation? _completion)
		{
			// Suspend call with only the continuation as argument; the Play it produces comes back
			// directly or later through the continuation.
			const string __id = "requestNextPlay.(Lkotlin/coroutines/Continuation;)Ljava/lang/Object;";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (_completion == null ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
			// The returned local reference is handed to the peer, which stays untyped until the
			// caller tells a Play apart from the suspension marker.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

	}
}
