/*
 * Keeps a chosen video quality and, for Auto, the quality Auto actually picked, and caches a long
 * and a short display string built from localized resources. Both constructors and both property
 * setters call UpdateDescriptions, so Description and ShortDescription always match the current
 * pair of values. Only the Auto case reads the picked quality; every fixed resolution maps
 * straight to its own resource string, and any other enum value maps to an empty string.
 */
using fenreVio.Video;


namespace Wolf.Core.ViewModels.InWorkout
{
    using Resources = Wolf.Core.Resources.AppStrings;

    public class VideoQualityItem
    {
        private VideoQuality quality;
        /// <summary>
        /// Only consulted when quality is Auto; it is then embedded in both descriptions.
        /// </summary>
        private VideoQuality qualitySetByAuto;
        
        /// <summary>
        /// With this constructor qualitySetByAuto keeps the enum's default value.
        /// </summary>
        public VideoQualityItem(VideoQuality quality)
        {
            this.quality = quality;
            UpdateDescriptions();
        }

        public VideoQualityItem(VideoQuality quality, VideoQuality qualitySetByAuto)
        {
            this.qualitySetByAuto = qualitySetByAuto;
            this.quality = quality;
            UpdateDescriptions();
        }

        public VideoQuality Quality
        {
            get => quality;
            set
            {
                quality = value;
                UpdateDescriptions();
            }
        }

        public VideoQuality QualitySetByAuto
        {
            get => qualitySetByAuto;
            set
            {
                qualitySetByAuto = value;
                UpdateDescriptions();
            }
        }

        /// <summary>
        /// Both strings are recomputed together because each depends on quality and, for Auto, on
        /// qualitySetByAuto.
        /// </summary>
        private void UpdateDescriptions()
        {
            Description = ConvertToDescription(quality);
            ShortDescription = ConvertToShortDescription(quality);
        }

        public string Description { get; private set; }

        public string ShortDescription { get; private set; }

        private string ConvertToDescription(VideoQuality qualityToConvert)
        {
            switch (qualityToConvert)
            {
                case VideoQuality.Auto:
                    // The Auto resource is a format template whose {0} gets the picked quality's
                    // long text, e.g. Auto with Q720px fills the template with the 720p resolution
                    // string.
                    return string.Format(Resources.playback_quality_auto_description, ConvertToDescription(qualitySetByAuto));
                
                case VideoQuality.Q270px:
                    return Resources.playback_quality_270p_resolution;
                
                case VideoQuality.Q360px:
                    return Resources.playback_quality_360p_resolution;
                
                case VideoQuality.Q540px:
                    return Resources.playback_quality_540p_resolution;
                
                case VideoQuality.Q720px:
                    return Resources.playback_quality_720p_resolution;
                
                case VideoQuality.Q1080px:
                    return Resources.playback_quality_1080p_resolution;
                
                // Unlisted values give an empty string rather than throwing.
                default:
                    return string.Empty;
            }
        }


        private string ConvertToShortDescription(VideoQuality qualityToConvert)
        {
            switch (qualityToConvert)
            {
                case VideoQuality.Auto:
                    // The short form skips the Auto template and just wraps the picked quality's
                    // text in parentheses, e.g. "(" plus the 720p string plus ")".
                    return "(" + ConvertToDescription(qualitySetByAuto) + ")";

                // Fixed resolutions share the same strings as the long form.
                case VideoQuality.Q270px:
                    return Resources.playback_quality_270p_resolution;

                case VideoQuality.Q360px:
                    return Resources.playback_quality_360p_resolution;

                case VideoQuality.Q540px:
                    return Resources.playback_quality_540p_resolution;

                case VideoQuality.Q720px:
                    return Resources.playback_quality_720p_resolution;

                case VideoQuality.Q1080px:
                    return Resources.playback_quality_1080p_resolution;

                default:
                    return string.Empty;
            }
        }
    }
}
