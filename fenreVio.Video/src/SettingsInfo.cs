/*
 * Plain settable values with no checks, so any property left unset stays 0 or false; the interface
 * for the video players hands out one instance for live and one for on-demand playback.
 */
namespace fenreVio.Video
{
    /// <summary>
    /// The buffering and adaptive-quality values for one kind of playback (live or on demand).
    /// </summary>
    public class SettingsInfo
    {
        public bool AllowVideoNonSeamlessAdaptiveness { get; set; }
        public bool AllowBufferingWhilePaused { get; set; }
        public float BandwidthFraction { get; set; }
        public float BufferedFractionToLiveEdgeForQualityIncrease { get; set; }
        public int MaxDurationForQualityDecreaseMs { get; set; }
        public int InitialBitrateEstimate { get; set; }
        public int MinDurationForQualityIncreaseMs { get; set; }
        public int MinDurationToRetainAfterDiscardMs { get; set; }
        public int MinBufferMs { get; set; }
        public int MaxBufferMs { get; set; }
        public int PlaybackBufferMs { get; set; }
        public int PlaybackBufferAfterRebufferMs { get; set; }
        /// <summary>
        /// This one is counted in seconds, unlike the durations above, whose "Ms" suffix marks
        /// milliseconds.
        /// </summary>
        public int PreferredForwardBufferSeconds { get; set; }
    }
}
