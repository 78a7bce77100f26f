// Stand-in for the types of the ExoPlayer Java library (2.12+) that its binding, part 007, names and does
// not hold (the binding generator made them from the Java library), and the listener interfaces and event
// data the app's player listeners (024 Hollywood) take. Compiled into 007.
// No JVM: plain peers (handle zero); only the members the parts call. Nothing raises a listener here, so
// the event data the listeners read keep the library's "unset" values.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2
{
	public enum PlaybackState
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.STATE_IDLE")]
		Idle = 1,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.STATE_BUFFERING")]
		Buffering = 2,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.STATE_READY")]
		Ready = 3,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.STATE_ENDED")]
		Ended = 4,
	}

	public enum RepeatMode
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.REPEAT_MODE_OFF")]
		Off = 0,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.REPEAT_MODE_ONE")]
		One = 1,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.REPEAT_MODE_ALL")]
		All = 2,
	}

	public enum PlaybackSuppressionReason
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.PLAYBACK_SUPPRESSION_REASON_NONE")]
		None = 0,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.PLAYBACK_SUPPRESSION_REASON_TRANSIENT_AUDIO_FOCUS_LOSS")]
		TransientAudioFocusLoss = 1,
	}

	public enum TimelineChangeReason
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.TIMELINE_CHANGE_REASON_PLAYLIST_CHANGED")]
		PlaylistChanged = 0,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.TIMELINE_CHANGE_REASON_SOURCE_UPDATE")]
		SourceUpdate = 1,
	}

	public enum MediaItemTransitionReason
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.MEDIA_ITEM_TRANSITION_REASON_REPEAT")]
		Repeat = 0,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.MEDIA_ITEM_TRANSITION_REASON_AUTO")]
		Auto = 1,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.MEDIA_ITEM_TRANSITION_REASON_SEEK")]
		Seek = 2,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/Player.MEDIA_ITEM_TRANSITION_REASON_PLAYLIST_CHANGED")]
		PlaylistChanged = 3,
	}

	public enum TrackType
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.TRACK_TYPE_NONE")]
		None = -2,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.TRACK_TYPE_UNKNOWN")]
		Unknown = -1,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.TRACK_TYPE_DEFAULT")]
		Default = 0,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.TRACK_TYPE_AUDIO")]
		Audio = 1,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.TRACK_TYPE_VIDEO")]
		Video = 2,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.TRACK_TYPE_TEXT")]
		Text = 3,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.TRACK_TYPE_METADATA")]
		Metadata = 4,
	}

	[Register ("com/google/android/exoplayer2/ExoPlaybackException", DoNotGenerateAcw = true)]
	public sealed partial class ExoPlaybackException : Java.Lang.Exception
	{
		internal ExoPlaybackException (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		/// <summary>
		/// Type has neither a setter nor an initializer, so in this stub it always reads the zero
		/// value of its enum, whatever the failure; the library sets the type from the kind of
		/// error when the exception is built.
		/// </summary>
		public ExoPlaybackExceptionType Type { get; }
	}

	[Register ("com/google/android/exoplayer2/Format", DoNotGenerateAcw = true)]
	public sealed partial class Format : Java.Lang.Object
	{
		/// <summary>
		/// The library builds Format through Format.Builder and exposes read-only fields, while
		/// this stub has a public constructor and a setter on every property so that callers can
		/// fill a Format directly; each numeric property starts at NoValue, as the library's
		/// builder leaves it when unset.
		/// </summary>
		public Format () { }
		internal Format (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		/// <summary>The value of a field the format does not know.</summary>
		public const int NoValue = -1;

		public string Id { get; set; }
		public string Language { get; set; }
		public int Bitrate { get; set; } = NoValue;
		public string Codecs { get; set; }
		public string SampleMimeType { get; set; }
		public int Width { get; set; } = NoValue;
		public int Height { get; set; } = NoValue;
		public float FrameRate { get; set; } = NoValue;
		public int ChannelCount { get; set; } = NoValue;
		public int SampleRate { get; set; } = NoValue;
	}

	[Register ("com/google/android/exoplayer2/FormatHolder", DoNotGenerateAcw = true)]
	public sealed partial class FormatHolder : Java.Lang.Object
	{
		internal FormatHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/MediaItem", DoNotGenerateAcw = true)]
	public sealed partial class MediaItem : Java.Lang.Object
	{
		internal MediaItem (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		[Register ("com/google/android/exoplayer2/MediaItem$AdsConfiguration", DoNotGenerateAcw = true)]
		public sealed partial class AdsConfiguration : Java.Lang.Object
		{
			internal AdsConfiguration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		}

		[Register ("com/google/android/exoplayer2/MediaItem$LiveConfiguration", DoNotGenerateAcw = true)]
		public sealed partial class LiveConfiguration : Java.Lang.Object
		{
			internal LiveConfiguration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
		}
	}

	[Register ("com/google/android/exoplayer2/Player$Events", DoNotGenerateAcw = true)]
	public sealed partial class PlayerEvents : Java.Lang.Object
	{
		internal PlayerEvents (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/PlaybackParameters", DoNotGenerateAcw = true)]
	public sealed partial class PlaybackParameters : Java.Lang.Object
	{
		internal PlaybackParameters (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/PlayerMessage", DoNotGenerateAcw = true)]
	public sealed partial class PlayerMessage : Java.Lang.Object
	{
		internal PlayerMessage (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		[Register ("com/google/android/exoplayer2/PlayerMessage$Target", "", "Com.Google.Android.Exoplayer2.PlayerMessage/ITargetInvoker")]
		public partial interface ITarget : IJavaObject, IJavaPeerable
		{
		}
	}

	[Register ("com/google/android/exoplayer2/RendererConfiguration", DoNotGenerateAcw = true)]
	public sealed partial class RendererConfiguration : Java.Lang.Object
	{
		internal RendererConfiguration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/Timeline", DoNotGenerateAcw = true)]
	public abstract partial class Timeline : Java.Lang.Object
	{
		protected Timeline (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public abstract int WindowCount { get; }
		public abstract int PeriodCount { get; }
		public bool IsEmpty => WindowCount == 0;

		/// <summary>The index of the period with this uid, or -1 (C.INDEX_UNSET) when none has it.</summary>
		public abstract int GetIndexOfPeriod (Java.Lang.Object uid);
	}

	[Register ("com/google/android/exoplayer2/Player$EventListener", "", "Com.Google.Android.Exoplayer2.IPlayerEventListenerInvoker")]
	public partial interface IPlayerEventListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/Player$DeviceComponent", "", "Com.Google.Android.Exoplayer2.IPlayerDeviceComponentInvoker")]
	public partial interface IPlayerDeviceComponent : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/Player$MetadataComponent", "", "Com.Google.Android.Exoplayer2.IPlayerMetadataComponentInvoker")]
	public partial interface IPlayerMetadataComponent : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/Player$TextComponent", "", "Com.Google.Android.Exoplayer2.IPlayerTextComponentInvoker")]
	public partial interface IPlayerTextComponent : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/Player$VideoComponent", "", "Com.Google.Android.Exoplayer2.IPlayerVideoComponentInvoker")]
	public partial interface IPlayerVideoComponent : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/RendererCapabilities", "", "Com.Google.Android.Exoplayer2.IRendererCapabilitiesInvoker")]
	public partial interface IRendererCapabilities : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Audio
{
	[Register ("com/google/android/exoplayer2/audio/AudioAttributes", DoNotGenerateAcw = true)]
	public sealed partial class AudioAttributes : Java.Lang.Object
	{
		internal AudioAttributes (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		// the library's defaults: unknown content, no flags, media usage, capture allowed by all (1)
		public int ContentType { get; }
		public int Flags { get; }
		public AudioUsage Usage { get; } = AudioUsage.Media;
		public int AllowedCapturePolicy { get; } = 1;
	}

	[Register ("com/google/android/exoplayer2/audio/AuxEffectInfo", DoNotGenerateAcw = true)]
	public sealed partial class AuxEffectInfo : Java.Lang.Object
	{
		internal AuxEffectInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/audio/AudioListener", "", "Com.Google.Android.Exoplayer2.Audio.IAudioListenerInvoker")]
	public partial interface IAudioListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/audio/AudioRendererEventListener", "", "Com.Google.Android.Exoplayer2.Audio.IAudioRendererEventListenerInvoker")]
	public partial interface IAudioRendererEventListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/audio/AudioSink$Listener", "", "Com.Google.Android.Exoplayer2.Audio.IAudioSinkListenerInvoker")]
	public partial interface IAudioSinkListener : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Decoder
{
	[Register ("com/google/android/exoplayer2/decoder/DecoderInputBuffer", DoNotGenerateAcw = true)]
	public partial class DecoderInputBuffer : Java.Lang.Object
	{
		protected DecoderInputBuffer (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/decoder/DecoderReuseEvaluation", DoNotGenerateAcw = true)]
	public sealed partial class DecoderReuseEvaluation : Java.Lang.Object
	{
		internal DecoderReuseEvaluation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/decoder/Decoder", "", "Com.Google.Android.Exoplayer2.Decoder.IDecoderInvoker")]
	public partial interface IDecoder : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Drm
{
	[Register ("com/google/android/exoplayer2/drm/DrmSessionEventListener$EventDispatcher", DoNotGenerateAcw = true)]
	public partial class DrmSessionEventListenerEventDispatcher : Java.Lang.Object
	{
		protected DrmSessionEventListenerEventDispatcher (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/drm/DrmSessionManagerProvider", "", "Com.Google.Android.Exoplayer2.Drm.IDrmSessionManagerProviderInvoker")]
	public partial interface IDrmSessionManagerProvider : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/drm/ExoMediaCrypto", "", "Com.Google.Android.Exoplayer2.Drm.IExoMediaCryptoInvoker")]
	public partial interface IExoMediaCrypto : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Extractor
{
	[Register ("com/google/android/exoplayer2/extractor/PositionHolder", DoNotGenerateAcw = true)]
	public sealed partial class PositionHolder : Java.Lang.Object
	{
		internal PositionHolder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/extractor/SeekMap$SeekPoints", DoNotGenerateAcw = true)]
	public sealed partial class SeekMapSeekPoints : Java.Lang.Object
	{
		internal SeekMapSeekPoints (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/extractor/ExtractorsFactory", "", "Com.Google.Android.Exoplayer2.Extractor.IExtractorsFactoryInvoker")]
	public partial interface IExtractorsFactory : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/extractor/TrackOutput", "", "Com.Google.Android.Exoplayer2.Extractor.ITrackOutputInvoker")]
	public partial interface ITrackOutput : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Mediacodec
{
	[Register ("com/google/android/exoplayer2/mediacodec/MediaCodecInfo", DoNotGenerateAcw = true)]
	public sealed partial class MediaCodecInfo : Java.Lang.Object
	{
		internal MediaCodecInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Com.Google.Android.Exoplayer2.Metadata
{
	[Register ("com/google/android/exoplayer2/metadata/Metadata", DoNotGenerateAcw = true)]
	public sealed partial class Metadata : Java.Lang.Object
	{
		internal Metadata (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Com.Google.Android.Exoplayer2.Offline
{
	[Register ("com/google/android/exoplayer2/offline/StreamKey", DoNotGenerateAcw = true)]
	public sealed partial class StreamKey : Java.Lang.Object
	{
		internal StreamKey (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Com.Google.Android.Exoplayer2.Source
{
	[Register ("com/google/android/exoplayer2/source/MediaSource$MediaPeriodId", DoNotGenerateAcw = true)]
	public sealed partial class MediaSourceMediaPeriodId : Java.Lang.Object
	{
		internal MediaSourceMediaPeriodId (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Java.Lang.Object PeriodUid { get; }
		public long WindowSequenceNumber { get; } = NoValue;

		const long NoValue = -1;
	}

	/// <summary>A load's data source request and its outcome so far.</summary>
	[Register ("com/google/android/exoplayer2/source/LoadEventInfo", DoNotGenerateAcw = true)]
	public sealed partial class LoadEventInfo : Java.Lang.Object
	{
		internal LoadEventInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Upstream.DataSpec DataSpec { get; }
		public global::Android.Net.Uri Uri { get; }
		/// <summary>Each header name to the list of its values.</summary>
		public System.Collections.IDictionary ResponseHeaders { get; } = new Dictionary<string, IList<string>> ();
		public long ElapsedRealtimeMs { get; }
		public long LoadDurationMs { get; }
		public long BytesLoaded { get; }
	}

	/// <summary>What a load was for: its data type, track and media time span.</summary>
	[Register ("com/google/android/exoplayer2/source/MediaLoadData", DoNotGenerateAcw = true)]
	public sealed partial class MediaLoadData : Java.Lang.Object
	{
		internal MediaLoadData (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public DataType DataType { get; }
		public TrackType TrackType { get; } = TrackType.Unknown;
		public Format TrackFormat { get; }
		public Trackselection.SelectionReason TrackSelectionReason { get; }
		public long MediaStartTimeMs { get; } = TimeUnset;
		public long MediaEndTimeMs { get; } = TimeUnset;

		const long TimeUnset = long.MinValue + 1;
	}

	[Register ("com/google/android/exoplayer2/source/MediaSourceEventListener$EventDispatcher", DoNotGenerateAcw = true)]
	public partial class MediaSourceEventListenerEventDispatcher : Java.Lang.Object
	{
		protected MediaSourceEventListenerEventDispatcher (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	/// <summary>The formats of one group of tracks carrying the same content.</summary>
	[Register ("com/google/android/exoplayer2/source/TrackGroup", DoNotGenerateAcw = true)]
	public sealed partial class TrackGroup : Java.Lang.Object
	{
		readonly Format [] formats;

		/// <summary>
		/// A null argument gives an empty group in this stub, and an empty one is kept; the
		/// library's constructor fails on null and rejects a group with no formats through its
		/// state check.
		/// </summary>
		public TrackGroup (params Format [] formats)
		{
			this.formats = formats ?? new Format [0];
		}

		public int Length => formats.Length;

		public Format GetFormat (int index) => formats [index];
	}

	[Register ("com/google/android/exoplayer2/source/TrackGroupArray", DoNotGenerateAcw = true)]
	public sealed partial class TrackGroupArray : Java.Lang.Object
	{
		readonly TrackGroup [] trackGroups;

		public TrackGroupArray (params TrackGroup [] trackGroups)
		{
			// A null argument gives an empty array in this stub, whereas the library reads the
			// length of the array it is given and so fails on null; an empty array is accepted in
			// both.
			this.trackGroups = trackGroups ?? new TrackGroup [0];
		}

		public int Length => trackGroups.Length;

		public TrackGroup Get (int index) => trackGroups [index];

		public bool IsEmpty => trackGroups.Length == 0;
	}

	[Register ("com/google/android/exoplayer2/source/MediaSource", "", "Com.Google.Android.Exoplayer2.Source.IMediaSourceInvoker")]
	public partial interface IMediaSource : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/source/MediaSourceEventListener", "", "Com.Google.Android.Exoplayer2.Source.IMediaSourceEventListenerInvoker")]
	public partial interface IMediaSourceEventListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/source/MediaSourceFactory", "", "Com.Google.Android.Exoplayer2.Source.IMediaSourceFactoryInvoker")]
	public partial interface IMediaSourceFactory : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/source/MediaPeriod", "", "Com.Google.Android.Exoplayer2.Source.IMediaPeriodInvoker")]
	public partial interface IMediaPeriod : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Source.Ads
{
	[Register ("com/google/android/exoplayer2/source/ads/AdsMediaSource", DoNotGenerateAcw = true)]
	public sealed partial class AdsMediaSource : Java.Lang.Object
	{
		internal AdsMediaSource (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/source/ads/AdsLoader$AdViewProvider", "", "Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderAdViewProviderInvoker")]
	public partial interface IAdsLoaderAdViewProvider : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/source/ads/AdsLoader$EventListener", "", "Com.Google.Android.Exoplayer2.Source.Ads.IAdsLoaderEventListenerInvoker")]
	public partial interface IAdsLoaderEventListener : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Source.Chunk
{
	[Register ("com/google/android/exoplayer2/source/chunk/Chunk", DoNotGenerateAcw = true)]
	public abstract partial class Chunk : Java.Lang.Object
	{
		protected Chunk (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/source/chunk/MediaChunk", DoNotGenerateAcw = true)]
	public abstract partial class MediaChunk : Chunk
	{
		protected MediaChunk (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/source/chunk/MediaChunkIterator", "", "Com.Google.Android.Exoplayer2.Source.Chunk.IMediaChunkIteratorInvoker")]
	public partial interface IMediaChunkIterator : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Source.Hls.Playlist
{
	[Register ("com/google/android/exoplayer2/source/hls/playlist/HlsMasterPlaylist", DoNotGenerateAcw = true)]
	public sealed partial class HlsMasterPlaylist : Java.Lang.Object
	{
		internal HlsMasterPlaylist (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/source/hls/playlist/HlsMediaPlaylist", DoNotGenerateAcw = true)]
	public sealed partial class HlsMediaPlaylist : Java.Lang.Object
	{
		internal HlsMediaPlaylist (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Com.Google.Android.Exoplayer2.Text
{
	[Register ("com/google/android/exoplayer2/text/Cue", DoNotGenerateAcw = true)]
	public sealed partial class Cue : Java.Lang.Object
	{
		internal Cue (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Com.Google.Android.Exoplayer2.Trackselection
{
	public enum SelectionReason
	{
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.SELECTION_REASON_UNKNOWN")]
		Unknown = 0,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.SELECTION_REASON_INITIAL")]
		Initial = 1,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.SELECTION_REASON_MANUAL")]
		Manual = 2,
		[IntDefinition (null, JniField = "com/google/android/exoplayer2/C.SELECTION_REASON_ADAPTIVE")]
		Adaptive = 3,
	}

	[Register ("com/google/android/exoplayer2/trackselection/ExoTrackSelection$Definition", DoNotGenerateAcw = true)]
	public sealed partial class ExoTrackSelectionDefinition : Java.Lang.Object
	{
		internal ExoTrackSelectionDefinition (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	/// <summary>The track selections of a player's renderers, one slot each (null where a renderer selected none).</summary>
	[Register ("com/google/android/exoplayer2/trackselection/TrackSelectionArray", DoNotGenerateAcw = true)]
	public sealed partial class TrackSelectionArray : Java.Lang.Object
	{
		readonly ITrackSelection [] trackSelections;

		public TrackSelectionArray (params ITrackSelection [] trackSelections)
		{
			// A null argument gives zero slots in this stub, whereas the library reads the length
			// of the array it is given and so fails on null.
			this.trackSelections = trackSelections ?? new ITrackSelection [0];
		}

		public int Length => trackSelections.Length;

		public ITrackSelection Get (int index) => trackSelections [index];
	}

	[Register ("com/google/android/exoplayer2/trackselection/TrackSelector", DoNotGenerateAcw = true)]
	public abstract partial class TrackSelector : Java.Lang.Object
	{
		protected TrackSelector (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}

namespace Com.Google.Android.Exoplayer2.Upstream
{
	[Register ("com/google/android/exoplayer2/upstream/Allocation", DoNotGenerateAcw = true)]
	public sealed partial class Allocation : Java.Lang.Object
	{
		internal Allocation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/upstream/DataSpec", DoNotGenerateAcw = true)]
	public sealed partial class DataSpec : Java.Lang.Object
	{
		internal DataSpec (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public long UriPositionOffset { get; }
		public long Position { get; }
		/// <summary>The request's length in bytes, or -1 (C.LENGTH_UNSET) for up to the end.</summary>
		public long Length { get; } = -1;
		public string Key { get; }
		public int Flags { get; }
	}

	/// <summary>The request headers a factory gives each data source it makes.</summary>
	[Register ("com/google/android/exoplayer2/upstream/HttpDataSource$RequestProperties", DoNotGenerateAcw = true)]
	public sealed partial class HttpDataSourceRequestProperties : Java.Lang.Object
	{
		readonly Dictionary<string, string> properties = new Dictionary<string, string> ();

		public HttpDataSourceRequestProperties () { }

		public void ClearAndSet (IDictionary<string, string> properties)
		{
			lock (this.properties) {
				this.properties.Clear ();
				// A null map only clears the properties in this stub; the library's clearAndSet
				// passes the map to putAll, which throws on null, and it also discards its cached
				// snapshot, which this stub does not hold.
				if (properties != null)
					foreach (var property in properties)
						this.properties [property.Key] = property.Value;
			}
		}
	}

	/// <summary>An HTTP data source factory that hands its default request properties to each source it makes.</summary>
	[Register ("com/google/android/exoplayer2/upstream/HttpDataSource$BaseFactory", DoNotGenerateAcw = true)]
	public abstract partial class HttpDataSourceBaseFactory : Java.Lang.Object, IHttpDataSourceFactory
	{
		readonly HttpDataSourceRequestProperties defaultRequestProperties = new HttpDataSourceRequestProperties ();

		protected HttpDataSourceBaseFactory (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public HttpDataSourceRequestProperties DefaultRequestProperties => defaultRequestProperties;

		public IHttpDataSourceFactory SetDefaultRequestProperties (IDictionary<string, string> p0)
		{
			defaultRequestProperties.ClearAndSet (p0);
			return this;
		}

		public IDataSource CreateDataSource () => CreateDataSourceInternal (defaultRequestProperties);

		protected abstract IHttpDataSource CreateDataSourceInternal (HttpDataSourceRequestProperties defaultRequestProperties);
	}

	[Register ("com/google/android/exoplayer2/upstream/ParsingLoadable", DoNotGenerateAcw = true)]
	public sealed partial class ParsingLoadable : Java.Lang.Object
	{
		internal ParsingLoadable (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		[Register ("com/google/android/exoplayer2/upstream/ParsingLoadable$Parser", "", "Com.Google.Android.Exoplayer2.Upstream.ParsingLoadable/IParserInvoker")]
		public partial interface IParser : IJavaObject, IJavaPeerable
		{
		}
	}

	[Register ("com/google/android/exoplayer2/upstream/DataSource", "", "Com.Google.Android.Exoplayer2.Upstream.IDataSourceInvoker")]
	public partial interface IDataSource : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/upstream/LoadErrorHandlingPolicy", "", "Com.Google.Android.Exoplayer2.Upstream.ILoadErrorHandlingPolicyInvoker")]
	public partial interface ILoadErrorHandlingPolicy : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Video
{
	[Register ("com/google/android/exoplayer2/video/VideoListener", "", "Com.Google.Android.Exoplayer2.Video.IVideoListenerInvoker")]
	public partial interface IVideoListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/google/android/exoplayer2/video/VideoRendererEventListener", "", "Com.Google.Android.Exoplayer2.Video.IVideoRendererEventListenerInvoker")]
	public partial interface IVideoRendererEventListener : IJavaObject, IJavaPeerable
	{
	}
}

namespace Com.Google.Android.Exoplayer2.Util
{
	[Register ("com/google/android/exoplayer2/util/TimestampAdjuster", DoNotGenerateAcw = true)]
	public sealed partial class TimestampAdjuster : Java.Lang.Object
	{
		internal TimestampAdjuster (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/google/android/exoplayer2/util/Clock", "", "Com.Google.Android.Exoplayer2.Util.IClockInvoker")]
	public partial interface IClock : IJavaObject, IJavaPeerable
	{
	}
}
