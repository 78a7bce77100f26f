// Stand-in for the types of the Feed.fm music SDK (Java) that its binding, part 008, names and does not
// hold (the binding generator made them from the Java library). Compiled into 008.
// No JVM: plain peers (handle zero). The listener interfaces and their implementors (the objects that
// turn Java callbacks into .NET events) are written as the generator writes them; the models keep their
// values on the managed side.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk
{
	/// <summary>The player's states (a Java enum): one instance each.</summary>
	[Register ("fm/feed/android/playersdk/State", DoNotGenerateAcw = true)]
	public sealed partial class State : global::Java.Lang.Enum
	{
		/// <summary>
		/// Each state is a plain managed peer with handle zero, made once when the class is first
		/// used. In the binding, each constant is read from the Java enum's static field. Here
		/// every property returns that same single instance, so comparing states by reference gives
		/// the expected answer.
		/// </summary>
		State () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }

		public static State AvailableOfflineOnly { get; } = new State ();
		public static State Paused { get; } = new State ();
		public static State Playing { get; } = new State ();
		public static State ReadyToPlay { get; } = new State ();
		public static State Stalled { get; } = new State ();
		public static State Unavailable { get; } = new State ();
		public static State Uninitialized { get; } = new State ();
		public static State WaitingForItem { get; } = new State ();
	}

	[Register ("fm/feed/android/playersdk/MockLocations", DoNotGenerateAcw = true)]
	public sealed partial class MockLocations : global::Java.Lang.Enum
	{
		internal MockLocations (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	public partial class StateEventArgs : EventArgs
	{
		public StateEventArgs (global::FM.Feed.Android.Playersdk.State p0)
		{
			P0 = p0;
		}

		public global::FM.Feed.Android.Playersdk.State P0 { get; }
	}

	[Register ("fm/feed/android/playersdk/AudioFocusListener", "", "FM.Feed.Android.Playersdk.IAudioFocusListenerInvoker")]
	public partial interface IAudioFocusListener : IJavaObject, IJavaPeerable
	{
		void MusicPausedDueToAudioFocusLost (bool p0);
		void MusicWillBeResumedDueToAudioFocusGain ();
		void VolumeChangedDueToTransientLossOrGain (float p0);
	}

	[Register ("fm/feed/android/playersdk/MixingAudioPlayer", "", "FM.Feed.Android.Playersdk.IMixingAudioPlayerInvoker")]
	public partial interface IMixingAudioPlayer : IJavaObject, IJavaPeerable
	{
		bool BTrimmingEnabled { get; set; }
		global::FM.Feed.Android.Playersdk.Models.Play CurrentPlay { get; }
		float CurrentPlayDuration { get; }
		float CurrentPlayTime { get; }
		float FadeDuration { get; set; }
		IMixingAudioPlayerEventListener MEventListener { get; set; }
		State State { get; set; }
		float Volume { get; set; }
		void AddAudioAsset (global::FM.Feed.Android.Playersdk.Models.Play p0);
		void CacheMedia (string p0, int p1, ICacheMediaListener p2);
		void Destroy ();
		void Flush ();
		void FlushAndIncludeCurrent (bool p0);
		float MaxSeekableLengthInSeconds ();
		void Pause ();
		void Play ();
		void PrepareTrack (global::FM.Feed.Android.Playersdk.Models.Play p0);
		void RemoveCached (string p0);
		void SeekTo (float p0);
		void Skip ();
		void SkipWithCrossFade ();
	}

	[Register ("fm/feed/android/playersdk/StationDownloadListener", "", "FM.Feed.Android.Playersdk.IStationDownloadListenerInvoker")]
	public partial interface IStationDownloadListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("fm/feed/android/playersdk/ClientIdListener", "", "FM.Feed.Android.Playersdk.IClientIdListenerInvoker")]
	public partial interface IClientIdListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("fm/feed/android/playersdk/CachePreparedListener", "", "FM.Feed.Android.Playersdk.ICachePreparedListenerInvoker")]
	public partial interface ICachePreparedListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("fm/feed/android/playersdk/CacheMediaListener", "", "FM.Feed.Android.Playersdk.ICacheMediaListenerInvoker")]
	public partial interface ICacheMediaListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("fm/feed/android/playersdk/AvailabilityListener", "", "FM.Feed.Android.Playersdk.IAvailabilityListenerInvoker")]
	public partial interface IAvailabilityListener : IJavaObject, IJavaPeerable
	{
		void OnPlayerAvailable (global::FM.Feed.Android.Playersdk.FeedAudioPlayer p0);
		void OnPlayerUnavailable (global::Java.Lang.Exception p0);
	}

	[Register ("mono/fm/feed/android/playersdk/AvailabilityListenerImplementor")]
	internal sealed partial class IAvailabilityListenerImplementor : global::Java.Lang.Object, IAvailabilityListener
	{
		readonly object sender;

		public IAvailabilityListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/AvailabilityListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<PlayerAvailableEventArgs> OnPlayerAvailableHandler;

		public void OnPlayerAvailable (global::FM.Feed.Android.Playersdk.FeedAudioPlayer p0)
		{
			var __h = OnPlayerAvailableHandler;
			if (__h != null)
				__h (sender, new PlayerAvailableEventArgs (p0));
		}

		public EventHandler<PlayerUnavailableEventArgs> OnPlayerUnavailableHandler;

		public void OnPlayerUnavailable (global::Java.Lang.Exception p0)
		{
			var __h = OnPlayerUnavailableHandler;
			if (__h != null)
				__h (sender, new PlayerUnavailableEventArgs (p0));
		}

		internal static bool __IsEmpty (IAvailabilityListenerImplementor value)
		{
			return value.OnPlayerAvailableHandler == null && value.OnPlayerUnavailableHandler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/LikeStatusChangeListener", "", "FM.Feed.Android.Playersdk.ILikeStatusChangeListenerInvoker")]
	public partial interface ILikeStatusChangeListener : IJavaObject, IJavaPeerable
	{
		void OnLikeStatusChanged (global::FM.Feed.Android.Playersdk.Models.AudioFile p0);
	}

	[Register ("mono/fm/feed/android/playersdk/LikeStatusChangeListenerImplementor")]
	internal sealed partial class ILikeStatusChangeListenerImplementor : global::Java.Lang.Object, ILikeStatusChangeListener
	{
		readonly object sender;

		public ILikeStatusChangeListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/LikeStatusChangeListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<LikeStatusChangeEventArgs> Handler;

		public void OnLikeStatusChanged (global::FM.Feed.Android.Playersdk.Models.AudioFile p0)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new LikeStatusChangeEventArgs (p0));
		}

		internal static bool __IsEmpty (ILikeStatusChangeListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/MusicQueuedListener", "", "FM.Feed.Android.Playersdk.IMusicQueuedListenerInvoker")]
	public partial interface IMusicQueuedListener : IJavaObject, IJavaPeerable
	{
		void OnMusicQueued ();
	}

	[Register ("mono/fm/feed/android/playersdk/MusicQueuedListenerImplementor")]
	internal sealed partial class IMusicQueuedListenerImplementor : global::Java.Lang.Object, IMusicQueuedListener
	{
		readonly object sender;

		public IMusicQueuedListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/MusicQueuedListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler Handler;

		public void OnMusicQueued ()
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, EventArgs.Empty);
		}

		internal static bool __IsEmpty (IMusicQueuedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/PlayListener", "", "FM.Feed.Android.Playersdk.IPlayListenerInvoker")]
	public partial interface IPlayListener : IJavaObject, IJavaPeerable
	{
		void OnPlayStarted (global::FM.Feed.Android.Playersdk.Models.Play p0);
		void OnProgressUpdate (global::FM.Feed.Android.Playersdk.Models.Play p0, float p1, float p2);
		void OnSkipStatusChanged (bool p0);
	}

	[Register ("mono/fm/feed/android/playersdk/PlayListenerImplementor")]
	internal sealed partial class IPlayListenerImplementor : global::Java.Lang.Object, IPlayListener
	{
		readonly object sender;

		public IPlayListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/PlayListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<PlayStartedEventArgs> OnPlayStartedHandler;

		public void OnPlayStarted (global::FM.Feed.Android.Playersdk.Models.Play p0)
		{
			var __h = OnPlayStartedHandler;
			if (__h != null)
				__h (sender, new PlayStartedEventArgs (p0));
		}

		public EventHandler<ProgressUpdateEventArgs> OnProgressUpdateHandler;

		public void OnProgressUpdate (global::FM.Feed.Android.Playersdk.Models.Play p0, float p1, float p2)
		{
			var __h = OnProgressUpdateHandler;
			if (__h != null)
				__h (sender, new ProgressUpdateEventArgs (p0, p1, p2));
		}

		public EventHandler<SkipStatusChangedEventArgs> OnSkipStatusChangedHandler;

		public void OnSkipStatusChanged (bool p0)
		{
			var __h = OnSkipStatusChangedHandler;
			if (__h != null)
				__h (sender, new SkipStatusChangedEventArgs (p0));
		}

		internal static bool __IsEmpty (IPlayListenerImplementor value)
		{
			return value.OnPlayStartedHandler == null && value.OnProgressUpdateHandler == null && value.OnSkipStatusChangedHandler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/SkipListener", "", "FM.Feed.Android.Playersdk.ISkipListenerInvoker")]
	public partial interface ISkipListener : IJavaObject, IJavaPeerable
	{
		void RequestCompleted (bool p0);
	}

	[Register ("mono/fm/feed/android/playersdk/SkipListenerImplementor")]
	internal sealed partial class ISkipListenerImplementor : global::Java.Lang.Object, ISkipListener
	{
		readonly object sender;

		public ISkipListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/SkipListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<SkipEventArgs> Handler;

		public void RequestCompleted (bool p0)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new SkipEventArgs (p0));
		}

		internal static bool __IsEmpty (ISkipListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/StateListener", "", "FM.Feed.Android.Playersdk.IStateListenerInvoker")]
	public partial interface IStateListener : IJavaObject, IJavaPeerable
	{
		void OnStateChanged (global::FM.Feed.Android.Playersdk.State p0);
	}

	[Register ("mono/fm/feed/android/playersdk/StateListenerImplementor")]
	internal sealed partial class IStateListenerImplementor : global::Java.Lang.Object, IStateListener
	{
		readonly object sender;

		public IStateListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/StateListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<StateEventArgs> Handler;

		public void OnStateChanged (global::FM.Feed.Android.Playersdk.State p0)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new StateEventArgs (p0));
		}

		internal static bool __IsEmpty (IStateListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/StationChangedListener", "", "FM.Feed.Android.Playersdk.IStationChangedListenerInvoker")]
	public partial interface IStationChangedListener : IJavaObject, IJavaPeerable
	{
		void OnStationChanged (global::FM.Feed.Android.Playersdk.Models.Station p0);
	}

	[Register ("mono/fm/feed/android/playersdk/StationChangedListenerImplementor")]
	internal sealed partial class IStationChangedListenerImplementor : global::Java.Lang.Object, IStationChangedListener
	{
		readonly object sender;

		public IStationChangedListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/StationChangedListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<StationChangedEventArgs> Handler;

		public void OnStationChanged (global::FM.Feed.Android.Playersdk.Models.Station p0)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new StationChangedEventArgs (p0));
		}

		internal static bool __IsEmpty (IStationChangedListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/UnhandledErrorListener", "", "FM.Feed.Android.Playersdk.IUnhandledErrorListenerInvoker")]
	public partial interface IUnhandledErrorListener : IJavaObject, IJavaPeerable
	{
		void OnUnhandledError (global::FM.Feed.Android.Playersdk.FeedException p0);
	}

	[Register ("mono/fm/feed/android/playersdk/UnhandledErrorListenerImplementor")]
	internal sealed partial class IUnhandledErrorListenerImplementor : global::Java.Lang.Object, IUnhandledErrorListener
	{
		readonly object sender;

		public IUnhandledErrorListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/UnhandledErrorListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<UnhandledErrorEventArgs> Handler;

		public void OnUnhandledError (global::FM.Feed.Android.Playersdk.FeedException p0)
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, new UnhandledErrorEventArgs (p0));
		}

		internal static bool __IsEmpty (IUnhandledErrorListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/SessionUpdateListener", "", "FM.Feed.Android.Playersdk.ISessionUpdateListenerInvoker")]
	public partial interface ISessionUpdateListener : IJavaObject, IJavaPeerable
	{
		void OnUpdatedSessionAvailable ();
	}

	[Register ("mono/fm/feed/android/playersdk/SessionUpdateListenerImplementor")]
	internal sealed partial class ISessionUpdateListenerImplementor : global::Java.Lang.Object, ISessionUpdateListener
	{
		readonly object sender;

		public ISessionUpdateListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/SessionUpdateListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler Handler;

		public void OnUpdatedSessionAvailable ()
		{
			var __h = Handler;
			if (__h != null)
				__h (sender, EventArgs.Empty);
		}

		internal static bool __IsEmpty (ISessionUpdateListenerImplementor value)
		{
			return value.Handler == null;
		}
	}

	[Register ("fm/feed/android/playersdk/SimulcastEventListener", "", "FM.Feed.Android.Playersdk.ISimulcastEventListenerInvoker")]
	public partial interface ISimulcastEventListener : IJavaObject, IJavaPeerable
	{
		void OnPlayItemBeganPlayback (global::FM.Feed.Android.Playersdk.Models.Play p0);
		void OnPlayerError (global::Java.Lang.Exception p0);
		void OnPlayerStateChanged (global::FM.Feed.Android.Playersdk.SimulcastPlaybackState p0);
		void OnProgressUpdate (global::FM.Feed.Android.Playersdk.Models.Play p0, float p1, float p2);
	}

	[Register ("mono/fm/feed/android/playersdk/SimulcastEventListenerImplementor")]
	internal sealed partial class ISimulcastEventListenerImplementor : global::Java.Lang.Object, ISimulcastEventListener
	{
		readonly object sender;

		public ISimulcastEventListenerImplementor (object sender)
			: base (JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/SimulcastEventListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
		{
			JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<PlayItemBeganPlaybackEventArgs> OnPlayItemBeganPlaybackHandler;

		public void OnPlayItemBeganPlayback (global::FM.Feed.Android.Playersdk.Models.Play p0)
		{
			var __h = OnPlayItemBeganPlaybackHandler;
			if (__h != null)
				__h (sender, new PlayItemBeganPlaybackEventArgs (p0));
		}

		public EventHandler<PlayerErrorEventArgs> OnPlayerErrorHandler;

		public void OnPlayerError (global::Java.Lang.Exception p0)
		{
			var __h = OnPlayerErrorHandler;
			if (__h != null)
				__h (sender, new PlayerErrorEventArgs (p0));
		}

		public EventHandler<PlayerStateChangedEventArgs> OnPlayerStateChangedHandler;

		public void OnPlayerStateChanged (global::FM.Feed.Android.Playersdk.SimulcastPlaybackState p0)
		{
			var __h = OnPlayerStateChangedHandler;
			if (__h != null)
				__h (sender, new PlayerStateChangedEventArgs (p0));
		}

		public EventHandler<SimulcastEventListenerProgressUpdateEventArgs> OnProgressUpdateHandler;

		public void OnProgressUpdate (global::FM.Feed.Android.Playersdk.Models.Play p0, float p1, float p2)
		{
			var __h = OnProgressUpdateHandler;
			if (__h != null)
				__h (sender, new SimulcastEventListenerProgressUpdateEventArgs (p0, p1, p2));
		}

		internal static bool __IsEmpty (ISimulcastEventListenerImplementor value)
		{
			return value.OnPlayItemBeganPlaybackHandler == null && value.OnPlayerErrorHandler == null && value.OnPlayerStateChangedHandler == null && value.OnProgressUpdateHandler == null;
		}
	}
}

namespace FM.Feed.Android.Playersdk.Models
{
	[Register ("fm/feed/android/playersdk/models/Play", DoNotGenerateAcw = true)]
	public partial class Play : global::Java.Lang.Object
	{
		public Play () { }

		/// <summary>
		/// In the binding, a model's properties call the Java getters and setters. Here they are
		/// managed auto-properties, so a value set is seen only by managed code and starts out null
		/// or zero.
		/// </summary>
		public AudioFile AudioFile { get; set; }
	}

	[Register ("fm/feed/android/playersdk/models/AudioFile", DoNotGenerateAcw = true)]
	public partial class AudioFile : global::Java.Lang.Object
	{
		public AudioFile () { }

		/// <summary>
		/// Artist, Release, Track, duration and URL are plain managed values in this stub. A new
		/// AudioFile has all of them null or zero until a caller sets them.
		/// </summary>
		public Artist Artist { get; set; }
		public Release Release { get; set; }
		public Track Track { get; set; }
		public float DurationInSeconds { get; set; }
		public string Url { get; set; }
	}

	[Register ("fm/feed/android/playersdk/models/Artist", DoNotGenerateAcw = true)]
	public partial class Artist : global::Java.Lang.Object
	{
		public Artist () { }

		public string Name { get; set; }
	}

	[Register ("fm/feed/android/playersdk/models/Release", DoNotGenerateAcw = true)]
	public partial class Release : global::Java.Lang.Object
	{
		public Release () { }

		public string Title { get; set; }
	}

	[Register ("fm/feed/android/playersdk/models/Track", DoNotGenerateAcw = true)]
	public partial class Track : global::Java.Lang.Object
	{
		public Track () { }

		public string Title { get; set; }
	}

	[Register ("fm/feed/android/playersdk/models/Station", DoNotGenerateAcw = true)]
	public partial class Station : global::Java.Lang.Object
	{
		public Station () { }

		/// <summary>
		/// The options map is a managed dictionary set directly. It stays null until something
		/// assigns it.
		/// </summary>
		public IDictionary<string, global::Java.Lang.Object> Options { get; set; }
	}

	/// <summary>The stations the session offers (a java.util.ArrayList of Station).</summary>
	[Register ("fm/feed/android/playersdk/models/StationList", DoNotGenerateAcw = true)]
	public partial class StationList : global::Java.Lang.Object
	{
		/// <summary>
		/// The stations live in a managed list instead of the Java ArrayList the binding wraps.
		/// Size and Get read only this list.
		/// </summary>
		readonly List<Station> stations = new List<Station> ();

		public StationList () { }

		public StationList (IEnumerable<Station> stations)
		{
			this.stations.AddRange (stations);
		}

		public int Size () => stations.Count;

		/// <summary>
		/// An index outside the list throws ArgumentOutOfRangeException from the List indexer here.
		/// Java's ArrayList.get throws IndexOutOfBoundsException instead.
		/// </summary>
		public global::Java.Lang.Object Get (int index) => stations [index];

		/// <summary>The first station whose option <paramref name="key"/> reads <paramref name="value"/>, or null.</summary>
		public Station GetStationWithOption (string key, string value)
		{
			foreach (var station in stations)
				if (station.Options != null && station.Options.TryGetValue (key, out var option) && option?.ToString () == value)
					return station;
			return null;
		}
	}

	[Register ("fm/feed/android/playersdk/models/PlayList", DoNotGenerateAcw = true)]
	public partial class PlayList : global::Java.Lang.Object
	{
		/// <summary>
		/// The bound PlayList and its Editor carry the library's methods. In this stub they have
		/// only the handle constructor, so any call to those methods fails to compile against it.
		/// </summary>
		internal PlayList (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		[Register ("fm/feed/android/playersdk/models/PlayList$Editor", DoNotGenerateAcw = true)]
		public partial class Editor : global::Java.Lang.Object
		{
			internal Editor (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		}
	}

	[Register ("fm/feed/android/playersdk/models/CacheInfo", DoNotGenerateAcw = true)]
	public partial class CacheInfo : global::Java.Lang.Object
	{
		internal CacheInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("fm/feed/android/playersdk/models/NotificationStyle", DoNotGenerateAcw = true)]
	public partial class NotificationStyle : global::Java.Lang.Object
	{
		internal NotificationStyle (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace FM.Feed.Android.Playersdk.Models.Webservice
{
	[Register ("fm/feed/android/playersdk/models/webservice/FeedFMError", DoNotGenerateAcw = true)]
	public partial class FeedFMError : global::Java.Lang.Exception
	{
		internal FeedFMError (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}
