/*
 * Declares one method that builds an ExoPlayer track selection factory around a given bandwidth
 * meter.
 */
using Com.Google.Android.Exoplayer2.Trackselection;
using Com.Google.Android.Exoplayer2.Upstream;

namespace fenreVio.Android.Video
{
    public interface IAdaptiveTrackSelectionFactory
    {
        ITrackSelectionFactory CreateAdaptiveTrackSelectionFactory(IBandwidthMeter bandwidthMeter);
    }
}
