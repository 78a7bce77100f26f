/*
 * Extension method that turns the obsolete generic qualities into resolution values and passes all
 * others through.
 */
namespace fenreVio.Video
{
    public static class VideoQualityMapper
    {
        public static VideoQuality MapToNewQuality(this VideoQuality oldOne)
        {
            switch(oldOne)
            {
                case VideoQuality.Auto:
                    return VideoQuality.Resolution1080P;
                case VideoQuality.High:
                    return VideoQuality.Resolution540P;
                case VideoQuality.Medium:
                    return VideoQuality.Resolution360P;
                case VideoQuality.Low:
                    return VideoQuality.Resolution270P;
                // Any other value, including one already resolution-specific, comes back
                // unchanged, so mapping twice gives the same result as mapping once.
                default:
                    return oldOne;

            }
        }
    }
}
