/*
 * Maps a pixel height to a standard resolution label by fixed thresholds.
 */
namespace fenreVio.Video
{
    public static class ResolutionUtils
    {
        public static string GetVideoResolution(int height)
        {
            string resolution;

            // Thresholds are checked from highest down, so 800 gives 720p, and anything below 240,
            // including zero or negative, gives 144p.
            if (height >= 1080)
                resolution = "1080p";
            else if (height >= 720)
                resolution = "720p";
            else if (height >= 480)
                resolution = "480p";
            else if (height >= 360)
                resolution = "360p";
            else if (height >= 240)
                resolution = "240p";
            else
                resolution = "144p";

            return resolution;
        }
    }
}
