namespace fenreVio.Video
{
    /// <summary>
    /// The buffering and adaptive-quality values the video players are built with. Durations are
    /// in milliseconds unless named otherwise.
    /// </summary>
    public interface IVideoQualitySettings
    {
        VideoQuality VideoQuality { get; }

        int MinBufferMs { get; }
        int MaxBufferMs { get; }
        int PlaybackBufferMs { get; }
        int PlaybackBufferAfterRebufferMs { get; }

        int MinDurationForQualityIncreaseMs { get; }
        int MaxDurationForQualityDecreaseMs { get; }
        int MinDurationToRetainAfterDiscardMs { get; }
        float BandwidthFraction { get; }
        float BufferedFractionToLiveEdgeForQualityIncrease { get; }
        int MinTimeBetweenBufferReevaluationMs { get; }
        int InitialBitrateEstimate { get; }

        bool ViewportOrientationMayChange { get; }
        DataSourceType DataSourceType { get; }
        LoadControlType LoadControlType { get; }
        int LiveStreamSecondsBehindEdge { get; }

        /// <summary>
        /// The values for live streams; null when they are the same as <see cref="VodSettings"/>.
        /// </summary>
        SettingsInfo LiveSettings { get; }
        SettingsInfo VodSettings { get; }
    }
}
