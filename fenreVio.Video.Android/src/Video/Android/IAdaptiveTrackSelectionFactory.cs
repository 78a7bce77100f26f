/*
 * Declares one factory method that supplies an ExoPlayer adaptive track selection factory.
 */
using Com.Google.Android.Exoplayer2.Trackselection;

namespace fenreVio.Video.Android
{
    public interface IAdaptiveTrackSelectionFactory
    {
        IExoTrackSelectionFactory CreateAdaptiveTrackSelectionFactory();
    }
}
