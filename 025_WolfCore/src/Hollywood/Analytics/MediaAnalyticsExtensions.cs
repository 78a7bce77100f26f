/*
 * Static extension methods on IWolfAnalytics that turn media playback facts into string-keyed
 * property dictionaries and post them as named analytics events. Most methods build a fresh
 * Dictionary and call PostEvent. The URL-reporting ones go through AddUrlInfo, which files the
 * media address under a VOD key or a live key. ReportStallEvent gathers workout and connectivity
 * state from the Mvx container and hands it to VideoStalled. GetLiveWorkoutDisconnectedProperties
 * builds its dictionary on the main thread, and the main-thread service is the only state the
 * methods share, resolved once and cached in a static field.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.LiveWorkouts;
using fenreVio.Video;
using MvvmCross.Platform;
using Shire.Core.Analytics;
using Shire.Core.Hollywood;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.Source.Services.ConnectivityService;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Services.MainThread;

#pragma warning disable SA1649 // File name should match first type name
namespace Wolf.Core.Hollywood.Analytics
{
    public static class MediaAnalyticsExtensions
    {
        /// <summary>
        /// Event names passed to PostEvent. The string value is what the analytics backend
        /// receives, so editing a value changes which event is recorded, while renaming a constant
        /// changes nothing outside this class.
        /// </summary>
        private const string EventLiveWorkoutDisconnect = "Live Workout Disconnected";
        private const string EventMediaServicesWereReset = "Media Services Were Reset";
        private const string EventPostWorkoutBufferingSummary = "Post Workout Buffering Summary";
        private const string EventVideoBuffering = "Video Buffering";
        private const string EventVideoFailedToLoadInWorkout = "Video Failed to Load in a Workout";
        private const string EventVideoStalled = "Video Stalled";
        private const string EventVideoSpeedTestResults = "Video Speed Test Results";
        /// <summary>
        /// Underscore-separated name used only for the Google Analytics copy of the speed test
        /// event. The matching PostEvent call uses EventVideoSpeedTestResults instead.
        /// </summary>
        private const string GoogleEventVideoSpeedTestResults = "Video_Speed_Test_Results";

        /// <summary>
        /// Property keys. Some values differ from their constant names:
        /// WifiConnectionStrengthAverage posts "averageWifiConnectionStrength", UserIpAddress posts
        /// "userIP", and MinDurationForQualityIncreaseLive posts a key ending in "MsLive". When
        /// matching keys to reports, go by the value.
        /// </summary>
        private const string AndroidAudioDroppedBufferCount = "androidAudioDroppedBufferCount";
        private const string AndroidAudioMaxConsecutiveDroppedBufferCount = "androidAudioMaxConsecutiveDroppedBufferCount";
        private const string AndroidAudioRenderedOutputBufferCount = "androidAudioRenderedOutputBufferCount";
        private const string AndroidAudioSkippedOutputBufferCount = "androidAudioSkippedOutputBufferCount";
        private const string AndroidVideoStutteredPeriodTransitionCount = "androidVideoStutteredPeriodTransitionCount";
        private const string AndroidVideoStutteredSeekCount = "androidVideoStutteredSeekCount";
        private const string AndroidVideoStutteredSeekAdjustmentCount = "androidVideoStutteredSeekAdjustmentCount";
        private const string AndroidVideoStutteredAdInsertionCount = "androidVideoStutteredAdInsertionCount";
        private const string AndroidVideoStutteredInternalCount = "androidVideoStutteredInternalCount";
        private const string AndroidVideoStutteredUnknownCount = "androidVideoStutteredUnknownCount";
        private const string AndroidVideoDroppedBufferCount = "androidVideoDroppedBufferCount";
        private const string AndroidVideoMaxConsecutiveDroppedBufferCount = "androidVideoMaxConsecutiveDroppedBufferCount";
        private const string AndroidVideoRenderedOutputBufferCount = "androidVideoRenderedOutputBufferCount";
        private const string AndroidVideoSkippedOutputBufferCount = "androidVideoSkippedOutputBufferCount";
        private const string AudioUrl = "audioUrl";
        private const string BadConnectWarningDisplayed = "badConnectWarningDisplayed";
        private const string BandwidthFractionLive = "bandwidthFractionLive";
        private const string BandwidthFractionVod = "bandwidthFractionVod";
        private const string BufferedFractionToLiveEdgeForQualityIncreaseLive = "bufferedFractionToLiveEdgeForQualityIncreaseLive";
        private const string BufferedFractionToLiveEdgeForQualityIncreaseVod = "bufferedFractionToLiveEdgeForQualityIncreaseVod";
        private const string CaptionsAreInTroubleCount = "captionsAreInTroubleCount";
        private const string CaptionsAreMalformedCount = "captionsAreMalformedCount";
        private const string ConnectivityStatus = "connectivityStatus";
        private const string DataSourceType = "dataSourceType";
        private const string ErrorCodeKey = "errorCode";
        private const string ErrorMessage = "errorMessage";
        private const string ExoPlayerLogUrl = "exoPlayerLogUrl";
        private const string InitialBitrateEstimateLive = "initialBitrateEstimateLive";
        private const string InitialBitrateEstimateVod = "initialBitrateEstimateVod";
        private const string InitialTimeSpentBuffering = "initialTimeSpentBuffering";
        private const string LatestResolution = "latestResolution";
        private const string LiveScheduleId = "liveScheduleId";
        private const string LiveStreamSecondsBehindEdge = "liveStreamSecondsBehindEdge";
        private const string LoadControlType = "loadControlType";
        private const string MaxBufferMsLive = "maxBufferMsLive";
        private const string MaxBufferMsVod = "maxBufferMsVod";
        private const string MaxDurationForQualityDecreaseMsLive = "maxDurationForQualityDecreaseMsLive";
        private const string MaxDurationForQualityDecreaseMsVod = "maxDurationForQualityDecreaseMsVod";
        private const string MinBufferMsLive = "minBufferMsLive";
        private const string MinBufferMsVod = "minBufferMsVod";
        private const string MinDurationForQualityIncreaseLive = "minDurationForQualityIncreaseMsLive";
        private const string MinDurationForQualityIncreaseVod = "minDurationForQualityIncreaseMsVod";
        private const string MinDurationToRetainAfterDiscardMsLive = "minDurationToRetainAfterDiscardMsLive";
        private const string MinDurationToRetainAfterDiscardMsVod = "minDurationToRetainAfterDiscardMsVod";
        private const string PlaybackBufferAfterRebufferMsLive = "playbackBufferAfterRebufferMsLive";
        private const string PlaybackBufferAfterRebufferMsVod = "playbackBufferAfterRebufferMsVod";
        private const string PlaybackBufferMsLive = "playbackBufferMsLive";
        private const string PlaybackBufferMsVod = "playbackBufferMsVod";
        private const string PlaybackPosition = "playbackPosition";
        private const string PlaybackType = "playbackType";
        private const string PreferredForwardBufferDurationLive = "preferredForwardBufferDurationLive";
        private const string PreferredForwardBufferDurationVod = "preferredForwardBufferDurationVod";
        private const string ScheduleInfoContext = "scheduleInfoContext";
        private const string ScheduleInfoId = "scheduleInfoId";
        private const string SpeedMbps = "speedMbps";
        private const string StreamUrl = "streamUrl";
        private const string TotalBufferAttempts = "totalBufferAttempts";
        private const string TotalTimeSpentBuffering = "totalTimeSpentBuffering";
        private const string UserIpAddress = "userIP";
        private const string VideoBufferingAboveThreshold = "videoBufferingAboveThreshold";
        private const string VideoQuality = "videoQuality";
        private const string VideoOptimizedQuality = "videoOptimizedQuality";
        private const string VideoUrl = "videoUrl";
        private const string ViewportOrientationMayChange = "viewportOrientationMayChange";
        private const string WifiConnectionStrength = "wifiConnectionStrength";
        private const string WifiConnectionStrengthAverage = "averageWifiConnectionStrength";
        private const string WifiDisconnects = "wifiDisconnects";
        private const string WolfLogUrl = "wolfLogUrl";
        private const string WorkoutId = "workoutId";
        private const string WorkoutUrl = "workoutUrl";

        /// <summary>
        /// Keys read only by GetLiveWorkoutDisconnectedProperties.
        /// </summary>
        private const string CaptionsAreMalformed = "captionsAreMalformed";
        private const string CaptionsSecondsSinceLast = "captionsSecondsSinceLast";
        private const string CurrentVideoPosition = "currentVideoPosition";

        /// <summary>
        /// Backing field for the lazy lookup below. It is static, so one resolved instance serves
        /// every call for the life of the process.
        /// </summary>
        private static IMainThreadService _mainThreadService;
        private static IMainThreadService MainThreadService
        {
            get
            {
                // The service is resolved from the Mvx container on first use and cached.
                // IMainThreadService must therefore be registered before the first call, and a
                // later registration is never picked up.
                if (_mainThreadService == null)
                {
                    _mainThreadService = Mvx.Resolve<IMainThreadService>();
                }

                return _mainThreadService;
            }
        }

        /// <summary>
        /// Adds the optional media details to the caller's own infoProperties and posts it
        /// unchanged otherwise. The dictionary is mutated in place, so the caller sees the added
        /// keys afterwards.
        /// </summary>
        public static Task LiveWorkoutDisconnected(
            this IWolfAnalytics analytics,
            Dictionary<string, object> infoProperties,
            MediaAnalyticsData extraAnalyticsData = null)
        {
            // Both null and a value equal to MediaAnalyticsData.Empty skip the extra keys. In that
            // case the event carries only what the caller supplied.
            if (extraAnalyticsData != null && !extraAnalyticsData.Equals(MediaAnalyticsData.Empty))
            {
                infoProperties.Add(VideoBufferingAboveThreshold, !string.IsNullOrWhiteSpace(extraAnalyticsData?.VideoPlayerLogUrl ?? string.Empty));
                infoProperties.Add(ExoPlayerLogUrl, extraAnalyticsData.VideoPlayerLogUrl);
                infoProperties.Add(WolfLogUrl, extraAnalyticsData.WolfLogUrl);
                if (extraAnalyticsData.Data != null)
                {
                    // Each extra entry is added with Add, so an entry whose key already exists in
                    // infoProperties throws instead of overwriting. This includes keys added just
                    // above.
                    foreach (var kvp in extraAnalyticsData.Data)
                    {
                        infoProperties.Add(kvp.Key, kvp.Value);
                    }
                }
            }

            return analytics.PostEvent(EventLiveWorkoutDisconnect, infoProperties);
        }

        /// <summary>
        /// Not an extension method. It returns a new dictionary with the live schedule id, caption
        /// state and current player position. Any null input yields a null value for its key rather
        /// than an exception. Because the result is a fresh dictionary, it can be passed as
        /// infoProperties to LiveWorkoutDisconnected without touching shared data.
        /// </summary>
        public static async Task<Dictionary<string, object>> GetLiveWorkoutDisconnectedProperties(WorkoutInfo scheduleInfo, VideoCaptionStatus status, IVideoService videoService)
        {
            // The dictionary is built inside InvokeOnMainThreadAsync, so the video player position
            // is read on the main thread. Awaiting the call returns the dictionary produced there.
            return await MainThreadService.InvokeOnMainThreadAsync(() => new Dictionary<string, object>()
            {
                { LiveScheduleId, scheduleInfo?.Id },
                { CaptionsAreMalformed, status?.CaptionsAreMalformed },
                { CaptionsSecondsSinceLast, status?.SecondsSinceLastCaption },
                { CurrentVideoPosition, videoService?.PreBufferedVideoPlayer?.VideoPositionSeconds },
            });
        }

        /// <summary>
        /// Reports a reset of media services with workout id and audio URL, plus the video address.
        /// The video address is filed as VOD or live depending on whether scheduleId is supplied.
        /// </summary>
        public static Task MediaServicesWereReset(
            this IWolfAnalytics analytics,
            string videoIdOrUrl,
            string audioUrl,
            string workoutId,
            string scheduleId = null)
        {
            var properties = new Dictionary<string, object>
            {
                { WorkoutId, workoutId },
                { AudioUrl, audioUrl },
            };

            // With scheduleId null, the event gets videoUrl. Otherwise it gets streamUrl and
            // liveScheduleId.
            AddUrlInfo(properties, videoIdOrUrl, scheduleId);

            return analytics.PostEvent(EventMediaServicesWereReset, properties);
        }

        /// <summary>
        /// Posts a one-off summary of buffering, dropped-frame, Wi-Fi and caption counters,
        /// together with the video quality and buffer settings in effect. Values from
        /// workoutSettings and videoQualitySettings are reached through null-conditional chains, so
        /// missing objects become null property values.
        /// </summary>
        public static Task PostWorkoutBufferingSummary(
            this IWolfAnalytics analytics,
            IVideoQualitySettings videoQualitySettings,
            IWolfTrackingService trackingService,
            MediaAnalyticsSyncDataObject analyticsDataObject,
            IWorkoutSettings workoutSettings,
            MediaAnalyticsData extraAnalyticsData = null)
        {
            // Without a counters object nothing is posted. The method returns an already completed
            // task, so callers awaiting it continue immediately.
            if (analyticsDataObject == null)
            {
                return Task.FromResult(false);
            }

            var workout = workoutSettings?.WorkoutContainer?.Workout;
            var lastVideoUrl = trackingService?.LastRequestedVideoUrl;
            var videoSettings = videoQualitySettings;

            // Each settings pair is reported as a Live and a Vod variant. LiveSettings is
            // null-checked, but VodSettings is dereferenced directly whenever videoSettings is
            // non-null. VodSettings must therefore be set whenever a videoQualitySettings object
            // is passed.
            var infoProperties = new Dictionary<string, object>()
            {
                { WorkoutId, workout?.Id },
                { WorkoutUrl, lastVideoUrl },
                { PlaybackType, analyticsDataObject.PlaybackType },
                { BadConnectWarningDisplayed, analyticsDataObject.BadConnectWarningDisplayed },
                { InitialTimeSpentBuffering, (int)Math.Round(analyticsDataObject.TimeSpentOnInitialBuffering.TotalSeconds) },
                { TotalBufferAttempts, analyticsDataObject.TotalBufferAttempts },
                { TotalTimeSpentBuffering, (int)Math.Round(analyticsDataObject.TotalTimeSpentBuffering.TotalSeconds) },
                { AndroidAudioDroppedBufferCount, analyticsDataObject.AudioDroppedBufferCount },
                { AndroidAudioMaxConsecutiveDroppedBufferCount, analyticsDataObject.AudioMaxConsecutiveDroppedBufferCount },
                { AndroidAudioRenderedOutputBufferCount, analyticsDataObject.AudioRenderedOutputBufferCount },
                { AndroidAudioSkippedOutputBufferCount, analyticsDataObject.AudioSkippedOutputBufferCount },
                { AndroidVideoDroppedBufferCount, analyticsDataObject.VideoDroppedBufferCount },
                { AndroidVideoMaxConsecutiveDroppedBufferCount, analyticsDataObject.VideoMaxConsecutiveDroppedBufferCount },
                { AndroidVideoRenderedOutputBufferCount, analyticsDataObject.VideoRenderedOutputBufferCount },
                { AndroidVideoSkippedOutputBufferCount, analyticsDataObject.VideoSkippedOutputBufferCount },
                { AndroidVideoStutteredPeriodTransitionCount, analyticsDataObject.VideoStutteredPeriodTransitionCount },
                { AndroidVideoStutteredSeekCount, analyticsDataObject.VideoStutteredSeekCount },
                { AndroidVideoStutteredSeekAdjustmentCount, analyticsDataObject.VideoStutteredSeekAdjustmentCount },
                { AndroidVideoStutteredAdInsertionCount, analyticsDataObject.VideoStutteredAdInsertionCount },
                { AndroidVideoStutteredInternalCount, analyticsDataObject.VideoStutteredInternalCount },
                { AndroidVideoStutteredUnknownCount, analyticsDataObject.VideoStutteredUnknownCount },
                { WifiDisconnects, analyticsDataObject.WifiDisconnects },
                { WifiConnectionStrengthAverage, (int)Math.Round(analyticsDataObject.AvgWifiStrength) },
                { CaptionsAreInTroubleCount, analyticsDataObject.CaptionsAreInTroubleCount },
                { CaptionsAreMalformedCount, analyticsDataObject.CaptionsAreMalformedCount },
                { ScheduleInfoId, workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.Id },
                { ScheduleInfoContext, workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.Context },
                { VideoQuality, videoSettings?.VideoQuality.ToString() },
                { VideoOptimizedQuality, workoutSettings?.OptimizedVideoQuality.ToString() },
                { MinBufferMsLive, videoSettings?.LiveSettings?.MinBufferMs },
                { MinBufferMsVod, videoSettings?.VodSettings.MinBufferMs },
                { MaxBufferMsLive, videoSettings?.LiveSettings?.MaxBufferMs },
                { MaxBufferMsVod, videoSettings?.VodSettings.MaxBufferMs },
                { PlaybackBufferMsLive, videoSettings?.LiveSettings?.PlaybackBufferMs },
                { PlaybackBufferMsVod, videoSettings?.VodSettings.PlaybackBufferMs },
                { PlaybackBufferAfterRebufferMsLive, videoSettings?.LiveSettings?.PlaybackBufferAfterRebufferMs },
                { PlaybackBufferAfterRebufferMsVod, videoSettings?.VodSettings.PlaybackBufferAfterRebufferMs },
                { MinDurationForQualityIncreaseLive, videoSettings?.LiveSettings?.MinDurationForQualityIncreaseMs },
                { MinDurationForQualityIncreaseVod, videoSettings?.VodSettings.MinDurationForQualityIncreaseMs },
                { MaxDurationForQualityDecreaseMsLive, videoSettings?.LiveSettings?.MaxDurationForQualityDecreaseMs },
                { MaxDurationForQualityDecreaseMsVod, videoSettings?.VodSettings.MaxDurationForQualityDecreaseMs },
                { MinDurationToRetainAfterDiscardMsLive, videoSettings?.LiveSettings?.MinDurationToRetainAfterDiscardMs },
                { MinDurationToRetainAfterDiscardMsVod, videoSettings?.VodSettings.MinDurationToRetainAfterDiscardMs },
                { BandwidthFractionLive, videoSettings?.LiveSettings?.BandwidthFraction },
                { BandwidthFractionVod, videoSettings?.VodSettings.BandwidthFraction },
                { BufferedFractionToLiveEdgeForQualityIncreaseLive, videoSettings?.LiveSettings?.BufferedFractionToLiveEdgeForQualityIncrease },
                { BufferedFractionToLiveEdgeForQualityIncreaseVod, videoSettings?.VodSettings.BufferedFractionToLiveEdgeForQualityIncrease },
                { ViewportOrientationMayChange, videoSettings?.ViewportOrientationMayChange },
                { DataSourceType, videoSettings?.DataSourceType.ToString() },
                { LoadControlType, videoSettings?.LoadControlType.ToString() },
                { InitialBitrateEstimateLive, videoSettings?.LiveSettings?.InitialBitrateEstimate },
                { InitialBitrateEstimateVod, videoSettings?.VodSettings.InitialBitrateEstimate },
                { LiveStreamSecondsBehindEdge, videoSettings?.LiveStreamSecondsBehindEdge },
                { PreferredForwardBufferDurationLive, videoSettings?.LiveSettings?.PreferredForwardBufferSeconds },
                { PreferredForwardBufferDurationVod, videoSettings?.VodSettings.PreferredForwardBufferSeconds },
            };

            // Same merge as in LiveWorkoutDisconnected, here applied to the summary built above. A
            // key in extraAnalyticsData.Data that matches any summary key makes Add throw, and
            // then the event is not posted.
            if (extraAnalyticsData != null && !extraAnalyticsData.Equals(MediaAnalyticsData.Empty))
            {
                infoProperties.Add(VideoBufferingAboveThreshold, !string.IsNullOrWhiteSpace(extraAnalyticsData?.VideoPlayerLogUrl ?? string.Empty));
                infoProperties.Add(ExoPlayerLogUrl, extraAnalyticsData.VideoPlayerLogUrl);
                infoProperties.Add(WolfLogUrl, extraAnalyticsData.WolfLogUrl);
                if (extraAnalyticsData.Data != null)
                {
                    foreach (var kvp in extraAnalyticsData.Data)
                    {
                        infoProperties.Add(kvp.Key, kvp.Value);
                    }
                }
            }

            return analytics.PostEvent(EventPostWorkoutBufferingSummary, infoProperties);
        }

        /// <summary>
        /// Posts a buffering event with the given Wi-Fi strength and workout id. The media address
        /// is keyed as VOD or live by AddUrlInfo.
        /// </summary>
        public static Task VideoBuffering(
            this IWolfAnalytics analytics,
            string idOrUrl,
            string workoutId,
            int wifiConnectionStrength,
            string scheduleId = null)
        {
            var properties = new Dictionary<string, object>
            {
                { WorkoutId, workoutId },
                { WifiConnectionStrength, wifiConnectionStrength },
            };

            AddUrlInfo(properties, idOrUrl, scheduleId);

            return analytics.PostEvent(EventVideoBuffering, properties);
        }

        /// <summary>
        /// The same property dictionary is sent to Google Analytics first and then to PostEvent.
        /// The awaits run one after the other, so if the Google call throws, the PostEvent call is
        /// never made.
        /// </summary>
        public static async Task VideoSpeedTestSuccess(
            this IWolfAnalytics analytics,
            double speedMbps,
            VideoQuality videoQuality)
        {
            var properties = new Dictionary<string, object>()
            {
                { SpeedMbps, speedMbps },
                { VideoQuality, videoQuality.ToString() },
            };
            await analytics.TrackWithGoogleAnalytics(GoogleEventVideoSpeedTestResults, properties, true);
            await analytics.PostEvent(EventVideoSpeedTestResults, properties);
        }

        /// <summary>
        /// Failure counterpart of VideoSpeedTestSuccess. It records error code and message under
        /// the same event names and in the same order, so both outcomes land on one event and can
        /// be told apart by their keys.
        /// </summary>
        public static async Task VideoSpeedTestFailure(
            this IWolfAnalytics analytics,
            ErrorCode errorCode,
            string errorMsg)
        {
            var properties = new Dictionary<string, object>()
            {
                { ErrorCodeKey, errorCode },
                { ErrorMessage, errorMsg },
            };
            await analytics.TrackWithGoogleAnalytics(GoogleEventVideoSpeedTestResults, properties, true);
            await analytics.PostEvent(EventVideoSpeedTestResults, properties);
        }

        /// <summary>
        /// Posts a stall event with connectivity status. latestResolution is optional and omitted
        /// entirely when null rather than sent as a null value.
        /// </summary>
        public static Task VideoStalled(
            this IWolfAnalytics analytics,
            string idOrUrl,
            string workoutId,
            ConnectivityStatus status,
            string scheduleId = null,
            string latestResolution = null)
        {
            var properties = new Dictionary<string, object>
            {
                { WorkoutId, workoutId },
                { ConnectivityStatus, status },
            };

            if (latestResolution != null)
            {
                properties.Add(LatestResolution, latestResolution);
            }

            AddUrlInfo(properties, idOrUrl, scheduleId);

            return analytics.PostEvent(EventVideoStalled, properties);
        }

        /// <summary>
        /// VOD-only failure event. Unlike the methods above, it never calls AddUrlInfo, so the
        /// address always goes under videoUrl.
        /// </summary>
        public static Task VideoFailedToLoadInWorkout(this IWolfAnalytics analytics, string workoutId, string videoUrl)
        {
            var properties = new Dictionary<string, object>
            {
                { WorkoutId, workoutId },
                { VideoUrl, videoUrl },
            };

            return analytics.PostEvent(EventVideoFailedToLoadInWorkout, properties);
        }

        /// <summary>
        /// Collects stall details from the app's current workout and forwards them to VideoStalled.
        /// If IWorkoutSettings cannot be resolved, it returns without posting anything.
        /// </summary>
        public static async Task ReportStallEvent(this IWolfAnalytics analytics, string latestResolution = null)
        {
            if (!Mvx.TryResolve(out IWorkoutSettings workoutSettings))
            {
                return;
            }

            // The namespace is written out because, inside this class, the bare name
            // ConnectivityStatus in an expression refers to the string constant, not the enum.
            // Offline is the value reported when no connectivity service is registered.
            var connectivityStatus = Shire.Core.Source.Services.ConnectivityService.ConnectivityStatus.Offline;

            if (Mvx.TryResolve(out IConnectivityService connectivityService))
            {
                // ConfigureAwait(false) means the code after this await is not bound to the
                // caller's synchronization context, and may run off the main thread.
                connectivityStatus = await connectivityService.Status.ConfigureAwait(false);
            }

            var workout = workoutSettings?.WorkoutContainer?.Workout;
            // A missing run context falls back to the enum's default value, so it takes the VOD
            // branch below.
            var context = workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.Context ?? default;
            // The default context reads the workout video's HLS source URL. Any other context
            // reads the scheduled live stream URL. Any null along either chain gives a null
            // address.
            var mediaIdOrUrl = context == default(Workout.WorkoutContext) ? workoutSettings
                ?.WorkoutContainer
                ?.Media
                ?.WorkoutVideo
                ?.Sources
                ?.HlsSource
                ?.SourceUrl : workoutSettings
                ?.WorkoutContainer
                ?.WorkoutRunner
                ?.RunContext
                ?.ScheduleInfo
                ?.LiveStreamUrl;
            // The schedule id is read independently of the context test above. AddUrlInfo in
            // VideoStalled therefore chooses the streamUrl or videoUrl key from whether
            // ScheduleInfo has an Id, not from which URL was picked.
            var scheduleId = workoutSettings?.WorkoutContainer?.WorkoutRunner?.RunContext?.ScheduleInfo?.Id;

            await analytics.VideoStalled(mediaIdOrUrl, workout?.Id, connectivityStatus, scheduleId, latestResolution);
        }

        /// <summary>
        /// Adds an id and mapping string to the provided properties
        /// If a schedule Id is provided it assumes it is a live event
        /// Otherwise it assumes it is VOD.
        /// </summary>
        private static void AddUrlInfo(Dictionary<string, object> properties, string idOrUrl, string scheduleId)
        {
            // Only null counts as "no schedule", so an empty scheduleId string still takes the
            // live branch and adds both keys. For example, ("abc", "42") yields streamUrl = "abc"
            // and liveScheduleId = "42", while ("abc", null) yields videoUrl = "abc".
            if (scheduleId == null)
            {
                properties.Add(VideoUrl, idOrUrl);
            }
            else
            {
                properties.Add(StreamUrl, idOrUrl);
                properties.Add(LiveScheduleId, scheduleId);
            }
        }
    }
}
#pragma warning restore SA1649 // File name should match first type name
