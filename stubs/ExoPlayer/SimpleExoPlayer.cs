// Stand-in for ExoPlayer's SimpleExoPlayer (2.12+) and the few types the app's combined player (part 009,
// CombinedAudioVideoPlayer) builds it with: its builder, MediaItem.fromUri, DecoderCounters, Cue text.
// Compiled into 007. No JVM: nothing is loaded, decoded or rendered and no listener is ever called back;
// the player keeps on the managed side what the app sets (play-when-ready, position, volume, repeat mode,
// listeners, media item) and reports it back; it prints each play and pause it is asked (exoplayer: play URI).
using System;
using System.Collections.Generic;
using Android.Runtime;
using Com.Google.Android.Exoplayer2.Decoder;
using Com.Google.Android.Exoplayer2.Trackselection;

namespace Com.Google.Android.Exoplayer2
{
	[Register ("com/google/android/exoplayer2/SimpleExoPlayer", DoNotGenerateAcw = true)]
	public partial class SimpleExoPlayer : Java.Lang.Object
	{
		readonly List<IPlayerEventListener> listeners = new List<IPlayerEventListener> ();
		MediaItem mediaItem;
		long positionMs;

		SimpleExoPlayer () { }

		public bool PlayWhenReady { get; set; }
		public PlaybackState PlaybackState { get; private set; } = PlaybackState.Idle;
		public RepeatMode RepeatMode { get; set; }
		public float Volume { get; set; } = 1f;
		public bool IsLoading => false;
		public long CurrentPosition => positionMs;
		public long BufferedPosition => positionMs;
		public Format VideoFormat => null;
		public DecoderCounters VideoDecoderCounters => null;
		public DecoderCounters AudioDecoderCounters => null;

		public void AddListener (IPlayerEventListener listener) => listeners.Add (listener);
		public void RemoveListener (IPlayerEventListener listener) => listeners.Remove (listener);

		public void SetMediaItem (MediaItem mediaItem)
		{
			this.mediaItem = mediaItem;
			positionMs = 0;
		}

		/// <summary>Starts loading the media item; it stays buffering, as nothing loads here.</summary>
		public void Prepare ()
		{
			if (mediaItem != null)
				PlaybackState = PlaybackState.Buffering;
		}

		public void Play () => Say (PlayWhenReady = true);
		public void Pause () => Say (PlayWhenReady = false);

		void Say (bool play) => Console.WriteLine ($"exoplayer: {(play ? "play" : "pause")} {mediaItem?.Uri}");

		public void SeekTo (long positionMs) => this.positionMs = Math.Max (0, positionMs);
		public void SetHandleAudioBecomingNoisy (bool handleAudioBecomingNoisy) { }

		public void Stop () => PlaybackState = PlaybackState.Idle;

		public void Release ()
		{
			PlaybackState = PlaybackState.Idle;
			listeners.Clear ();
			mediaItem = null;
		}

		[Register ("com/google/android/exoplayer2/SimpleExoPlayer$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			public Builder (global::Android.Content.Context context, DefaultRenderersFactory renderersFactory) { }

			public Builder SetTrackSelector (TrackSelector trackSelector) => this;
			public Builder SetLoadControl (ILoadControl loadControl) => this;
			public SimpleExoPlayer Build () => new SimpleExoPlayer ();
		}
	}

	public sealed partial class MediaItem
	{
		MediaItem (string uri)
		{
			Uri = uri;
		}

		internal string Uri { get; }

		public static MediaItem FromUri (string uri) => new MediaItem (uri);
	}
}

namespace Com.Google.Android.Exoplayer2.Decoder
{
	/// <summary>The buffer counts a renderer's decoder keeps.</summary>
	[Register ("com/google/android/exoplayer2/decoder/DecoderCounters", DoNotGenerateAcw = true)]
	public sealed partial class DecoderCounters : Java.Lang.Object
	{
		public int DecoderInitCount;
		public int DecoderReleaseCount;
		public int InputBufferCount;
		public int SkippedInputBufferCount;
		public int RenderedOutputBufferCount;
		public int SkippedOutputBufferCount;
		public int DroppedBufferCount;
		public int MaxConsecutiveDroppedBufferCount;
		public int DroppedToKeyframeCount;

		public void EnsureUpdated () { }
	}
}

namespace Com.Google.Android.Exoplayer2.Text
{
	public sealed partial class Cue
	{
		public string Text { get; }
	}
}

namespace Com.Google.Android.Exoplayer2.Trackselection
{
	public partial class DefaultTrackSelector
	{
		public DefaultTrackSelector (global::Android.Content.Context context, IExoTrackSelectionFactory trackSelectionFactory) { }
	}
}
