/*
 * Builds the video player's buffering and adaptive-quality settings from feature flags and
 * corrects values that would break the player before exposing them. VerifiedQualitySettings reads
 * every flag once in its constructor. It always builds an on-demand settings set and builds a live
 * one only when live flags differ from their defaults. It then applies shared min/max buffer
 * values and clamps the buffer relationships. VideoQualitySettings creates that object lazily on
 * first property access and keeps it until ClearQualitySettings. Its flat buffer properties read
 * the on-demand set. VideoQuality is looked up from the workout settings on every read.
 */
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Video;
using MvvmCross.Platform;
using Shire.Core.Services;
using System;
using System.Text;
using Wolf.Core.Analytics;
using Wolf.Core.Services;

namespace Wolf.Core.Hollywood
{
    /// <summary>
    /// Class to confirm settings values are legal before giving them to the video system
    /// </summary>
    public class VideoQualitySettings : IVideoQualitySettings
    {
        /// <summary>
        /// Immutable snapshot of validated flag values; corrections happen once here, so changed
        /// flags take effect only after a new instance is built.
        /// </summary>
        public class VerifiedQualitySettings
        {
            public const int PlaybackBufferMsDefault = 7000;
            public const int MinBufferMsDefault = 15000;
            public const int MaxBufferMsDefault = 120000;
            public const int PlaybackBufferAfterRebufferMsDefault = 7000;
            public const bool ViewportOrientationMayChangeDefault = true;
            /// <summary>
            /// Percent values; flags are read as whole percentages and divided by 100, so the
            /// default 60 becomes a fraction of 0.6.
            /// </summary>
            public const int BandwidthFractionDefault = 60;
            public const int BufferedFractionToLiveEdgeForQualityIncreaseDefault = 75;
            public const int MaxDurationForQualityDecreaseMsDefault = 120000;
            public const int InitialBitrateEstimateDefault = -1;
            public const int MinDurationForQualityIncreaseMsDefault = 45000;
            public const int MinDurationToRetainAfterDiscardMsDefault = 7000;
            public const int LiveStreamSecondsBehindEdgeDefault = 10;
            public const int PreferredForwardBufferSecondsLiveDefault = 12;
            public const int PreferredForwardBufferSecondsVodDefault = 60;

            public bool ViewportOrientationMayChange { get; }
            public int MinBufferMs { get; }
            public int MaxBufferMs { get; }
            public int PlaybackBufferMs { get; }
            public int LiveStreamSecondsBehindEdge { get; }
            public DataSourceType DataSourceType { get; }
            public LoadControlType LoadControlType { get; }
            /// <summary>
            /// Stays null when no live-specific flag was set, so readers must handle a missing live
            /// set.
            /// </summary>
            public SettingsInfo LiveSettings { get; set; }
            public SettingsInfo VodSettings { get; set; }

            /// <summary>
            /// Order matters: the live set is decided first, because SetMinBuffer, SetMaxBuffer and
            /// the later checks only touch LiveSettings when it exists. The live set is built when
            /// the live non-seamless flag is false or any of the three live integer flags is
            /// non-zero.
            /// </summary>
            public VerifiedQualitySettings(IFeatureFlagManager ffm)
            {
                // Create LiveSettings only if feature flags for live settings are set to non-default somewhere
                if (!ffm.GetBool(FeatureFlags.ExoPlayerAbAllowVideoNonSeamlessAdaptivenessLive) ||
                    ffm.GetInt(FeatureFlags.PreferredForwardBufferSecondsLive) != 0 ||
                    ffm.GetInt(FeatureFlags.ExoPlayerAbBufferedFractionToLiveEdgeForQualityIncrease) != 0 ||
                    ffm.GetInt(FeatureFlags.ExoPlayerAbBufferForPlaybackAfterRebufferMsLive) != 0)
                    LiveSettings = new SettingsInfo
                    {
                        AllowVideoNonSeamlessAdaptiveness = ffm.GetBool(FeatureFlags.ExoPlayerAbAllowVideoNonSeamlessAdaptivenessLive),
                        AllowBufferingWhilePaused = ffm.GetBool(FeatureFlags.AVPlayerAllowBufferingWhilePaused),
                        BandwidthFraction = ffm.GetInt(FeatureFlags.ExoPlayerAbBandwidthFraction, BandwidthFractionDefault) / 100f,
                        BufferedFractionToLiveEdgeForQualityIncrease = ffm.GetInt(FeatureFlags.ExoPlayerAbBufferedFractionToLiveEdgeForQualityIncrease, BufferedFractionToLiveEdgeForQualityIncreaseDefault) / 100f,
                        MaxDurationForQualityDecreaseMs = ffm.GetInt(FeatureFlags.ExoPlayerAbMaxDurationForQualityDecreaseMs, MaxDurationForQualityDecreaseMsDefault),
                        InitialBitrateEstimate = ffm.GetInt(FeatureFlags.ExoPlayerAbInitialBitrateEstimate, InitialBitrateEstimateDefault),
                        MinDurationForQualityIncreaseMs = ffm.GetInt(FeatureFlags.ExoPlayerAbMinDurationForQualityIncreaseMs, MinDurationForQualityIncreaseMsDefault),
                        MinDurationToRetainAfterDiscardMs = ffm.GetInt(FeatureFlags.ExoPlayerAbMinDurationToRetainAfterDiscardMs, MinDurationToRetainAfterDiscardMsDefault),
                        PlaybackBufferMs = ffm.GetInt(FeatureFlags.ExoPlayerAbMinPlaybackBufferMs, PlaybackBufferMsDefault),
                        PlaybackBufferAfterRebufferMs = ffm.GetInt(FeatureFlags.ExoPlayerAbBufferForPlaybackAfterRebufferMsLive, PlaybackBufferAfterRebufferMsDefault),
                        PreferredForwardBufferSeconds = ffm.GetInt(FeatureFlags.PreferredForwardBufferSecondsLive, PreferredForwardBufferSecondsLiveDefault)
                    };
                // Always built. Apart from the non-seamless flag, the rebuffer value and the
                // forward-buffer seconds, it reads the same flags as the live set.
                VodSettings = new SettingsInfo
                {
                    AllowVideoNonSeamlessAdaptiveness = ffm.GetBool(FeatureFlags.ExoPlayerAbAllowVideoNonSeamlessAdaptivenessVod),
                    AllowBufferingWhilePaused = ffm.GetBool(FeatureFlags.AVPlayerAllowBufferingWhilePaused),
                    BandwidthFraction = ffm.GetInt(FeatureFlags.ExoPlayerAbBandwidthFraction, BandwidthFractionDefault) / 100f,
                    BufferedFractionToLiveEdgeForQualityIncrease = ffm.GetInt(FeatureFlags.ExoPlayerAbBufferedFractionToLiveEdgeForQualityIncrease, BufferedFractionToLiveEdgeForQualityIncreaseDefault) / 100f,
                    MaxDurationForQualityDecreaseMs = ffm.GetInt(FeatureFlags.ExoPlayerAbMaxDurationForQualityDecreaseMs, MaxDurationForQualityDecreaseMsDefault),
                    InitialBitrateEstimate = ffm.GetInt(FeatureFlags.ExoPlayerAbInitialBitrateEstimate, InitialBitrateEstimateDefault),
                    MinDurationForQualityIncreaseMs = ffm.GetInt(FeatureFlags.ExoPlayerAbMinDurationForQualityIncreaseMs, MinDurationForQualityIncreaseMsDefault),
                    MinDurationToRetainAfterDiscardMs = ffm.GetInt(FeatureFlags.ExoPlayerAbMinDurationToRetainAfterDiscardMs, MinDurationToRetainAfterDiscardMsDefault),
                    PlaybackBufferMs = ffm.GetInt( FeatureFlags.ExoPlayerAbMinPlaybackBufferMs, PlaybackBufferMsDefault),
                    PlaybackBufferAfterRebufferMs = ffm.GetInt(FeatureFlags.ExoPlayerAbBufferForPlaybackAfterRebufferMsVod, PlaybackBufferAfterRebufferMsDefault),
                    PreferredForwardBufferSeconds = ffm.GetInt(FeatureFlags.PreferredForwardBufferSecondsVod, PreferredForwardBufferSecondsVodDefault)
                };

                // Negative values are not allowed for setting max and min buffer
                int min = ffm.GetInt(FeatureFlags.ExoPlayerAbMinBufferVideoMs, 0);
                // Example: a flag of 0 or -500 is replaced by 15000 ms. Zero is also the fallback
                // passed to GetInt, so an unset flag takes the same path.
                if (min <= 0)
                    Log.Debug("Settings", $"LaunchDarkly attempted to get MinBufferMs to invalid non-positive value, instead we set to default {MinBufferMsDefault}s");
                // Min and max are assigned directly onto both sets rather than through their
                // initializers, so both share one value.
                SetMinBuffer(min <= 0 ? MinBufferMsDefault : min);
                int max = ffm.GetInt(FeatureFlags.ExoPlayerAbMaxBufferMs, MaxBufferMsDefault);
                // Example: a max of 45000 is under the 60-second floor and becomes 120000, while
                // 90000 is kept.
                if (max < 60000)
                    Log.Debug("Settings", $"LaunchDarkly attempted to get MaxBufferMs to invalid value less than 60s, instead we set to default {MaxBufferMsDefault}s");
                SetMaxBuffer(max < 60000 ? MaxBufferMsDefault : max);
                LiveStreamSecondsBehindEdge = ffm.GetInt(FeatureFlags.LiveStreamSecondsBehindEdge, LiveStreamSecondsBehindEdgeDefault);
                ViewportOrientationMayChange = ffm.GetBool(FeatureFlags.ExoPlayerAbViewportOrientationMayChange, ViewportOrientationMayChangeDefault);
                // Case-insensitive parse; any text that is not an enum name falls back to None.
                if (Enum.TryParse(ffm.GetString(FeatureFlags.ExoPlayerAbDataSourceType), true, out DataSourceType dataSourceType))
                    DataSourceType = dataSourceType;
                else
                    DataSourceType = DataSourceType.None;
                if (Enum.TryParse(ffm.GetString(FeatureFlags.ExoPlayerAbLoadControlType), true, out LoadControlType loadControlType))
                    LoadControlType = loadControlType;
                else
                    LoadControlType = LoadControlType.None;

                (VodSettings.PlaybackBufferMs, VodSettings.MinBufferMs, VodSettings.MaxBufferMs) = VerifyBufferValues(VodSettings.PlaybackBufferMs, VodSettings.MinBufferMs, VodSettings.MaxBufferMs);
                // Runs after min and max are set, so the on-demand set above and this live set are
                // checked against the final shared values.
                if (LiveSettings != null)
                    (LiveSettings.PlaybackBufferMs, LiveSettings.MinBufferMs, LiveSettings.MaxBufferMs) = VerifyBufferValues(LiveSettings.PlaybackBufferMs, LiveSettings.MinBufferMs, LiveSettings.MaxBufferMs);
                // The seconds behind the edge are converted to milliseconds before comparing, so with
                // the default of 10 seconds behind the edge, a live value of 7000 ms is kept.
                if (LiveSettings != null && LiveSettings.PlaybackBufferAfterRebufferMs > LiveStreamSecondsBehindEdge * 1000)
                {
                    Log.Debug("Settings", $"LaunchDarkly attempted to set PlaybackBufferAfterRebufferMs to {LiveSettings.PlaybackBufferAfterRebufferMs}, which is more than LiveStreamSecondsBehindEdge {LiveStreamSecondsBehindEdge}, which would cause exoplayer to explode. Lowering the PlaybackBufferAfterRebufferMs value");
                    // Example: with the default 10 seconds behind the edge, a live rebuffer value
                    // of 12000 ms is lowered to 10000 ms.
                    LiveSettings.PlaybackBufferAfterRebufferMs = LiveStreamSecondsBehindEdge * 1000;
                }
            }

            /// <summary>
            /// Writes to the live set only when it exists; the on-demand set is always updated.
            /// </summary>
            private void SetMaxBuffer(int max)
            {
                if (LiveSettings != null)
                    LiveSettings.MaxBufferMs = max;
                VodSettings.MaxBufferMs = max;
            }

            private void SetMinBuffer(int min)
            {
                if (LiveSettings != null)
                    LiveSettings.MinBufferMs = min;
                VodSettings.MinBufferMs = min;
            }

            /// <summary>
            /// The checks run in sequence and the second uses the min returned by the first.
            /// Example: playback 20000, min 200000, max 120000 resets min and max to 15000 and
            /// 120000, then playback is clamped to 15000.
            /// </summary>
            public (int,int,int) VerifyBufferValues(int playbackBufferMs, int minBufferMs, int maxBufferMs)
            {
                // If maxBufferMs is not greater than or equal to minBufferMs, it will crash
                if (maxBufferMs < minBufferMs)
                {
                    Log.Debug("Settings", $"LaunchDarkly attempted to set minBufferMs to {minBufferMs}, which is more than maxBufferMs {maxBufferMs}, which would cause exoplayer to explode. Using default values for both max and min");
                    // Analytics are reported only when an IWolfAnalytics is registered; otherwise
                    // the correction is just logged.
                    if (Mvx.TryResolve(out IWolfAnalytics analytics))
                        WolfErrorAnalytics.HandledInvalidBufferSize(analytics, minBufferMs, maxBufferMs);
                    minBufferMs = MinBufferMsDefault;
                    maxBufferMs = MaxBufferMsDefault;
                }

                // If PlaybackBufferMs is greater than MinBufferMs, the video service will attempt to load frames past minBufferMs. But LoadControl.shouldStartPlayback will only be true at x > MinBufferMs, which will stop the service until x < MinBufferMs
                if (playbackBufferMs > minBufferMs)
                {
                    Log.Debug("Settings", $"LaunchDarkly attempted to set PlaybackBufferMs to {playbackBufferMs}, which needs to be less than MinBufferMs {minBufferMs}, which would cause exoplayer to explode.");
                    if (Mvx.TryResolve(out IWolfAnalytics analytics))
                        WolfErrorAnalytics.HandledInvalidPlaybackBufferSize(analytics, minBufferMs, playbackBufferMs);
                    // Example: playback 20000 with min 15000 becomes 15000, so the playback
                    // threshold never exceeds the minimum buffer.
                    playbackBufferMs = minBufferMs;
                }

                return (playbackBufferMs, minBufferMs, maxBufferMs);
            }
        }

        private readonly IFeatureFlagManager featureFlagManager;

        /// <summary>
        /// Evaluated on every read, so changes to the workout settings show up without rebuilding
        /// the buffer settings.
        /// </summary>
        public VideoQuality VideoQuality => GetVideoQuality();
        /// <summary>
        /// The first read of any of these properties builds the verified settings from the current
        /// flags.
        /// </summary>
        public int LiveStreamSecondsBehindEdge => verifiedQualitySettings.LiveStreamSecondsBehindEdge;

        public bool ViewportOrientationMayChange => verifiedQualitySettings.ViewportOrientationMayChange;

        public SettingsInfo LiveSettings => verifiedQualitySettings.LiveSettings; 

        public SettingsInfo VodSettings => verifiedQualitySettings.VodSettings;

        public DataSourceType DataSourceType => verifiedQualitySettings.DataSourceType;

        public LoadControlType LoadControlType => verifiedQualitySettings.LoadControlType;

        // The single values the player reads are the on-demand ones.
        public int MinBufferMs => VodSettings.MinBufferMs;
        public int MaxBufferMs => VodSettings.MaxBufferMs;
        public int PlaybackBufferMs => VodSettings.PlaybackBufferMs;
        public int PlaybackBufferAfterRebufferMs => VodSettings.PlaybackBufferAfterRebufferMs;
        public int MinDurationForQualityIncreaseMs => VodSettings.MinDurationForQualityIncreaseMs;
        public int MaxDurationForQualityDecreaseMs => VodSettings.MaxDurationForQualityDecreaseMs;
        public int MinDurationToRetainAfterDiscardMs => VodSettings.MinDurationToRetainAfterDiscardMs;
        public float BandwidthFraction => VodSettings.BandwidthFraction;
        public float BufferedFractionToLiveEdgeForQualityIncrease => VodSettings.BufferedFractionToLiveEdgeForQualityIncrease;
        public int InitialBitrateEstimate => VodSettings.InitialBitrateEstimate;
        // No flag sets it: the player's own default.
        public int MinTimeBetweenBufferReevaluationMs => 2000;

        public VideoQualitySettings(IFeatureFlagManager featureFlagManager)
        {
            this.featureFlagManager = featureFlagManager;
        }

        private VerifiedQualitySettings _verifiedQualitySettings;
        /// <summary>
        /// Static, so the lazy build is serialized across all instances of this class, not just
        /// within one.
        /// </summary>
        private static readonly object padlock = new object();

        /// <summary>
        /// Lazy accessor; the lock ensures a single build when the first reads race.
        /// </summary>
        private VerifiedQualitySettings verifiedQualitySettings
        {
            get
            {
                lock (padlock)
                {
                    if (_verifiedQualitySettings == null)
                        _verifiedQualitySettings = new VerifiedQualitySettings(featureFlagManager);
                    return _verifiedQualitySettings;
                }
            }
        }

        /// <summary>
        /// Dropping the cached object makes the next property read rebuild from the flags as they
        /// are then.
        /// </summary>
        public void ClearQualitySettings()
        {
            _verifiedQualitySettings = null;
        }

        /// <summary>
        /// Resolved from the container on each call. An Auto choice is replaced by the optimized
        /// quality stored in the workout settings, and an explicit choice is returned as is.
        /// </summary>
        private VideoQuality GetVideoQuality()
        {
            if (Mvx.TryResolve(out IWorkoutSettings workoutSettings))
            {
                if (workoutSettings.VideoQuality == VideoQuality.Auto)
                    return workoutSettings.OptimizedVideoQuality;
                else
                    return workoutSettings.VideoQuality;
            }
            else
            {
                // With no workout settings registered, Auto is reported.
                return VideoQuality.Auto;
            }
        }

    }
}
