/*
 * Judges buffering of the pre-buffered video player against a minimum that depends on the playback
 * type chosen at construction: 5 seconds for HLS, 60 otherwise. StartVideoBufferMonitoring
 * restarts a one-second interval that feeds CheckVideoBuffer, and StopVideoBufferMonitoring ends
 * it. The percentage, skip and bad-connection checks read the player and the time since monitoring
 * last started.
 */
using fenreVio.Extensions;
using fenreVio.Logger;
using fenreVio.Video;
using MoreLinq;
using Shire.Core.Services;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Wolf.Core.Services
{
    public partial class VideoBufferMonitoringService : IVideoBufferMonitoringService, IDisposable
    {
        const int MaxInitializationDurationSeconds = 10;
        const int MinHlsBufferSeconds = 5;
        const int MinNonHlsBufferSeconds = 60;

        /// <summary>
        /// Grace period for HLS before a short buffer counts as a bad connection.
        /// </summary>
        const int MaxSecondsToFillHlsBuffer = 20;

        readonly bool UsingHlsPlaybackType;

        readonly ILocalSettings localSettings;
        readonly IVideoQualitySettings qualitySettings;
        readonly IVideoSyncService syncService;

        ICombinedAudioVideoPlayer videoPlayer;

        public int MinStartResumeBufferSeconds => UsingHlsPlaybackType ? MinHlsBufferSeconds : MinNonHlsBufferSeconds;

        protected DateTime CreationTime { get; set; } = DateTime.Now;
        public bool IsBuffering { get; private set; }
        public int BadConnectionRecommendedMinutes { get; private set; }

        public struct VideoBufferingStatus
        {
            public bool VideoFailedToLoad { get; set; }
            public bool BadConnection { get; set; }
            public bool AllowSkip { get; set; }
            public string BufferText { get; set; }
            public int BufferPercentage { get; set; }
            public int BufferedSeconds { get; set; }
            public bool IsBuffering { get; set; }

            public override string ToString()
            {
                return $"[VideoBufferingStatus: BadConnection={BadConnection}, AllowSkip={AllowSkip}, BufferText={BufferText}, BufferPercentage={BufferPercentage}]";
            }
        }

        public IObservable<VideoBufferingStatus> WhenVideoBufferStatusChanged => _whenVideoBufferStatusChanged;
        protected readonly Subject<VideoBufferingStatus> _whenVideoBufferStatusChanged = new Subject<VideoBufferingStatus>();

        IDisposable timeChangedMetricSub;

        public VideoBufferMonitoringService(ILocalSettings localSettings, IVideoService videoService, IVideoQualitySettings qualitySettings, IVideoSyncService syncService)
        {
            this.localSettings = localSettings;
            this.qualitySettings = qualitySettings;
            this.syncService = syncService;
            UsingHlsPlaybackType = videoService.GetSelectedPlaybackType() == PlaybackType.Hls;

            videoPlayer = videoService?.PreBufferedVideoPlayer;
            // A quarter of the maximum buffer in seconds, then divided by 60 with integer
            // division; for example, MaxBufferMs 600000 gives 600 s, then 150, then 2. Without
            // quality settings the result is 0.
            BadConnectionRecommendedMinutes = (int)((qualitySettings?.MaxBufferMs ?? 0) / 1000 * 0.25) / MinNonHlsBufferSeconds;
        }

        public void StartVideoBufferMonitoring()
        {
            // Stopping first drops any earlier interval, and resetting CreationTime makes the
            // bad-connection grace period count from this start.
            StopVideoBufferMonitoring();
            CreationTime = DateTime.Now;

            timeChangedMetricSub?.Dispose();
            timeChangedMetricSub = Observable.Interval(TimeSpan.FromSeconds(1))
                                             .Subscribe(CheckVideoBuffer);
        }

        public void StopVideoBufferMonitoring()
        {
            timeChangedMetricSub?.Dispose();
            timeChangedMetricSub = null;
        }

        public double CheckBufferPercentage()
        {
            var bufferSeconds = videoPlayer?.BufferSecondsRemaining ?? 0.0;
            return PercentBufferFilled(bufferSeconds);
        }

        public int PercentBufferFilled(double bufferedSeconds)
        {
            // Buffered seconds as a share of the minimum, truncated and clamped to 0–100; for
            // example, 2.5 s under HLS gives 250 / 5 = 50.
            var percentBuffered = (int)((bufferedSeconds * 100) / MinStartResumeBufferSeconds);
            return Math.Max(0, Math.Min(percentBuffered, 100));
        }

        public bool AllowSkip()
        {
            // Reads BufferedSeconds, while the percentage check uses BufferSecondsRemaining.
            var bufferedSeconds = videoPlayer.BufferedSeconds;
            return bufferedSeconds >= MinStartResumeBufferSeconds;
        }

        public bool CheckBadConnection(double bufferedSeconds)
        {
            var badConnection = false;
            var elapsedSinceLoading = DateTime.Now - CreationTime;

            // A connection is bad once the grace period has passed with less than the minimum
            // buffered: for HLS, after 20 s with under 5 s buffered; otherwise, after 45 s (60 ×
            // 0.75) with under 60 s buffered.
            if ((UsingHlsPlaybackType ? elapsedSinceLoading > TimeSpan.FromSeconds(MaxSecondsToFillHlsBuffer) :
                                      elapsedSinceLoading > TimeSpan.FromSeconds(MinStartResumeBufferSeconds * 0.75)) &&
                bufferedSeconds < MinStartResumeBufferSeconds)
            {
                badConnection = true;
            }

            return badConnection;
        }

        /// <summary>
        /// Unlike Dispose, this also disposes and drops the player, after which
        /// CheckBufferPercentage returns 0.
        /// </summary>
        public void CleanUp()
        {
            StopVideoBufferMonitoring();
            videoPlayer?.Dispose();
            videoPlayer = null;
        }

        public void Dispose()
        {
            StopVideoBufferMonitoring();
        }
    }
}
