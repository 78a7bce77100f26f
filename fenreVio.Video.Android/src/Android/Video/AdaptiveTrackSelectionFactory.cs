/*
 * Builds ExoPlayer adaptive track selection factories from injected quality settings, read anew on
 * each call, so later settings changes affect only factories made afterwards.
 */
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Upstream;
using fenreVio.Video;

namespace fenreVio.Video.Android
{
    public class AdaptiveTrackSelectionFactory : IAdaptiveTrackSelectionFactory
    {
        private readonly IVideoQualitySettings videoQualitySettings;

        public AdaptiveTrackSelectionFactory(IVideoQualitySettings videoQualitySettings)
        {
            this.videoQualitySettings = videoQualitySettings;
        }

        public IExoTrackSelectionFactory CreateAdaptiveTrackSelectionFactory()
        {
            // Arguments are positional and must stay in this order: the two quality-switch
            // durations, the retain duration, then the bandwidth fraction.
            return new AdaptiveTrackSelection.Factory(
                videoQualitySettings.MinDurationForQualityIncreaseMs,
                videoQualitySettings.MaxDurationForQualityDecreaseMs,
                videoQualitySettings.MinDurationToRetainAfterDiscardMs,
                videoQualitySettings.BandwidthFraction);
        }
    }
}
