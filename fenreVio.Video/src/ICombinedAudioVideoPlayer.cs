using System;
using System.Threading.Tasks;
using fenreVio.Video.ClosedCaptions;

namespace fenreVio.Video
{
    /// <summary>
    /// A trainer video played together with an optional separate music audio track, kept in step.
    /// Positions are in seconds, volumes from 0 to 1.
    /// </summary>
    public interface ICombinedAudioVideoPlayer : IDisposable
    {
        PlaybackType SelectedPlaybackType { get; }
        VideoQuality SelectedVideoQuality { get; }

        /// <summary>
        /// The buffering values of the source loaded last (live or on demand).
        /// </summary>
        SettingsInfo CurrentSettingsInfo { get; }

        ClosedCaptionLanguage SelectedClosedCaptionsLanguage { get; }

        float VideoVolume { get; set; }
        float AudioVolume { get; set; }
        AudioSourceChangeOption AudioSourceConnectedOption { get; set; }
        AudioSourceChangeOption AudioSourceDisconnectedOption { get; set; }

        double VideoPositionSeconds { get; }

        /// <summary>
        /// The last position the video was known to be at, kept when the player fails or is
        /// reloaded so playback can resume from it.
        /// </summary>
        int LastVideoPositionSeconds { get; }

        double AudioPosition { get; }
        double BufferedSeconds { get; }
        double BufferSecondsRemaining { get; }
        bool IsLoading { get; }
        bool IsBuffering { get; }
        bool VideoFailedToLoad { get; }
        string VideoResolution { get; }

        IObservable<double> WhenVideoPositionSecondsChanged { get; }
        IObservable<string> WhenVideoResolutionChanged { get; }
        IObservable<bool> WhenIsLoadingChanged { get; }
        IObservable<bool> WhenIsBufferingChanged { get; }
        IObservable<bool> VideoPlaybackCompleted { get; }
        IObservable<Exception> VideoErrorOccured { get; }

        event EventHandler<string> OnNewCaptionString;
        event EventHandler<ClosedCaptionLanguage> OnClosedCaptionsLanguageChanged;

        int VideoRenderedOutputBufferCount { get; }
        int VideoSkippedOutputBufferCount { get; }
        int VideoDroppedBufferCount { get; }
        int VideoMaxConsecutiveDroppedBufferCount { get; }
        int AudioRenderedOutputBufferCount { get; }
        int AudioSkippedOutputBufferCount { get; }
        int AudioDroppedBufferCount { get; }
        int AudioMaxConsecutiveDroppedBufferCount { get; }

        int VideoStutteredPeriodTransitionCount { get; }
        int VideoStutteredSeekCount { get; }
        int VideoStutteredSeekAdjustmentCount { get; }
        int VideoStutteredAdInsertionCount { get; }
        int VideoStutteredInternalCount { get; }
        int VideoStutteredUnknownCount { get; }

        /// <summary>
        /// Loads a video by its video id.
        /// </summary>
        Task StartLoadSource(string videoId, PlaybackType playbackType, string audioUri = null);
        Task StartLoadVodSource(string videoUri, PlaybackType playbackType, string audioUri = null);
        Task StartLoadStream(string streamUri, PlaybackType playbackType, string audioUri = null);
        Task StartLoadDirectSource(string directVideoUri, string audioUri = null);

        /// <summary>
        /// Moves a reloaded video back to where a recovered workout left it.
        /// </summary>
        void RecoverVideo(double seconds);

        void Play(PlayerType playerType = PlayerType.Both);
        void Pause(PlayerType playerType = PlayerType.Both);
        void Stop(PlayerType playerType = PlayerType.Both);
        void SeekTo(double seconds, PlayerType playerType, bool updateLastPosition);

        void ApplicationPaused();
        Task ApplicationResumed();

        bool IsReadyToPlay();
        string GetVideoString();
    }
}
