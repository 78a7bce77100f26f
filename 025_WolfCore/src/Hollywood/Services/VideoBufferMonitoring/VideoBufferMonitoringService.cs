/*
 * Polls the pre-buffered video player once a second, and whenever its buffering flag changes, then
 * publishes a VideoBufferingStatus snapshot on WhenVideoBufferStatusChanged. Each poll reads
 * buffer, position, buffering and ready state together on the main thread. It then derives a fill
 * percentage against a target buffer, a bad-connection flag and a buffering state. Whether HLS
 * rules apply is fixed at construction, while the HLS target is set by each
 * StartVideoBufferMonitoring call from the live or VOD settings. StartVideoBufferMonitoring must
 * run before anything is published. Stop only detaches, while CleanUp also disposes the player.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Hollywood;
using Shire.Core.Wifi;
using Pelrenia.Core.Util;
using fenreVio.Video;
using MvvmCross.Platform;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.MainThread;
using Shire.Core.Services;
using System.Threading;

namespace Wolf.Core.Hollywood.Services.VideoBufferMonitoring
{
    public class VideoBufferMonitoringService : IVideoBufferMonitoringService
    {
        /// <summary>
        /// A value snapshot for subscribers; ChangeVideoBufferState sets VideoFailedToLoad to false
        /// in each one it publishes.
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

            public double CurrentPosition { get; set; }

            public override string ToString()
            {
                return $"[VideoBufferingStatus: BadConnection={BadConnection}, AllowSkip={AllowSkip}, BufferText={BufferText}, BufferPercentage={BufferPercentage}]";
            }
        }

        /// <summary>
        /// HLS target used when no VOD or live settings are available.
        /// </summary>
        private const int PlaybackBufferAfterRebufferSeconds = 12;
        private const int MaxInitializationDurationSeconds = 10;
        /// <summary>
        /// Fixed buffer target outside HLS; with the 0.75 factor in CheckBadConnection,
        /// bad-connection reporting starts 45 seconds after CreationTime.
        /// </summary>
        private const int MinNonHlsBufferSeconds = 60;
        /// <summary>
        /// HLS grace period, measured from CreationTime, before a low buffer counts as a bad
        /// connection.
        /// </summary>
        private const int HowLongToWaitBeforeShowingBadConnectionTextOnInitialBufferSec = 20;
        /// <summary>
        /// Read once from the selected playback type; later changes to that selection are not seen.
        /// </summary>
        private readonly bool UsingHlsPlaybackType;
        private readonly IVideoService videoService;
        private readonly IVideoQualitySettings qualitySettings;
        private readonly IMainThreadService mainThreadService;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IWorkoutSettings workoutSettings;
        /// <summary>
        /// Seconds, integer-truncated from milliseconds in StartVideoBufferMonitoring.
        /// </summary>
        private int minHlsRebufferSec;
        /// <summary>
        /// A single slot, so concurrent StartVideoBufferMonitoring calls replace the player and
        /// subscriptions one at a time.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);
        private ICombinedAudioVideoPlayer videoPlayer;
        private IDisposable timeChangedMetricSub;
        private IDisposable whenIsBufferingSubscription;
        /// <summary>
        /// Written on the main thread during each poll, and read by CheckBufferPercentage without
        /// rounding.
        /// </summary>
        private double bufferedSecondsRemaining;

        /// <summary>
        /// For HLS with PlaybackBufferMs 15000 and PlaybackBufferAfterRebufferMs 12500, this is
        /// min(15000, 12500) / 1000 = 12 seconds; outside HLS it is always 60.
        /// </summary>
        public int MinStartResumeBufferSeconds => UsingHlsPlaybackType ? minHlsRebufferSec : MinNonHlsBufferSeconds;

        /// <summary>
        /// A quarter of the most the player buffers, in whole minutes (MaxBufferMs 600000 gives
        /// 150 s, so 2 minutes; the divisions truncate).
        /// </summary>
        public int BadConnectionRecommendedMinutes => (int)((qualitySettings?.MaxBufferMs ?? 0) / 1000 * 0.25) / MinNonHlsBufferSeconds;

        /// <summary>
        /// Reset only when StartVideoBufferMonitoring finds a player, so the bad-connection grace
        /// period restarts with each monitored video.
        /// </summary>
        protected DateTime CreationTime { get; set; } = DateTime.Now;

        public bool IsBuffering { get; private set; }

        protected readonly Subject<VideoBufferingStatus> _whenVideoBufferStatusChanged = new Subject<VideoBufferingStatus>();

        public IObservable<VideoBufferingStatus> WhenVideoBufferStatusChanged => _whenVideoBufferStatusChanged;

        public VideoBufferMonitoringService(IVideoService videoService,
                                            IVideoQualitySettings qualitySettings,
                                            IMainThreadService mainThreadService,
                                            ICurrentConsoleService currentConsoleService,
                                            IWorkoutSettings workoutSettings)
        {
            this.qualitySettings = qualitySettings;
            this.mainThreadService = mainThreadService;
            this.videoService = videoService;
            this.currentConsoleService = currentConsoleService;
            this.workoutSettings = workoutSettings;
            UsingHlsPlaybackType = videoService.GetSelectedPlaybackType() == PlaybackType.HLS;
        }

        /// <summary>
        /// A passed settingsInfo is used only when LiveSettings is also non-null; otherwise the VOD
        /// settings replace it.
        /// </summary>
        public async Task StartVideoBufferMonitoring(SettingsInfo settingsInfo = null)
        {
            if (settingsInfo == null || qualitySettings.LiveSettings == null)
            {
                settingsInfo = qualitySettings?.VodSettings;
            }

            if (settingsInfo != null)
            {
                minHlsRebufferSec = Math.Min(settingsInfo.PlaybackBufferMs, settingsInfo.PlaybackBufferAfterRebufferMs) / 1000;
            }
            else
            {
                minHlsRebufferSec = PlaybackBufferAfterRebufferSeconds;
            }

            try
            {
                // Existing subscriptions are dropped first, so if no player is found, monitoring
                // simply stays off.
                StopVideoBufferMonitoring();
                await semaphore.WaitAsync().ConfigureAwait(false);
                videoPlayer = videoService?.PreBufferedVideoPlayer;
                if (videoPlayer != null)
                {
                    CreationTime = DateTime.Now;

                    timeChangedMetricSub?.Dispose();
                    // Each one-second tick runs CheckVideoBuffer, which ignores the tick count.
                    timeChangedMetricSub = Observable.Interval(TimeSpan.FromSeconds(1)).SubscribeAsync(CheckVideoBuffer);

                    whenIsBufferingSubscription?.Dispose();
                    // Also publishes right away on each buffering change instead of waiting for
                    // the next tick.
                    whenIsBufferingSubscription = videoPlayer.WhenIsBufferingChanged.SubscribeAsync(_ => ChangeVideoBufferState());
                }
            }
            catch (Exception e)
            {
                // Setup errors are only logged, leaving monitoring off for that call.
                Log.Trace("Video", e.Message);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public void StopVideoBufferMonitoring()
        {
            timeChangedMetricSub?.Dispose();
            timeChangedMetricSub = null;

            whenIsBufferingSubscription?.Dispose();
            whenIsBufferingSubscription = null;
        }

        public async Task CheckVideoBuffer(long seconds)
        {
            await ChangeVideoBufferState();
        }

        private static readonly TimeSpan timeoutTime = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// The player is read on the main thread within the 100 ms timeout, and all four values are
        /// taken in one call, so they describe the same moment.
        /// </summary>
        async Task ChangeVideoBufferState()
        {
            (double bufferedSeconds, double currentPosition, bool? isBuffering, bool allowSkip) = await mainThreadService.InvokeOnMainThreadAsync<(double, double, bool?, bool)>(timeoutTime, () =>
            {
                // The unrounded value is kept in the field; only the local copy is rounded to two
                // decimals.
                bufferedSecondsRemaining = videoPlayer?.BufferSecondsRemaining ?? 0;
                double bufferedSeconds = Math.Round(bufferedSecondsRemaining, 2);
                double currentPosition = Math.Round(videoPlayer?.VideoPositionSeconds ?? 0, 2);
                bool? isBuffering = videoPlayer?.IsBuffering;
                bool allowSkip = AllowSkip();
                return (bufferedSeconds, currentPosition, isBuffering, allowSkip);
            });
            Log.Trace("Video", $"Buffered seconds: {bufferedSeconds} Current Position: {currentPosition}");

            int percentageBuffer = PercentBufferFilled(bufferedSeconds);

            // HLS shows no text; other playback types show the localized buffering string in upper
            // case.
            var bufferText = UsingHlsPlaybackType ? string.Empty : AppStrings.buffering_video_workout.ToUpper();
            var badConnection = CheckBadConnection(bufferedSeconds);
            bool isWolfBuffering = false;
            // A missing player gives a null flag, which counts as buffering.
            if (isBuffering ?? true)
            {
                isWolfBuffering = true;
            }
            // Logs only on transitions, resolving the Wi-Fi service each time to record signal
            // strength.
            if (isWolfBuffering != IsBuffering)
            {
                int? rssi = Mvx.Resolve<IWifiService>()?.ActiveNetworkInfo?.Rssi;
                Log.Trace("Video", $"IsBuffering=>{isWolfBuffering}, BufferSecRemaining={bufferedSecondsRemaining}, Wifi RSSI={rssi} dBm");
                IsBuffering = isWolfBuffering;
            }

            // Published on every poll, even when nothing changed; BufferedSeconds truncates, so
            // 7.9 becomes 7.
            var vidProps = new VideoBufferingStatus()
                                    {
                                        VideoFailedToLoad = false,
                                        AllowSkip = allowSkip,
                                        BadConnection = badConnection,
                                        BufferPercentage = percentageBuffer,
                                        BufferText = bufferText,
                                        BufferedSeconds = (int)bufferedSeconds,
                                        IsBuffering = isWolfBuffering,
                                        CurrentPosition = currentPosition
                                    };

            _whenVideoBufferStatusChanged.OnNext(vidProps);
        }

        public double CheckBufferPercentage() => PercentBufferFilled(bufferedSecondsRemaining);

        /// <summary>
        /// With a 12-second target, 6 seconds gives 50, 15 seconds gives 125 clamped to 100, and a
        /// negative value clamps to 0.
        /// </summary>
        private int PercentBufferFilled(double bufferedSeconds)
        {
            int amt = (int)((bufferedSeconds * 100) / MinStartResumeBufferSeconds);
            return Math.Max(0, Math.Min(amt, 100));
        }

        private bool AllowSkip()
        {
            // Reports false when no player is set.
            var player = videoPlayer;
            return player?.IsReadyToPlay() ?? false;
        }

        /// <summary>
        /// Outside HLS at 50 seconds after CreationTime, 30 buffered seconds is below the 60-second
        /// target, so this returns true; at 40 seconds it returns false, since the 45-second wait
        /// has not passed.
        /// </summary>
        public bool CheckBadConnection(double bufferedSeconds)
        {
            var badConnectionText = false;
            var diff = DateTime.Now - CreationTime;
            bool waitTimeExceeded = UsingHlsPlaybackType ? diff > TimeSpan.FromSeconds(HowLongToWaitBeforeShowingBadConnectionTextOnInitialBufferSec)
                                                         : diff > TimeSpan.FromSeconds(MinStartResumeBufferSeconds * 0.75);

            if (waitTimeExceeded && bufferedSeconds < MinStartResumeBufferSeconds)
            {
                badConnectionText = true;
            }

            return badConnectionText;
        }

        /// <summary>
        /// Unlike Dispose, this also disposes the player and clears the reference, so the next
        /// StartVideoBufferMonitoring call must fetch a player again.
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
