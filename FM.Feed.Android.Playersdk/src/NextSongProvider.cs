/*
 * Exposes the Java class fm/feed/android/playersdk/NextSongProvider to managed code as a sealed
 * peer, and each of its properties and methods forwards through JNI to the Java member with the
 * same name. The static _members object holds the class reference and finds methods by
 * "name.signature" strings. Each call packs its arguments into a stack-allocated JniArgumentValue
 * array, passing IntPtr.Zero for null objects, invokes the method nonvirtually and wraps any
 * returned local reference as a managed peer. The methods that take a Kotlin continuation return a
 * raw Java object. WhenMappings is a nested peer with no members beyond the binding plumbing.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/NextSongProvider", DoNotGenerateAcw=true)]
	public sealed class NextSongProvider : global::Java.Lang.Object {
		/// <summary>
		/// Binding state shared by every instance: the JNI class plus the lookup of its instance
		/// methods by name and signature. class_ref and the Threshold members below all read from
		/// it.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/NextSongProvider", typeof (NextSongProvider));

		internal static new IntPtr class_ref {
			get {
				// Returns the raw JNI class handle held by _members, which keeps ownership of it.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType report this type's JNI class and managed type to the
		/// Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object. transfer decides whether this peer takes over the given
		/// reference or leaves it with the caller.
		/// </summary>
		internal NextSongProvider (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/constructor[@name='NextSongProvider' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.FeedSession']]"
		[Register (".ctor", "(Lfm/feed/android/playersdk/FeedSession;)V", "")]
		public unsafe NextSongProvider (FM.Feed.Android.Playersdk.FeedSession mSession) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base constructor was given IntPtr.Zero, so Handle is normally zero here. If a
			// Java instance is already attached, no second one is created.
			if (Handle != IntPtr.Zero)
				return;

			// One slot for the FeedSession argument. A null session is sent to Java as null.
			JniArgumentValue* __jargs = stackalloc JniArgumentValue [1];
			__jargs [0] = new JniArgumentValue (mSession == null ? IntPtr.Zero : ((global::Java.Lang.Object) mSession).Handle);
			// Creation runs in three steps that must stay in this order. StartCreateInstance
			// creates or allocates the Java object for the (FeedSession) signature, SetHandle
			// binds it to this peer and takes over the local reference, and FinishCreateInstance
			// completes construction with the same arguments. The handle has to be set before the
			// finish step because that step acts on this.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Lfm/feed/android/playersdk/FeedSession;)V", GetType (), __jargs);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Lfm/feed/android/playersdk/FeedSession;)V", this, __jargs);
		}

		/// <summary>
		/// Each getter and setter is its own JNI call to the Java accessor, and nothing is cached
		/// on the managed side.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play CurrentItem {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='getCurrentItem' and count(parameter)=0]"
			[Register ("getCurrentItem", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				// Calls getCurrentItem without virtual dispatch. GetObject takes ownership of the
				// returned local reference and yields null when Java returns null.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getCurrentItem.()Lfm/feed/android/playersdk/models/Play;", this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='setCurrentItem' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
			[Register ("setCurrentItem", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
			set {
				// setCurrentItem receives the Java handle of value, or null when value is null.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setCurrentItem.(Lfm/feed/android/playersdk/models/Play;)V", this, __args);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource CurrentMusicSource {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='getCurrentMusicSource' and count(parameter)=0]"
			[Register ("getCurrentMusicSource", "()Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;", "")]
			get {
				// Same pattern as CurrentItem, for the nested FeedAudioPlayer.MusicSource type.
				// The JNI signature uses $ for the nested Java class.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getCurrentMusicSource.()Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;", this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='setCurrentMusicSource' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.FeedAudioPlayer.MusicSource']]"
			[Register ("setCurrentMusicSource", "(Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;)V", "")]
			set {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setCurrentMusicSource.(Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;)V", this, __args);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.Models.Station CurrentStation {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='getCurrentStation' and count(parameter)=0]"
			[Register ("getCurrentStation", "()Lfm/feed/android/playersdk/models/Station;", "")]
			get {
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getCurrentStation.()Lfm/feed/android/playersdk/models/Station;", this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Station> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe bool MNextPlayInProgress {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='getMNextPlayInProgress' and count(parameter)=0]"
			[Register ("getMNextPlayInProgress", "()Z", "")]
			get {
				// The boolean comes back directly as a JNI value converted to bool, so there is no
				// reference to release.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("getMNextPlayInProgress.()Z", this, null);
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='setMNextPlayInProgress' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setMNextPlayInProgress", "(Z)V", "")]
			set {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The bool is passed by value as a JNI boolean argument.
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setMNextPlayInProgress.(Z)V", this, __args);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.Models.Play NextItem {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='getNextItem' and count(parameter)=0]"
			[Register ("getNextItem", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				// Like CurrentItem but read-only. The value is fetched from Java on each access.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getNextItem.()Lfm/feed/android/playersdk/models/Play;", this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.Models.PlayList PlayQueue {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='getPlayQueue' and count(parameter)=0]"
			[Register ("getPlayQueue", "()Lfm/feed/android/playersdk/models/PlayList;", "")]
			get {
				// The PlayList peer wraps the object returned by getPlayQueue, or is null if Java
				// returned null.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getPlayQueue.()Lfm/feed/android/playersdk/models/PlayList;", this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.PlayList> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='cacheNextPlayInStation' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Station'] and parameter[2][@type='kotlin.coroutines.Continuation']]"
		[Register ("cacheNextPlayInStation", "(Lfm/feed/android/playersdk/models/Station;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object CacheNextPlayInStation (global::FM.Feed.Android.Playersdk.Models.Station station, global::Kotlin.Coroutines.IContinuation _completion)
		{
			// Bound in Kotlin's continuation-passing form: the caller supplies an IContinuation as
			// the last argument and gets back a plain Java object. In that convention the object
			// is either the finished result or a suspension marker, and in the marker case the
			// real result is later delivered to _completion.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (station == null ? IntPtr.Zero : ((global::Java.Lang.Object) station).Handle);
			// The continuation must be a Java-backed object because its handle is passed as is.
			// Null becomes a Java null.
			__args [1] = new JniArgumentValue (_completion == null ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("cacheNextPlayInStation.(Lfm/feed/android/playersdk/models/Station;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", this, __args);
			// The result is wrapped only as Java.Lang.Object, so callers must cast or convert it
			// themselves.
			global::Java.Lang.Object __result = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			return __result;
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='cachePlayForAudioFile' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile'] and parameter[2][@type='kotlin.coroutines.Continuation']]"
		[Register ("cachePlayForAudioFile", "(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object CachePlayForAudioFile (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile, global::Kotlin.Coroutines.IContinuation _completion)
		{
			// Same continuation form as CacheNextPlayInStation, with an AudioFile instead of a
			// Station as the first argument.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (audioFile == null ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			__args [1] = new JniArgumentValue (_completion == null ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("cachePlayForAudioFile.(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", this, __args);
			// As with CacheNextPlayInStation, the caller has to interpret the returned object.
			global::Java.Lang.Object __result = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			return __result;
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='playStart' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Play']]"
		[Register ("playStart", "(Lfm/feed/android/playersdk/models/Play;)V", "")]
		public unsafe void PlayStart (global::FM.Feed.Android.Playersdk.Models.Play play)
		{
			// A plain void call that returns once Java's playStart returns. A null play is passed
			// as a Java null.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (play == null ? IntPtr.Zero : ((global::Java.Lang.Object) play).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("playStart.(Lfm/feed/android/playersdk/models/Play;)V", this, __args);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='requestNextPlay' and count(parameter)=1 and parameter[1][@type='kotlin.coroutines.Continuation']]"
		[Register ("requestNextPlay", "(Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object RequestNextPlay (global::Kotlin.Coroutines.IContinuation _completion)
		{
			// Takes only the continuation. The returned object follows the same convention as the
			// other continuation methods.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (_completion == null ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("requestNextPlay.(Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", this, __args);
			global::Java.Lang.Object __result = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			return __result;
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='requestPlayForAudioFile' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile'] and parameter[2][@type='kotlin.coroutines.Continuation']]"
		[Register ("requestPlayForAudioFile", "(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", "")]
		public unsafe global::Java.Lang.Object RequestPlayForAudioFile (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile, global::Kotlin.Coroutines.IContinuation _completion)
		{
			// Two slots, the AudioFile handle and then the continuation handle, in the order of
			// the Java signature. Swapping them would pass mismatched types to Java.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (audioFile == null ? IntPtr.Zero : ((global::Java.Lang.Object) audioFile).Handle);
			__args [1] = new JniArgumentValue (_completion == null ? IntPtr.Zero : ((global::Java.Lang.Object) _completion).Handle);
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("requestPlayForAudioFile.(Lfm/feed/android/playersdk/models/AudioFile;Lkotlin/coroutines/Continuation;)Ljava/lang/Object;", this, __args);
			global::Java.Lang.Object __result = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			return __result;
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider']/method[@name='setActiveStation' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Station']]"
		[Register ("setActiveStation", "(Lfm/feed/android/playersdk/models/Station;)V", "")]
		public unsafe void SetActiveStation (global::FM.Feed.Android.Playersdk.Models.Station station)
		{
			// Nonvirtual void call that forwards the station handle. Null is allowed at this
			// layer.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (station == null ? IntPtr.Zero : ((global::Java.Lang.Object) station).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setActiveStation.(Lfm/feed/android/playersdk/models/Station;)V", this, __args);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='NextSongProvider.WhenMappings']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/NextSongProvider$WhenMappings", DoNotGenerateAcw=true)]
		public sealed class WhenMappings : global::Java.Lang.Object {
			/// <summary>
			/// WhenMappings has its own _members for the nested Java class
			/// NextSongProvider$WhenMappings, so its class_ref and threshold members refer to that
			/// class and not to NextSongProvider.
			/// </summary>
			internal static new readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/NextSongProvider$WhenMappings", typeof (WhenMappings));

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
			/// The only constructor wraps an existing Java handle. With no public constructor,
			/// managed code cannot create an instance.
			/// </summary>
			internal WhenMappings (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

	}
}
