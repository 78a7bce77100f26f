/*
 * States of music playback as a whole, including two separate paused cases.
 */
namespace Shire.Core.Music.FeedFm
{
    public enum FeedFmMusicState
    {
        Playing,
        ManuallyPaused,
        WorkoutRegionPaused,
        Loading,
        Unavailable,
        Disabled,
        Off
    }
}
