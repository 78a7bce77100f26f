/*
 * Polls the pre-buffered video player once a second after StartVideoBufferMonitoring and publishes
 * a VideoBufferingStatus on WhenVideoBufferStatusChanged on every tick. Each reading is measured
 * against MinStartResumeBufferSeconds, which comes from the quality settings for HLS and is 60
 * seconds otherwise. From that it derives a fill percentage, whether skipping is allowed, whether
 * the connection looks bad and whether playback is buffering. The tick stores the latest buffered
 * seconds in a field that CheckBufferPercentage and the skip check also read, and each start
 * resets the clock the bad-connection check measures from. StopVideoBufferMonitoring and Dispose
 * only end the timer, while CleanUp also disposes the captured player.
 */
using System;
using System.Diagnostics;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using fenreVio.Video;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Wifi;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.Hollywood
{
    public class VideoBufferMonitoringService : IVideoBufferMonitoringService, IDisposable
    {
        #region Types

        /// <summary>
        /// Snapshot built fresh on every tick; as a struct, each subscriber receives its own copy.
        /// </summary>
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
                return $"[{nameof(VideoBufferingStatus)}: {nameof(BadConnection)}={BadConnection}, {nameof(AllowSkip)}={AllowSkip}, {nameof(BufferText)}={BufferText}, {nameof(BufferPercentage)}={BufferPercentage}]";
            }
        }

        #endregion

        #region Private Members

        private const int MaxInitializationDurationSeconds = 10;
        /// <summary>
        /// Threshold for non-HLS playback; it also sets the non-HLS bad-connection delay to 45 s
        /// (60 × .75).
        /// </summary>
        private const int MinNonHlsBufferSeconds = 60;
        /// <summary>
        /// Grace period for HLS before a low buffer counts as a bad connection.
        /// </summary>
        private const int HowLongToWaitBeforeShowingBadConnectionTextOnInitialBufferSec = 20;

        /// <summary>
        /// Buffer, in seconds, needed to start or resume; the percentage, skip and bad-connection
        /// checks all measure against it.
        /// </summary>
        public int MinStartResumeBufferSeconds => UsingHlsPlaybackType ? minHlsRebufferSec : MinNonHlsBufferSeconds;
        /// <summary>
        /// Fixed at construction, so a later change of the selected playback type is not seen by
        /// this instance.
        /// </summary>
        readonly bool UsingHlsPlaybackType;
        public bool IsBuffering { get; private set; }

        /// <summary>
        /// Reset on each start; the bad-connection grace period counts from here.
        /// </summary>
        protected DateTime CreationTime { get; set; } = DateTime.Now;

        readonly ILocalSettings localSettings;
        protected readonly Subject<VideoBufferingStatus> _whenVideoBufferStatusChanged = new Subject<VideoBufferingStatus>();

        readonly Shire.Core.Hollywood.IVideoService videoService;
        readonly IVideoQualitySettings qualitySettings;
        readonly IMvxMainThreadDispatcher mainThreadDispatcher;
        readonly int minHlsRebufferSec;

        private ICombinedAudioVideoPlayer videoPlayer;
        private IDisposable timeChangedMetricSub;
        /// <summary>
        /// Latest reading stored by the tick; CheckBufferPercentage and AllowSkip stay at 0 until
        /// the first tick runs.
        /// </summary>
        private double bufferedSecondsRemaining;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Wolf.Core.Hollywood.VideoBufferMonitoringService"/> class.
        /// </summary>
        /// <param name="localSettings">Local settings.</param>
        /// <param name="qualitySettings">Hollywood Quality Settings</param>
        /// <param name="videoService">Video service.</param>
        /// <param name="mainThreadDispatcher">Main thread dispatcher.</param>
        public VideoBufferMonitoringService
            (ILocalSettings localSettings, Shire.Core.Hollywood.IVideoService videoService, IVideoQualitySettings qualitySettings, IMvxMainThreadDispatcher mainThreadDispatcher)
        {
            this.localSettings = localSettings;
            this.qualitySettings = qualitySettings;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.videoService = videoService;

            // Integer division truncates: settings of 4500 ms and 6000 ms give min 4500, and 4500
            // / 1000 = 4 seconds.
            this.minHlsRebufferSec = Math.Min(qualitySettings.PlaybackBufferMs, qualitySettings.PlaybackBufferAfterRebufferMs) / 1000;
            UsingHlsPlaybackType = videoService.GetSelectedPlaybackType() == PlaybackType.HLS;
        }

        #endregion

        #region IVideoBufferMonitoringService

        public IObservable<VideoBufferingStatus> WhenVideoBufferStatusChanged => _whenVideoBufferStatusChanged;

        /// <summary>
        /// Start monitoring video buffers. Clients can subscribe to <see cref="WhenVideoBufferStatusChanged"/>
        /// </summary>
        public void StartVideoBufferMonitoring()
        {
            // Stopping first drops any earlier timer, so restarting never leaves two timers
            // running.
            StopVideoBufferMonitoring();

            // The player is captured once per start; a null player makes every reading 0.
            this.videoPlayer = videoService?.PreBufferedVideoPlayer;
            // Restarts the bad-connection grace period.
            CreationTime = DateTime.Now;
            timeChangedMetricSub?.Dispose();
            // Interval emits on Rx's default scheduler, first after one second, so
            // CheckVideoBuffer and subscribers run off the UI thread.
            timeChangedMetricSub = Observable.Interval(TimeSpan.FromSeconds(1))
                                              .Subscribe(CheckVideoBuffer);
        }

        /// <summary>
        /// Stop monitoring video buffers. Clients should unsubscribe after this call.
        /// </summary>
        public void StopVideoBufferMonitoring()
        {
            timeChangedMetricSub?.Dispose();
            // Clearing the field makes repeated stops harmless.
            timeChangedMetricSub = null;
        }

        public double CheckBufferPercentage()
        {
            return PercentBufferFilled(bufferedSecondsRemaining);
        }

        public int PercentBufferFilled(double bufferedSeconds)
        {
            // E.g. 30 s buffered against 60 s gives 50; the clamp caps an over-full buffer at 100
            // and negatives at 0.
            var buffPercent = (int)(bufferedSeconds * 100 / MinStartResumeBufferSeconds);
            return Math.Max(0, Math.Min(buffPercent, 100));
        }

        private bool AllowSkip()
        {
            // Uses the unrounded field, unlike the percentage, which the tick computes from the
            // rounded value.
            return bufferedSecondsRemaining >= MinStartResumeBufferSeconds;
        }

        public bool CheckBadConnection(double bufferedSeconds)
        {
            bool badConnection = false;
            var elapsedTimeSinceStart = DateTime.Now - CreationTime;
            // True once the grace period has elapsed: 20 s for HLS, 45 s for non-HLS.
            var isStillStarting = UsingHlsPlaybackType
                ? elapsedTimeSinceStart > TimeSpan.FromSeconds(HowLongToWaitBeforeShowingBadConnectionTextOnInitialBufferSec)
                : elapsedTimeSinceStart > TimeSpan.FromSeconds(MinStartResumeBufferSeconds * .75);

            // Non-HLS example: 50 s after start with 30 s buffered reports a bad connection; at 40
            // s it does not.
            if (isStillStarting && bufferedSeconds < MinStartResumeBufferSeconds)
            {
                badConnection = true;
            }

            return badConnection;
        }

        /// <summary>
        /// Unlike Dispose, this also disposes the captured player and forgets it.
        /// </summary>
        public void CleanUp()
        {
            StopVideoBufferMonitoring();
            videoPlayer?.Dispose();
            videoPlayer = null;
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Only ends the timer; the subject is neither completed nor disposed.
        /// </summary>
        public void Dispose()
        {
            StopVideoBufferMonitoring();
        }

        #endregion

        #region Private methods

        private void CheckVideoBuffer(long seconds)
        {
            // A missing player reads as 0 buffered seconds.
            bufferedSecondsRemaining = videoPlayer?.BufferSecondsRemaining ?? 0;
            var roundedBufferedSec = Math.Round(bufferedSecondsRemaining, 2);
            var roundedCurrentPosition = Math.Round(videoPlayer?.VideoPositionSeconds ?? 0, 2);
            Log.Trace("Video", $"Buffered seconds: {roundedBufferedSec} Current Position: {roundedCurrentPosition}");

            var percentage = PercentBufferFilled(roundedBufferedSec);
            // HLS statuses carry no text; non-HLS statuses get the upper-cased buffering string.
            var bufferText = UsingHlsPlaybackType ? string.Empty : AppStrings.buffering_video_workout.ToUpper();
            var allowSkip = AllowSkip();
            var badConnection = CheckBadConnection(roundedBufferedSec);
            var isBufferingChanged = false;

            // Buffering means the player is loading, or absent, while below threshold; a loading
            // player with enough buffer is not buffering.
            if ((videoPlayer?.IsLoading ?? true) && roundedBufferedSec < MinStartResumeBufferSeconds)
            {
                isBufferingChanged = true;
            }

            // Only transitions are logged and stored; the Wi-Fi service is resolved from the
            // container just then.
            if (isBufferingChanged != IsBuffering)
            {
                var rssi = Mvx.Resolve<IWifiService>()?.ActiveNetworkInfo?.Rssi;
                Log.Trace("Video", $"IsBuffering=>{isBufferingChanged}, BufferSecRemaining={bufferedSecondsRemaining}, Wifi RSSI={rssi} dBm");
                IsBuffering = isBufferingChanged;
            }

            // VideoFailedToLoad is always false here; BufferedSeconds truncates, e.g. 12.87
            // becomes 12.
            var data = new VideoBufferingStatus
            {
                VideoFailedToLoad = false,
                AllowSkip = allowSkip,
                BadConnection = badConnection,
                BufferPercentage = percentage,
                BufferText = bufferText,
                BufferedSeconds = (int)roundedBufferedSec,
                IsBuffering = isBufferingChanged
            };

            // Published on every tick, even when nothing changed.
            _whenVideoBufferStatusChanged.OnNext(data);
        }

        #endregion
    }
}
