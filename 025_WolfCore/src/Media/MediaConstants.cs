/*
 * Seconds of margin used for video music regions, set to six.
 */
namespace Wolf.Core.Media
{
    public static class MediaConstants
    {
        public const int VideoMusicRegionMarginSeconds = 6;
    }
}
