/*
 * Builds analytics events for video playback and live workouts, and posts each one through
 * IWolfAnalytics.PostEvent as an extension method. Each public method fills a fresh property
 * dictionary keyed by the constants below and posts it under one event-name constant.
 * MediaServicesWereReset and VideoBuffering share AddUrlInfo, which picks the keys for on-demand
 * video or for a live stream depending on whether a schedule id is given.
 * PostWorkoutBufferingSummary is the largest. It merges local settings, quality settings, the
 * collected buffering counts and optional extra log data. No state is kept between calls.
 */
namespace Wolf.Core.Hollywood.Analytics
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Wolf.Core.Analytics;
using Shire.Core.Hollywood;
    using static fenreVio.Api.DataObjects.LiveWorkouts;

    public static class MediaAnalytics
    {
        /// <summary>
        /// These strings are the event names passed to PostEvent, so changing a value changes which
        /// event the backend receives.
        /// </summary>
        const string EventLiveWorkoutDisconnect = "Live Workout Disconnected";
        const string EventMediaServicesWereReset = "Media Services Were Reset";
        const string EventPostWorkoutBufferingSummary = "Post Workout Buffering Summary";
        const string EventVideoBuffering = "Video Buffering";
        const string EventVideoFailedToLoadInWorkout = "Video Failed to Load in a Workout";

        #region Analytics Props
        /// <summary>
        /// The string values, not the constant names, become the keys in the posted dictionary.
        /// Several names differ from their values (for example WifiConnectionStrengthAverage is
        /// sent as "averageWifiConnectionStrength"), so search by value when tracing a reported
        /// key.
        /// </summary>
        const string AndroidAudioDroppedBufferCount = "androidAudioDroppedBufferCount";
        const string AndroidAudioMaxConsecutiveDroppedBufferCount = "androidAudioMaxConsecutiveDroppedBufferCount";
        const string AndroidAudioRenderedOutputBufferCount = "androidAudioRenderedOutputBufferCount";
        const string AndroidAudioSkippedOutputBufferCount = "androidAudioSkippedOutputBufferCount";
        const string AndroidVideoDroppedBufferCount = "androidVideoDroppedBufferCount";
        const string AndroidVideoMaxConsecutiveDroppedBufferCount = "androidVideoMaxConsecutiveDroppedBufferCount";
        const string AndroidVideoRenderedOutputBufferCount = "androidVideoRenderedOutputBufferCount";
        const string AndroidVideoSkippedOutputBufferCount = "androidVideoSkippedOutputBufferCount";
        const string AudioUrl = "audioUrl";
        const string BadConnectWarningDisplayed = "badConnectWarningDisplayed";
        const string BandwidthFraction = "bandwidthFraction";
        const string BufferedFractionToLiveEdgeForQualityIncrease = "bufferedFractionToLiveEdgeForQualityIncrease";
        const string CaptionsAreInTroubleCount = "captionsAreInTroubleCount";
        const string CaptionsAreMalformedCount = "captionsAreMalformedCount";
        const string DataSourceType = "dataSourceType";
        const string ExoPlayerLogUrl = "exoPlayerLogUrl";
        const string InitialBitrateEstimate = "initialBitrateEstimate";
        const string InitialTimeSpentBuffering = "initialTimeSpentBuffering";
        const string LiveScheduleId = "liveScheduleId";
        const string LiveStreamSecondsBehindEdge = "liveStreamSecondsBehindEdge";
        const string LoadControlType = "loadControlType";
        const string MaxBufferMs = "maxBufferMs";
        const string MaxDurationForQualityDecreaseMs = "maxDurationForQualityDecreaseMs";
        const string MinBufferMs = "minBufferMs";
        const string MinDurationForQualityIncrease = "minDurationForQualityIncreaseMs";
        const string MinDurationToRetainAfterDiscardMs = "minDurationToRetainAfterDiscardMs";
        const string MinTimeBetweenBufferReevaluationMs = "minTimeBetweenBufferReevaluationMs";
        const string PlaybackBufferAfterRebufferMs = "playbackBufferAfterRebufferMs";
        const string PlaybackBufferMs = "playbackBufferMs";
        const string PlaybackPosition = "playbackPosition";
        const string PlaybackType = "playbackType";
        const string StreamUrl = "streamUrl";
        const string TotalBufferAttempts = "totalBufferAttempts";
        const string TotalTimeSpentBuffering = "totalTimeSpentBuffering";
        const string UserIpAddress = "userIP";
        const string VideoBufferingAboveThreshold = "videoBufferingAboveThreshold";
        const string VideoUrl = "videoUrl";
        const string ViewportOrientationMayChange = "viewportOrientationMayChange";
        const string WifiConnectionStrength = "wifiConnectionStrength";
        const string WifiConnectionStrengthAverage = "averageWifiConnectionStrength";
        const string WifiDisconnects = "wifiDisconnects";
        const string WolfLogUrl = "wolfLogUrl";
        const string WorkoutId = "workoutId";
        const string WorkoutUrl = "workoutUrl";
        const string CaptionsAreMalformed = "captionsAreMalformed";
        const string CaptionsSecondsSinceLast = "captionsSecondsSinceLast";
        const string CurrentVideoPosition = "currentVideoPosition";

        #endregion

        /// <summary>
        /// Posts the workout id and audio URL, plus either videoUrl or streamUrl with
        /// liveScheduleId, depending on whether scheduleId is null.
        /// </summary>
        public static Task MediaServicesWereReset(this IWolfAnalytics analytics, string videoIdOrUrl, string audioUrl, string workoutId, string scheduleId = null)
        {
            var properties = new Dictionary<string, object>
            {
                {WorkoutId, workoutId},
                {AudioUrl, audioUrl}
            };
            AddUrlInfo(properties, videoIdOrUrl, scheduleId);
            return analytics.PostEvent(EventMediaServicesWereReset, properties);
        }

        /// <summary>
        /// Each value is read through null-conditional access, so a null scheduleInfo, status,
        /// videoService or PreBufferedVideoPlayer posts a null value under that key instead of
        /// throwing. All four keys are always present.
        /// </summary>
        public static Task LiveWorkoutDisconnected(this IWolfAnalytics analytics, WorkoutInfo scheduleInfo, VideoCaptionStatus status, Shire.Core.Hollywood.IVideoService videoService)
        {
            var properties = new Dictionary<string, object>
            {
                {LiveScheduleId, scheduleInfo?.Id},
            };
            properties.Add(CaptionsAreMalformed, status?.CaptionsAreMalformed);
            properties.Add(CaptionsSecondsSinceLast, status?.SecondsSinceLastCaption);
            properties.Add(CurrentVideoPosition, videoService?.PreBufferedVideoPlayer?.VideoPositionSeconds);
            return analytics.PostEvent(EventLiveWorkoutDisconnect, properties);
        }

        /// <summary>
        /// localSettings and videoQualitySettings may be null; their properties then post as null.
        /// analyticsDataObject is dereferenced directly, so it is checked first.
        /// </summary>
        public static Task PostWorkoutBufferingSummary(this IWolfAnalytics analytics, Wolf.Core.Services.ILocalSettings localSettings, fenreVio.Video.IVideoQualitySettings videoQualitySettings, VideoSyncAnalyticsDataObject analyticsDataObject, VideoAnalyticsData extraAnalyticsData = null)
        {

            var workout = localSettings?.WorkoutContainer?.Workout;
            var url = localSettings?.LastRequestedVideoUrl;
            var x = videoQualitySettings;

            // Without collected data nothing is posted; the method returns a completed Task<bool>
            // holding false, which still satisfies the Task return type.
            if (analyticsDataObject == null)
            {
                return Task.FromResult(false);
            }

            var properties = new Dictionary<string, object>
            {
                {WorkoutId, workout?.Id},
                {WorkoutUrl, url},
                {PlaybackType, analyticsDataObject.PlaybackType},
                {BadConnectWarningDisplayed, analyticsDataObject.BadConnectWarningDisplayed},
                {InitialTimeSpentBuffering, (int)Math.Round(analyticsDataObject.TimeSpentOnInitialBuffering.TotalSeconds)},
                {TotalBufferAttempts, analyticsDataObject.TotalBufferAttempts},
                {TotalTimeSpentBuffering, (int)Math.Round(analyticsDataObject.TotalTimeSpentBuffering.TotalSeconds)},
                {AndroidAudioDroppedBufferCount, analyticsDataObject.AudioDroppedBufferCount},
                {AndroidAudioMaxConsecutiveDroppedBufferCount, analyticsDataObject.AudioMaxConsecutiveDroppedBufferCount},
                {AndroidAudioRenderedOutputBufferCount, analyticsDataObject.AudioRenderedOutputBufferCount},
                {AndroidAudioSkippedOutputBufferCount, analyticsDataObject.AudioSkippedOutputBufferCount},
                {AndroidVideoDroppedBufferCount, analyticsDataObject.VideoDroppedBufferCount},
                {AndroidVideoMaxConsecutiveDroppedBufferCount, analyticsDataObject.VideoMaxConsecutiveDroppedBufferCount},
                {AndroidVideoRenderedOutputBufferCount, analyticsDataObject.VideoRenderedOutputBufferCount},
                {AndroidVideoSkippedOutputBufferCount, analyticsDataObject.VideoSkippedOutputBufferCount},
                {WifiDisconnects, analyticsDataObject.WifiDisconnects},
                {WifiConnectionStrengthAverage, (int)Math.Round(analyticsDataObject.AvgWifiStrength)},
                {CaptionsAreInTroubleCount, analyticsDataObject.CaptionsAreInTroubleCount},
                {CaptionsAreMalformedCount, analyticsDataObject.CaptionsAreMalformedCount},
                {MinBufferMs, x?.MinBufferMs},
                {MaxBufferMs, x?.MaxBufferMs},
                {PlaybackBufferMs, x?.PlaybackBufferMs},
                {PlaybackBufferAfterRebufferMs, x?.PlaybackBufferAfterRebufferMs},
                {MinDurationForQualityIncrease, x?.MinDurationForQualityIncreaseMs},
                {MaxDurationForQualityDecreaseMs, x?.MaxDurationForQualityDecreaseMs},
                {MinDurationToRetainAfterDiscardMs, x?.MinDurationToRetainAfterDiscardMs},
                {BandwidthFraction, x?.BandwidthFraction},
                {BufferedFractionToLiveEdgeForQualityIncrease, x?.BufferedFractionToLiveEdgeForQualityIncrease},
                {ViewportOrientationMayChange, x?.ViewportOrientationMayChange},
                {MinTimeBetweenBufferReevaluationMs, x?.MinTimeBetweenBufferReevaluationMs},
                {DataSourceType, x?.DataSourceType.ToString()},
                {LoadControlType, x?.LoadControlType.ToString()},
                {InitialBitrateEstimate, x?.InitialBitrateEstimate},
                {LiveStreamSecondsBehindEdge, x?.LiveStreamSecondsBehindEdge}
            };

            // Extra log data is added only when it is present and not equal to
            // VideoAnalyticsData.Empty. Otherwise none of the log keys appear in the event.
            if (extraAnalyticsData != null && !extraAnalyticsData.Equals(VideoAnalyticsData.Empty))
            {
                // This is true only when a non-blank player log URL exists, and the ?? "" turns a
                // null URL into false.
                properties.Add(VideoBufferingAboveThreshold, !string.IsNullOrWhiteSpace(extraAnalyticsData?.VideoPlayerLogUrl ?? ""));
                properties.Add(ExoPlayerLogUrl, extraAnalyticsData.VideoPlayerLogUrl);
                properties.Add(WolfLogUrl, extraAnalyticsData.WolfLogUrl);
                if (extraAnalyticsData.Data != null)
                {
                    foreach (var pair in extraAnalyticsData.Data)
                    {
                        // Dictionary.Add throws ArgumentException on a duplicate key, so an entry
                        // in Data that reuses a key already set above (such as "workoutId") makes
                        // this method throw before anything is posted.
                        properties.Add(pair.Key, pair.Value);
                    }
                }
            }

            return analytics.PostEvent(EventPostWorkoutBufferingSummary, properties);
        }

        /// <summary>
        /// The Wi-Fi strength is posted unchanged as an int, unlike the rounded average in the
        /// summary event.
        /// </summary>
        public static Task VideoBuffering(this IWolfAnalytics analytics, string idOrUrl, string workoutId, int wifiConnectionStrength, string scheduleId = null)
        {
            var properties = new Dictionary<string, object>()
            {
                {WorkoutId, workoutId},
                {WifiConnectionStrength, wifiConnectionStrength}
            };
            AddUrlInfo(properties, idOrUrl, scheduleId);
            return analytics.PostEvent(EventVideoBuffering, properties);
        }

        /// <summary>
        /// A null scheduleId means on-demand video: ("abc", null) adds {videoUrl: "abc"}. Any
        /// non-null id, even an empty string, means live: ("abc", "42") adds {streamUrl: "abc",
        /// liveScheduleId: "42"}.
        /// </summary>
        static void AddUrlInfo(Dictionary<string, object> properties, string idOrUrl, string scheduleId)
        {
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

        /// <summary>
        /// This method always uses the videoUrl key and never AddUrlInfo, so it has no live-stream
        /// form.
        /// </summary>
        public static Task VideoFailedToLoadInWorkout(this IWolfAnalytics analytics, string workoutId, string videoUrl)
        {
            var properties = new Dictionary<string, object>()
            {
                {WorkoutId, workoutId},
                {VideoUrl, videoUrl},
            };
            return analytics.PostEvent(EventVideoFailedToLoadInWorkout, properties);
        }
    }
}
