/*
 * Plays one video stream, plus an optional separate audio stream, through ExoPlayer and reports on
 * them through Rx subjects and events. A load runs StartLoad or StartLoadSource, which call
 * StartPlayers: it releases the current players, builds new ones from the load-control and
 * track-selection factories and announces the new video player, and only then is the video source
 * set and prepared. A 500 ms timer, shared across loads, calls UpdatePosition, which publishes
 * position and resolution and remembers the playing position that ApplicationResumed seeks back
 * to. The video player's listeners feed errors, completion, loading, buffering and stutter counts
 * back into this object's fields and subjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Android.Content;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Decoder;
using Com.Google.Android.Exoplayer2.Text;
using Com.Google.Android.Exoplayer2.Trackselection;
using fenreVio.ExoPlaybackListener;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using fenreVio.Video.ClosedCaptions;

namespace fenreVio.Video.Android
{
    /// <summary>
    /// Plays the trainer video and, when the workout has one, a separate music audio track on two
    /// ExoPlayer instances kept at the same position. Each load replaces both players; the
    /// video player's captions come back through <see cref="OnCues"/>.
    /// </summary>
    public class CombinedAudioVideoPlayer : Java.Lang.Object, ICombinedAudioVideoPlayer, ITextOutput
    {
        private const string Tag = "Video";
        /// <summary>
        /// Slot for buffering stalls with no recorded position jump; it sits one past Internal, so
        /// it cannot collide with a discontinuity reason cast to a value up to Internal.
        /// </summary>
        private const int UnknownStutter = (int)VideoStutterReason.Internal + 1;
        /// <summary>
        /// Period of the position timer, so published positions and LastVideoPositionSeconds can
        /// trail the player by up to half a second between ticks.
        /// </summary>
        private static readonly TimeSpan PositionUpdateInterval = TimeSpan.FromMilliseconds(500);

        private readonly Context context;
        private readonly ILoadControlFactory loadControlFactory;
        private readonly IAdaptiveTrackSelectionFactory adaptiveTrackSelectionFactory;
        private readonly IVideoQualitySettings qualitySettings;
        /// <summary>
        /// Resolves a video id and playback type to a playable URI; only StartLoadSource uses it,
        /// and when it is null every such load fails.
        /// </summary>
        private readonly Func<string, PlaybackType, Task<string>> videoSourceUri;

        private readonly VideoPlayerEventListener videoListener;
        private readonly PlayerStateListener stateListener;
        private readonly AudioListener audioListener = new AudioListener();
        /// <summary>
        /// These subjects are pushed from the timer, from listener callbacks and from loads, and
        /// subscribers receive on whichever thread does the pushing.
        /// </summary>
        private readonly Subject<SimpleExoPlayer> videoPlayerChanged = new Subject<SimpleExoPlayer>();
        private readonly Subject<double> videoPositionSecondsChanged = new Subject<double>();
        private readonly Subject<string> videoResolutionChanged = new Subject<string>();
        private readonly Subject<bool> isLoadingChanged = new Subject<bool>();
        private readonly Subject<bool> isBufferingChanged = new Subject<bool>();
        /// <summary>
        /// Indexed by the integer value of VideoStutterReason, with the extra last slot for
        /// UnknownStutter; cleared at the start of each load.
        /// </summary>
        private readonly int[] stutterCounts = new int[UnknownStutter + 1];
        private readonly IDisposable errorSubscription;

        /// <summary>
        /// Created on the first successful load, kept across later loads and disposed only in
        /// Dispose.
        /// </summary>
        private IDisposable positionUpdates;
        /// <summary>
        /// -1 can never equal a real position, so after a reset the next reading, even 0, is
        /// published.
        /// </summary>
        private double lastPublishedPosition = -1;
        /// <summary>
        /// Volumes and the noisy option are stored even with no player, so each new player starts
        /// with the last values set.
        /// </summary>
        private float videoVolume = 1f;
        private float audioVolume = 1f;
        private RepeatMode repeatMode = RepeatMode.Off;
        private AudioSourceChangeOption audioSourceDisconnectedOption;
        private ClosedCaptionLanguage selectedClosedCaptionsLanguage;
        private bool isDisposed;

        /// <summary>
        /// The selector of the video player's tracks; the event listener pins it to one track when
        /// <see cref="ForceSingleTrackFromAdaptive"/> is set.
        /// </summary>
        public DefaultTrackSelector videoTrackSelector;
        public IAdaptiveTrackSelectionFactory TrackSelectionFactory => adaptiveTrackSelectionFactory;

        /// <param name="videoSourceUri">The source URI of a video id for a playback type (the video service's
        /// lookup), for <see cref="StartLoadSource"/>; none: a video id cannot be loaded.</param>
        public CombinedAudioVideoPlayer(Context context, ILoadControlFactory loadControlFactory,
            IAdaptiveTrackSelectionFactory adaptiveTrackSelectionFactory, IVideoQualitySettings qualitySettings,
            Func<string, PlaybackType, Task<string>> videoSourceUri = null)
        {
            this.context = context;
            this.loadControlFactory = loadControlFactory;
            this.adaptiveTrackSelectionFactory = adaptiveTrackSelectionFactory;
            this.qualitySettings = qualitySettings;
            this.videoSourceUri = videoSourceUri;

            // Both listeners must exist before NewVideoPlayer runs, because it attaches them.
            videoListener = new VideoPlayerEventListener(this);
            stateListener = new PlayerStateListener(this);
            // Any reported video error marks the load failed until the next StartPlayers clears
            // the flag.
            errorSubscription = videoListener.VideoErrorOccured.Subscribe(_ => VideoFailedToLoad = true);
            // A video player stands ready before the first load: views attach it (and set its repeat mode) when made.
            VideoPlayer = NewVideoPlayer();
        }

        private SimpleExoPlayer NewVideoPlayer()
        {
            // A new selector per player; the public field then points at the newest one, and
            // ReleasePlayers disposes it along with its player.
            videoTrackSelector = new DefaultTrackSelector(context, adaptiveTrackSelectionFactory.CreateAdaptiveTrackSelectionFactory());
            // The renderer factory is handed this object, which is how the video player's captions
            // reach OnCues.
            var player = new SimpleExoPlayer.Builder(context, new InterceptSubtitlesRendererFactory(context, this))
                .SetTrackSelector(videoTrackSelector)
                .SetLoadControl(loadControlFactory.CreateVideoLoadControl())
                .Build();
            player.AddListener(videoListener);
            player.AddListener(stateListener);
            // Copies the stored settings so a replacement player behaves like the one it replaces;
            // SetHandleAudioBecomingNoisy(true) makes ExoPlayer pause when output becomes noisy,
            // such as headphones being unplugged.
            player.RepeatMode = repeatMode;
            player.Volume = videoVolume;
            player.SetHandleAudioBecomingNoisy(audioSourceDisconnectedOption == AudioSourceChangeOption.Pause);
            return player;
        }

        /// <summary>
        /// Replaced on every load; the first load releases the player made by the constructor.
        /// </summary>
        public SimpleExoPlayer VideoPlayer { get; private set; }
        public SimpleExoPlayer AudioPlayer { get; private set; }

        /// <summary>
        /// Emits the new video player each time a load replaces it, so views can attach it.
        /// </summary>
        public IObservable<SimpleExoPlayer> WhenVideoPlayerChanged => videoPlayerChanged;

        /// <summary>
        /// Set when a fixed video quality is chosen: adaptive streams then play only the track
        /// closest to <see cref="SelectedVideoQuality"/>.
        /// </summary>
        public bool ForceSingleTrackFromAdaptive { get; set; }

        public RepeatMode RepeatMode
        {
            get => repeatMode;
            set
            {
                // Stored first so players built by later loads inherit it.
                repeatMode = value;
                if (VideoPlayer != null)
                    VideoPlayer.RepeatMode = value;
            }
        }

        public PlaybackType SelectedPlaybackType { get; private set; }
        public VideoQuality SelectedVideoQuality { get; private set; }
        public SettingsInfo CurrentSettingsInfo { get; private set; }

        public ClosedCaptionLanguage SelectedClosedCaptionsLanguage
        {
            get => selectedClosedCaptionsLanguage;
            set
            {
                // Assigning the language already selected raises no event.
                if (selectedClosedCaptionsLanguage == value) return;
                selectedClosedCaptionsLanguage = value;
                OnClosedCaptionsLanguageChanged?.Invoke(this, value);
            }
        }

        public float VideoVolume
        {
            get => videoVolume;
            set
            {
                videoVolume = value;
                if (VideoPlayer != null)
                    VideoPlayer.Volume = value;
            }
        }

        public float AudioVolume
        {
            get => audioVolume;
            set
            {
                audioVolume = value;
                if (AudioPlayer != null)
                    AudioPlayer.Volume = value;
            }
        }

        public AudioSourceChangeOption AudioSourceConnectedOption { get; set; }

        /// <summary>
        /// With <see cref="AudioSourceChangeOption.Pause"/> the players pause when the headphones
        /// are unplugged; with Resume they play on.
        /// </summary>
        public AudioSourceChangeOption AudioSourceDisconnectedOption
        {
            get => audioSourceDisconnectedOption;
            set
            {
                audioSourceDisconnectedOption = value;
                VideoPlayer?.SetHandleAudioBecomingNoisy(value == AudioSourceChangeOption.Pause);
                AudioPlayer?.SetHandleAudioBecomingNoisy(value == AudioSourceChangeOption.Pause);
            }
        }

        /// <summary>
        /// Milliseconds to seconds: 12345 ms gives 12.345; with no player it is 0.
        /// </summary>
        public double VideoPositionSeconds => (VideoPlayer?.CurrentPosition ?? 0) / 1000.0;
        public int LastVideoPositionSeconds { get; private set; }
        public double AudioPosition => (AudioPlayer?.CurrentPosition ?? 0) / 1000.0;
        public double BufferedSeconds => (VideoPlayer?.BufferedPosition ?? 0) / 1000.0;
        /// <summary>
        /// Seconds buffered ahead of the playhead, never negative: buffered 20.0 and position 16.5
        /// give 3.5.
        /// </summary>
        public double BufferSecondsRemaining => Math.Max(0, BufferedSeconds - VideoPositionSeconds);
        public bool IsLoading => VideoPlayer?.IsLoading ?? false;
        /// <summary>
        /// With no player the comparison is against null, which gives false.
        /// </summary>
        public bool IsBuffering => VideoPlayer?.PlaybackState == PlaybackState.Buffering;
        public bool VideoFailedToLoad { get; private set; }
        public string VideoResolution { get; private set; } = string.Empty;

        public IObservable<double> WhenVideoPositionSecondsChanged => videoPositionSecondsChanged;
        public IObservable<string> WhenVideoResolutionChanged => videoResolutionChanged;
        public IObservable<bool> WhenIsLoadingChanged => isLoadingChanged;
        /// <summary>
        /// A value is pushed on every playback-state change; DistinctUntilChanged lets each
        /// subscriber see only flips between true and false.
        /// </summary>
        public IObservable<bool> WhenIsBufferingChanged => isBufferingChanged.DistinctUntilChanged();
        public IObservable<bool> VideoPlaybackCompleted => videoListener.VideoPlaybackCompleted;
        public IObservable<Exception> VideoErrorOccured => videoListener.VideoErrorOccured;

        public event EventHandler<string> OnNewCaptionString;
        public event EventHandler<ClosedCaptionLanguage> OnClosedCaptionsLanguageChanged;

        /// <summary>
        /// Zero when there is no player or no counters.
        /// </summary>
        public int VideoRenderedOutputBufferCount => Count(VideoPlayer?.VideoDecoderCounters, c => c.RenderedOutputBufferCount);
        public int VideoSkippedOutputBufferCount => Count(VideoPlayer?.VideoDecoderCounters, c => c.SkippedOutputBufferCount);
        public int VideoDroppedBufferCount => Count(VideoPlayer?.VideoDecoderCounters, c => c.DroppedBufferCount);
        public int VideoMaxConsecutiveDroppedBufferCount => Count(VideoPlayer?.VideoDecoderCounters, c => c.MaxConsecutiveDroppedBufferCount);
        /// <summary>
        /// With no separate audio player, the video player's own audio decoding is counted instead.
        /// </summary>
        public int AudioRenderedOutputBufferCount => Count((AudioPlayer ?? VideoPlayer)?.AudioDecoderCounters, c => c.RenderedOutputBufferCount);
        public int AudioSkippedOutputBufferCount => Count((AudioPlayer ?? VideoPlayer)?.AudioDecoderCounters, c => c.SkippedOutputBufferCount);
        public int AudioDroppedBufferCount => Count((AudioPlayer ?? VideoPlayer)?.AudioDecoderCounters, c => c.DroppedBufferCount);
        public int AudioMaxConsecutiveDroppedBufferCount => Count((AudioPlayer ?? VideoPlayer)?.AudioDecoderCounters, c => c.MaxConsecutiveDroppedBufferCount);

        public int VideoStutteredPeriodTransitionCount => stutterCounts[(int)VideoStutterReason.PeriodTransition];
        public int VideoStutteredSeekCount => stutterCounts[(int)VideoStutterReason.Seek];
        public int VideoStutteredSeekAdjustmentCount => stutterCounts[(int)VideoStutterReason.SeekAdjustment];
        public int VideoStutteredAdInsertionCount => stutterCounts[(int)VideoStutterReason.AdInsertion];
        public int VideoStutteredInternalCount => stutterCounts[(int)VideoStutterReason.Internal];
        public int VideoStutteredUnknownCount => stutterCounts[UnknownStutter];

        /// <summary>
        /// Makes the players at once (a view attaches them while the lookup runs), then looks the video id's source
        /// up and loads it; a failed lookup leaves the players without a source and the load failed.
        /// </summary>
        public async Task StartLoadSource(string videoId, PlaybackType playbackType, string audioUri = null)
        {
            // Players are made before the lookup so a view can attach the new video player during
            // the await; false means they could not be made and the failure flag is already set.
            if (!StartPlayers(playbackType, audioUri, qualitySettings?.VodSettings, true))
                return;
            string videoUri = null;
            try
            {
                // A null lookup or empty id yields null, which the check below treats as a failed
                // load; a throwing lookup is logged and ends the same way.
                videoUri = videoSourceUri == null || string.IsNullOrEmpty(videoId) ? null : await videoSourceUri(videoId, playbackType);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, $"Could not look up the sources of video id {videoId}", ex);
            }
            // The player is checked again after the await, since another load or Dispose can run
            // meanwhile.
            if (string.IsNullOrEmpty(videoUri) || VideoPlayer == null)
            {
                Log.Error(Tag, $"No video source for video id {videoId}", null);
                VideoFailedToLoad = true;
                return;
            }
            Log.Trace(Tag, $"Loading video id {videoId} from {videoUri}");
            VideoPlayer.SetMediaItem(MediaItem.FromUri(videoUri));
            VideoPlayer.Prepare();
        }

        public Task StartLoadVodSource(string videoUri, PlaybackType playbackType, string audioUri = null)
            => StartLoad(videoUri, playbackType, audioUri, qualitySettings?.VodSettings);

        /// <summary>
        /// Live streams use the live settings and fall back to the VOD settings when there are
        /// none.
        /// </summary>
        public Task StartLoadStream(string streamUri, PlaybackType playbackType, string audioUri = null)
            => StartLoad(streamUri, playbackType, audioUri, qualitySettings?.LiveSettings ?? qualitySettings?.VodSettings);

        /// <summary>
        /// Direct files always load as progressive playback.
        /// </summary>
        public Task StartLoadDirectSource(string directVideoUri, string audioUri = null)
            => StartLoad(directVideoUri, PlaybackType.Progressive, audioUri, qualitySettings?.VodSettings);

        /// <summary>
        /// Records the seek target as the last position, so a later ApplicationResumed returns
        /// here.
        /// </summary>
        public void RecoverVideo(double seconds) => SeekTo(seconds, PlayerType.Both, true);

        public void Play(PlayerType playerType = PlayerType.Both)
        {
            // Affects is a bitwise test, so one call can reach both players.
            if (Affects(playerType, PlayerType.Video)) VideoPlayer?.Play();
            if (Affects(playerType, PlayerType.Audio)) AudioPlayer?.Play();
        }

        public void Pause(PlayerType playerType = PlayerType.Both)
        {
            // The position is captured before pausing because UpdatePosition records it only while
            // PlayWhenReady is true, and pausing clears that flag.
            UpdatePosition();
            if (Affects(playerType, PlayerType.Video)) VideoPlayer?.Pause();
            if (Affects(playerType, PlayerType.Audio)) AudioPlayer?.Pause();
        }

        public void Stop(PlayerType playerType = PlayerType.Both)
        {
            // Captured first for the same reason as in Pause.
            UpdatePosition();
            if (Affects(playerType, PlayerType.Video)) VideoPlayer?.Stop();
            if (Affects(playerType, PlayerType.Audio)) AudioPlayer?.Stop();
        }

        public void SeekTo(double seconds, PlayerType playerType, bool updateLastPosition)
        {
            // Truncated to whole milliseconds, so 12.5 s becomes 12500; audio and video stay
            // aligned only when both are targeted.
            var positionMs = (long)(seconds * 1000);
            if (Affects(playerType, PlayerType.Video)) VideoPlayer?.SeekTo(positionMs);
            if (Affects(playerType, PlayerType.Audio)) AudioPlayer?.SeekTo(positionMs);
            // Stored as whole seconds, so 12.9 becomes 12.
            if (updateLastPosition)
                LastVideoPositionSeconds = (int)seconds;
        }

        public void ApplicationPaused() => Pause(PlayerType.Both);

        /// <summary>
        /// Puts both players back at the last known position, which they may have lost while the
        /// app was in the background.
        /// </summary>
        public Task ApplicationResumed()
        {
            // updateLastPosition is false because the target already is the stored value.
            SeekTo(LastVideoPositionSeconds, PlayerType.Both, false);
            return Task.CompletedTask;
        }

        public bool IsReadyToPlay() => VideoPlayer?.PlaybackState == PlaybackState.Ready;

        public string GetVideoString()
        {
            var format = VideoPlayer?.VideoFormat;
            // Gives the state line, then the mime type and height such as 720p when a format is
            // known, then the buffer ahead with one decimal, so 3.46 s prints as 3.5s.
            return $"State: playWhenReady: {VideoPlayer?.PlayWhenReady} playbackState: {VideoPlayer?.PlaybackState}"
                + (format == null ? string.Empty : $"\n{format.SampleMimeType} r:{format.Height}p")
                + $"\nbuffered: {BufferSecondsRemaining:0.0}s";
        }

        /// <summary>
        /// The video player's text renderer hands the current captions here; an empty list clears
        /// them.
        /// </summary>
        public void OnCues(IList<Cue> cues)
        {
            // Null cues and null or empty texts are dropped and the rest joined by newlines: Go,
            // null, Faster gives "Go\nFaster"; a null list gives an empty string, which still
            // raises the event.
            var caption = string.Join("\n", (cues ?? new List<Cue>()).Select(cue => cue?.Text).Where(text => !string.IsNullOrEmpty(text)));
            OnNewCaptionString?.Invoke(this, caption);
        }

        private Task StartLoad(string videoUri, PlaybackType playbackType, string audioUri, SettingsInfo settingsInfo)
        {
            // An empty URI makes StartPlayers return false, so the media item is set only on newly
            // made players.
            if (StartPlayers(playbackType, audioUri, settingsInfo, !string.IsNullOrEmpty(videoUri)))
            {
                VideoPlayer.SetMediaItem(MediaItem.FromUri(videoUri));
                VideoPlayer.Prepare();
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Replaces the players with new ones (the video player without its source yet, the audio player loading the
        /// audio); false when there is no source or they could not be made.
        /// </summary>
        private bool StartPlayers(PlaybackType playbackType, string audioUri, SettingsInfo settingsInfo, bool hasSource)
        {
            // Load state is reset before anything can fail, so even a failed load starts from
            // cleared stutter counts and the current quality choice.
            SelectedPlaybackType = playbackType;
            CurrentSettingsInfo = settingsInfo;
            SelectedVideoQuality = qualitySettings?.VideoQuality ?? VideoQuality.Auto;
            // Any fixed quality pins adaptive streams to one track; Auto lets them adapt.
            ForceSingleTrackFromAdaptive = SelectedVideoQuality != VideoQuality.Auto;
            VideoFailedToLoad = false;
            Array.Clear(stutterCounts, 0, stutterCounts.Length);
            // Released before the source check, so a load without a source still ends the previous
            // playback.
            ReleasePlayers();

            if (!hasSource)
            {
                Log.Error(Tag, "No video source to load", null);
                VideoFailedToLoad = true;
                return false;
            }

            try
            {
                // The video player gets no media here; callers set it after this returns true.
                VideoPlayer = NewVideoPlayer();

                if (!string.IsNullOrEmpty(audioUri))
                {
                    // The music player uses the default renderers and its own load control, with
                    // no caption interception and no shared track selector.
                    AudioPlayer = new SimpleExoPlayer.Builder(context, new DefaultRenderersFactory(context))
                        .SetLoadControl(loadControlFactory.CreateAudioLoadControl())
                        .Build();
                    AudioPlayer.AddListener(audioListener);
                    AudioPlayer.Volume = audioVolume;
                    AudioPlayer.SetHandleAudioBecomingNoisy(audioSourceDisconnectedOption == AudioSourceChangeOption.Pause);
                    AudioPlayer.SetMediaItem(MediaItem.FromUri(audioUri));
                    AudioPlayer.Prepare();
                }
            }
            catch (Exception ex)
            {
                // Releases whichever players were built before the failure.
                Log.Error(Tag, "Could not create the video player", ex);
                ReleasePlayers();
                VideoFailedToLoad = true;
                return false;
            }

            // The timer starts once and outlives later loads; Observable.Interval ticks on Rx's
            // default scheduler, so UpdatePosition runs off the calling thread.
            positionUpdates = positionUpdates ?? Observable.Interval(PositionUpdateInterval).Subscribe(_ => UpdatePosition());
            // Announced only on success, after any audio player has been prepared.
            videoPlayerChanged.OnNext(VideoPlayer);
            return true;
        }

        /// <summary>
        /// Publishes the position and the resolution when they changed, and records the position
        /// while the video plays (a player just loaded, still at 0, keeps the last one).
        /// </summary>
        private void UpdatePosition()
        {
            if (VideoPlayer == null) return;

            var seconds = VideoPositionSeconds;
            // PlayWhenReady is the wish to play, not actual motion, so positions read while
            // buffering are still recorded.
            if (VideoPlayer.PlayWhenReady)
                LastVideoPositionSeconds = (int)seconds;
            // Exact comparison: a paused player reports the same value each tick and so publishes
            // nothing.
            if (seconds != lastPublishedPosition)
            {
                lastPublishedPosition = seconds;
                videoPositionSecondsChanged.OnNext(seconds);
            }

            var format = VideoPlayer.VideoFormat;
            // No format gives an empty string, equal to the initial value, so no resolution is
            // published before a format is known.
            var resolution = format == null ? string.Empty : ResolutionUtils.GetVideoResolution(format.Height);
            if (resolution != VideoResolution)
            {
                VideoResolution = resolution;
                videoResolutionChanged.OnNext(resolution);
            }
        }

        private void ReleasePlayers()
        {
            // Listeners are removed before Release because they are reused by the next player and
            // must not get the released player's final callbacks.
            if (VideoPlayer != null)
            {
                VideoPlayer.RemoveListener(videoListener);
                VideoPlayer.RemoveListener(stateListener);
                VideoPlayer.Release();
                VideoPlayer = VideoPlayer.DisposeSafe();
            }
            if (AudioPlayer != null)
            {
                AudioPlayer.RemoveListener(audioListener);
                AudioPlayer.Release();
                AudioPlayer = AudioPlayer.DisposeSafe();
            }
            // The selector belonged to the released video player; the reset position lets the next
            // player's first reading be published.
            videoTrackSelector = videoTrackSelector.DisposeSafe();
            lastPublishedPosition = -1;
        }

        /// <summary>
        /// Bitwise AND of flags: true when playerType shares any bit with player.
        /// </summary>
        private static bool Affects(PlayerType playerType, PlayerType player) => (playerType & player) != 0;

        private static int Count(DecoderCounters counters, Func<DecoderCounters, int> count)
        {
            if (counters == null) return 0;
            // Refreshes the counters, which the playback thread writes, before one is read.
            counters.EnsureUpdated();
            return count(counters);
        }

        protected override void Dispose(bool disposing)
        {
            // Cleanup runs once and only on the disposing path; the base is reached either way.
            if (!isDisposed && disposing)
            {
                isDisposed = true;
                // The timer stops first so no tick runs against players being released; the final
                // UpdatePosition then publishes the last position.
                positionUpdates?.Dispose();
                errorSubscription.Dispose();
                UpdatePosition();
                ReleasePlayers();
                // The load-control factory is owned here and disposed with the player.
                loadControlFactory?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Follows the video player's loading and buffering, and counts the stutters: a return to
        /// buffering while playing, by the reason of the last position jump (unknown without one).
        /// </summary>
        private class PlayerStateListener : BasePlayerEventListener
        {
            private readonly CombinedAudioVideoPlayer avPlayer;
            /// <summary>
            /// Reason of the latest position jump since the player was last Ready; null means none.
            /// </summary>
            private VideoStutterReason? lastDiscontinuity;
            private bool wasReady;

            public PlayerStateListener(CombinedAudioVideoPlayer avPlayer)
            {
                this.avPlayer = avPlayer;
            }

            public override void OnIsLoadingChanged(bool isLoading) => avPlayer.isLoadingChanged.OnNext(isLoading);

            public override void OnPlaybackStateChanged(PlaybackState state)
            {
                // A stutter is a move from Ready to Buffering while play is wanted: after a seek
                // it counts under Seek, with no jump since Ready it counts as unknown; the first
                // Buffering of a load is not counted because wasReady is false.
                if (state == PlaybackState.Buffering && wasReady && avPlayer.VideoPlayer?.PlayWhenReady == true)
                    avPlayer.stutterCounts[lastDiscontinuity.HasValue ? (int)lastDiscontinuity.Value : UnknownStutter]++;
                if (state == PlaybackState.Ready)
                    lastDiscontinuity = null;
                // Buffering followed by Buffering cannot count twice, since the first one sets
                // wasReady to false.
                wasReady = state == PlaybackState.Ready;
                avPlayer.isBufferingChanged.OnNext(state == PlaybackState.Buffering);
            }

            /// <summary>
            /// The cast keeps the integer, so each DiscontinuityReason lands in the stutter slot
            /// with the same number.
            /// </summary>
            public override void OnPositionDiscontinuity(DiscontinuityReason reason) => lastDiscontinuity = (VideoStutterReason)(int)reason;
        }
    }
}
