/*
 * Tracks buffering and related playback health over a workout video session, and lengthens the
 * fitness console's goal time when the video lags behind the console. VideoSessionStarted resets
 * the per-session analytics object, subscribes to network state and buffer status, starts buffer
 * monitoring and records an initial buffering state. Each status change afterwards counts
 * buffering starts, accumulates buffering time and Wi-Fi strength, and latches a bad-connection
 * flag. VideoSessionStopped tears the subscriptions down and, when the buffer analytics flag is
 * on, posts a summary from a background task. UpdateGoalTime, serialized by a semaphore, adds the
 * console-versus-video lag to the workout target once all its guards pass.
 */
using System;
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using Shire.Core.Hollywood;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Wifi;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood.Analytics;
using Wolf.Core.Hollywood.Services;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using IMediaAnalyticsService = Wolf.Core.Hollywood.Services.IMediaAnalyticsService;
using static Wolf.Core.Hollywood.Services.VideoBufferMonitoring.VideoBufferMonitoringService;
using VideoPlayerLib = fenreVio.Video;

namespace Wolf.Core.Hollywood
{
    public class VideoSyncService : IVideoSyncService
    {
        /// <summary>
        /// Used when no USB machine is set. The chosen offset serves as the minimum video position,
        /// the minimum lag and the minimum spacing between goal updates.
        /// </summary>
        private const int BleMinOffsetSeconds = 5;
        private const int UsbMinOffsetSeconds = 2;
        /// <summary>
        /// Goal updates are held off for this many seconds after each buffering start, and after
        /// construction.
        /// </summary>
        private const int VideoBufferingUpdateDelaySeconds = 20;

        protected VideoPlayerLib.ICombinedAudioVideoPlayer combinedAudioVideoPlayer => videoService.PreBufferedVideoPlayer;

        /// <summary>
        /// The latest IsBuffering value; read at stop to close a buffering interval that is still
        /// open.
        /// </summary>
        private bool currentlyBuffering = false;
        protected readonly IVideoService videoService;
        protected readonly ILocalSettings localSettings;
        private readonly IWifiService wifiService;
        private readonly IWolfAnalytics wolfAnalytics;
        private readonly IFeatureFlagManager featureFlagManager;
        protected readonly ICurrentConsoleService currentConsoleService;
        private readonly IWolfTrackingService trackingService;
        private readonly IMediaAnalyticsService videoAnalyticsService;
        private IDisposable wifiSubscriber;
        private IDisposable videoBufferStatusSub;
        /// <summary>
        /// Zero until the first UpdateGoalTime call sets it to 2 or 5.
        /// </summary>
        private int minOffsetSeconds;
        /// <summary>
        /// Starts at default(DateTime), so the first spacing check in UpdateGoalTime passes.
        /// </summary>
        private DateTime lastSetTime;
        private DateTime bufferingStartedTime;
        /// <summary>
        /// Holds callers of UpdateGoalTime one at a time, so two calls cannot both pass the guards
        /// and set the goal.
        /// </summary>
        private readonly SemaphoreSlim goalTimeLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// The previous status, compared with each new one so that only transitions count.
        /// </summary>
        private VideoBufferingStatus lastBufferingStatus;

        public double LastVideoPositionSeconds => combinedAudioVideoPlayer?.LastVideoPositionSeconds ?? 0;

        public MediaAnalyticsSyncDataObject AnalyticsData => analyticsDataObject;
        private IVideoBufferMonitoringService videoBufferService;

        #region Video Player Health Monitoring
        private VideoPlayerLib.IVideoQualitySettings videoQualitySettings;
        /// <summary>
        /// Replaced at every session start, so its figures cover one session.
        /// </summary>
        private MediaAnalyticsSyncDataObject analyticsDataObject = new MediaAnalyticsSyncDataObject();
        private readonly IWorkoutSettings workoutSettings;
        #endregion

        public VideoSyncService(ILocalSettings localSettings, IVideoService videoService, IWifiService wifiService, IWolfAnalytics wolfAnalytics, IFeatureFlagManager featureFlagManager, VideoPlayerLib.IVideoQualitySettings videoQualitySettings, IWolfTrackingService trackingService, ICurrentConsoleService currentConsoleService, IWorkoutSettings workoutSettings, IMediaAnalyticsService videoAnalyticsService = null, IVideoBufferMonitoringService videoBufferService = null)
        {
            this.localSettings = localSettings;
            this.videoService = videoService;
            this.wifiService = wifiService;
            this.wolfAnalytics = wolfAnalytics;
            this.featureFlagManager = featureFlagManager;
            this.videoQualitySettings = videoQualitySettings;
            this.trackingService = trackingService;
            this.videoAnalyticsService = videoAnalyticsService;
            this.videoBufferService = videoBufferService;
            this.currentConsoleService = currentConsoleService;
            this.workoutSettings = workoutSettings;

            bufferingStartedTime = DateTime.UtcNow;
        }

        public virtual void VideoSessionStarted()
        {
            analyticsDataObject = new MediaAnalyticsSyncDataObject();

            // Old subscriptions are disposed first, so repeated starts do not double-count events.
            wifiSubscriber?.Dispose();
            wifiSubscriber = wifiService?.WhenNetworkStateChanged?.SubscribeWithErrorLogging(OnWifiStateChange);

            videoBufferStatusSub?.Dispose();
            videoBufferStatusSub = videoBufferService?.WhenVideoBufferStatusChanged?
                .SubscribeWithErrorLogging(HandleVideoBufferStatusChange);
            videoBufferService?.StartVideoBufferMonitoring(combinedAudioVideoPlayer?.CurrentSettingsInfo);
            // Clearing the last status and then feeding a buffering status makes the session start
            // count as a buffering start. The attempt count rises to 1, the start time is stamped
            // and a buffering event is sent.
            lastBufferingStatus.IsBuffering = false;
            HandleVideoBufferStatusChange(new VideoBufferingStatus
            {
                IsBuffering = true,
            });
            videoAnalyticsService?.StartWorkout();
        }

        public virtual void VideoSessionStopped()
        {
            VideoSessionCleanup();

            if (featureFlagManager.IsFeatureEnabled(FeatureFlags.VideoBufferAnalytics, false))
            {
                if (currentlyBuffering)
                {
                    // An interval still open at stop is closed at the current time, so the summary
                    // includes it.
                    UpdateTotalTimeSpentBuffering();
                }

                // The reference is captured before the background task, so the summary posted is
                // this session's object even if a new session replaces the field.
                var sessionData = analyticsDataObject;
                Task.Run(async () =>
                {
                    // The empty result is posted when there is no analytics service or its finish
                    // call throws.
                    MediaAnalyticsData videoAnalyticsResult = MediaAnalyticsData.Empty;
                    if (videoAnalyticsService != null)
                    {
                        try
                        {
                            var video = await videoAnalyticsService.FinishWorkoutAsync(sessionData).ConfigureAwait(false);
                            videoAnalyticsResult = video;
                            Log.Info("Video", $"Video log uploaded to: {videoAnalyticsResult?.VideoPlayerLogUrl}");
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Video", "Unable to finish media analytics workout", ex);
                        }
                    }

                    wolfAnalytics.PostWorkoutBufferingSummary(videoQualitySettings,
                        trackingService,
                        sessionData,
                        workoutSettings,
                        videoAnalyticsResult);
                });
            }
        }

        public void VideoSessionCleanup()
        {
            videoBufferService?.StopVideoBufferMonitoring();
            wifiSubscriber?.Dispose(); wifiSubscriber = null;
            videoBufferStatusSub?.Dispose(); videoBufferStatusSub = null;
        }

        private void SendBufferingEventToAnalytics(int wifiConnectionStrength)
        {
            Workout currentWorkout = workoutSettings?.WorkoutContainer?.Workout;

            // A missing run context is treated as on-demand.
            var runContext = workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.Context ?? Workout.WorkoutContext.Vod;

            // Holds the HLS URL for on-demand runs and the live stream URL otherwise.
            var workoutContext = runContext == Workout.WorkoutContext.Vod
                ? workoutSettings?.WorkoutContainer?.Media?.WorkoutVideo?.Sources?.HlsSource?.SourceUrl
                : workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.LiveStreamUrl;

            var scheduleId = workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.Id;

            // The schedule id is sent only for runs that are not on-demand.
            wolfAnalytics.VideoBuffering(workoutContext,
                currentWorkout?.Id,
                wifiConnectionStrength,
                runContext == Workout.WorkoutContext.Vod ? null : scheduleId);
        }

        private void OnWifiStateChange(WifiNetworkState wifiState)
        {
            if (wifiState == WifiNetworkState.Disconnected)
            {
                analyticsDataObject.WifiDisconnects++;
            }
        }

        public void UpdateVideoCaptionStatus(VideoCaptionStatus status)
        {
            if (status == null || analyticsDataObject == null)
                return;

            if (status.CaptionsAreInTrouble) analyticsDataObject.CaptionsAreInTroubleCount++;

            if (status.CaptionsAreMalformed) analyticsDataObject.CaptionsAreMalformedCount++;
        }

        private void HandleVideoBufferStatusChange(VideoBufferingStatus status)
        {
            // Media properties are refreshed from the player on every status, even when no
            // transition occurs.
            analyticsDataObject.UpdateMediaProperties(combinedAudioVideoPlayer);


            currentlyBuffering = status.IsBuffering;
            var last = lastBufferingStatus.IsBuffering;
            // With last false and new true, buffering starts; with both true, nothing is counted,
            // so repeated buffering reports do not inflate the totals.
            var startingBuffering = currentlyBuffering && !last;
            var stopedBuffering = !currentlyBuffering && last;

            if (startingBuffering)
            {
                bufferingStartedTime = DateTime.UtcNow;
                analyticsDataObject.BufferingEventStarted = bufferingStartedTime;

                analyticsDataObject.TotalBufferAttempts++;
                // Without network info, strength 0 is used, and it still counts toward the sum and
                // the attempts.
                var wifiStrength = wifiService?.ActiveNetworkInfo?.ConnectionStrength ?? 0;
                analyticsDataObject.SumWifiConnectionStrengths += wifiStrength;

                SendBufferingEventToAnalytics(wifiStrength);
            }

            if (stopedBuffering)
            {
                // Time is added only when a start was recorded for this session.
                if (analyticsDataObject.BufferingEventStarted != DateTime.MinValue)
                {
                    UpdateTotalTimeSpentBuffering();
                }
            }

            // False when there is no active console or basic info.
            var inPauseState = currentConsoleService?.ActiveConsole?.LatestBasicInfo?.IsInState(ConsoleState.Pause) == true;

            // The flag latches once per session and is set only when a bad connection is reported
            // while the console is paused.
            if (!analyticsDataObject.BadConnectWarningDisplayed &&
                inPauseState &&
                status.BadConnection)
            {
                analyticsDataObject.BadConnectWarningDisplayed = true;
            }

            lastBufferingStatus = status;
        }

        private void UpdateTotalTimeSpentBuffering()
        {
            // When no start was stamped, the tracked buffering start time is used instead.
            if (analyticsDataObject.BufferingEventStarted == default(DateTime))
                analyticsDataObject.BufferingEventStarted = bufferingStartedTime;
            // Adds the time since the current event began; an event that started 7 seconds ago
            // adds 7 seconds.
            analyticsDataObject.TotalTimeSpentBuffering += DateTime.UtcNow.Subtract(analyticsDataObject.BufferingEventStarted);
        }

        /// <summary>
        /// Subclasses may override this to suspend goal updates; the base class never skips.
        /// </summary>
        protected virtual bool ShouldSkipGoalTimeUpdate() => false;

        public void UpdateGoalTime(Workout currentWorkout, IFitnessConsole console)
        {
            try
            {
                // The lock is held through every guard and the set, and the finally block releases
                // it, early returns included.
                goalTimeLock.Wait();
                var utcNow = DateTime.UtcNow;
                // No goal change within 20 seconds of the latest buffering start, so the video can
                // catch up first.
                if ((utcNow - bufferingStartedTime).TotalSeconds < VideoBufferingUpdateDelaySeconds)
                    return;

                // Runs before the player check, so the offset is chosen on the first call even
                // without a player.
                SetupMinOffsetIfNeeded(console);

                if (combinedAudioVideoPlayer == null)
                    return;

                if (ShouldSkipGoalTimeUpdate())
                    return;

                if (!currentWorkout.IsVideoWorkout())
                    return;

                // the workout running: FitPro2's Workout, FitPro1's Running
                if (console.LatestBasicInfo.CurrentState != ConsoleState.Workout && console.LatestBasicInfo.CurrentState != ConsoleState.Running)
                    return;

                if (LastVideoPositionSeconds < minOffsetSeconds)
                    return;

                // Limits updates to at most one per minOffsetSeconds.
                if ((utcNow - lastSetTime).TotalSeconds < minOffsetSeconds)
                    return;

                var consoleRunningSeconds = console.LatestBasicInfo.RunningTime;
                // A positive difference means the console's running time is ahead of the video.
                var difference = consoleRunningSeconds - LastVideoPositionSeconds;

                if (difference < minOffsetSeconds)
                    return;

                var workoutTargetSeconds = currentWorkout.TargetValue;

                // With target 1800, console 600 and video 590, the difference is 10, which passes
                // the 5-second minimum, so the new goal is 1810.
                var newGoalSeconds = (int)Math.Round(workoutTargetSeconds + difference);

                // The goal only grows, so repeated calls with an unchanged lag do not keep setting
                // the same value.
                if (console.LatestBasicInfo.GoalTime >= newGoalSeconds)
                    return;

                // Let's prevent updating the goal time while the workout is paused, as it could jump ahead if the user is away
                if (console.LatestBasicInfo.IsInState(ConsoleState.WorkoutPause, ConsoleState.WorkoutFinish))
                    return;

                Log.Trace("Workout", $"Setting GoalTime: {newGoalSeconds}, previous GoalTime: {console.LatestBasicInfo.GoalTime}, lastVideoPosition: {LastVideoPositionSeconds}, consoleRunningTime: {consoleRunningSeconds}, workoutTargetTime: {workoutTargetSeconds}, state: {console.LatestBasicInfo.CurrentState}");
                // The facade is resolved from the MvvmCross container on each set.
                var goalTimeFacade = Mvx.Resolve<IGoalTimeFacade>();
                goalTimeFacade.SetGoalTime(newGoalSeconds);
                // Stamps this set time for the spacing check on later calls.
                lastSetTime = utcNow;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so callers are not interrupted.
                Log.Error("Video", $"Unable to update GoalTime", ex);
            }
            finally
            {
                goalTimeLock.Release();
            }
        }

        /// <summary>
        /// The offset is chosen once, while it is still zero, and kept for the life of the service.
        /// </summary>
        private void SetupMinOffsetIfNeeded(IFitnessConsole console)
        {
            // on usb set offset to 2, since it's high accuracy
            if (minOffsetSeconds == 0)
                minOffsetSeconds = localSettings?.CurrentUsbMachine != null ? UsbMinOffsetSeconds : BleMinOffsetSeconds;
        }
    }

    /// <summary>
    /// A caption health report; UpdateVideoCaptionStatus adds one to each analytics counter whose
    /// flag is true in a report.
    /// </summary>
    public class VideoCaptionStatus
    {
        public int SecondsSinceLastCaption;
        public bool CaptionsAreInTrouble;
        public bool CaptionsAreMalformed;
    }
}
