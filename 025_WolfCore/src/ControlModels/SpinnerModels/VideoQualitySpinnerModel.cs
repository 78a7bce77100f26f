/*
 * Builds a spinner entry for a video quality choice. The base caption starts as the enum member's
 * name. The constructor then replaces it with a localized string for Auto, High, Medium and Low,
 * and any other value keeps the enum name as its caption.
 */
using fenreVio.Api.Brightcove;
using System;
using fenreVio.Video;
using Wolf.Core.Resources;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    /// <summary>
    /// Used for spinner based video quality selection
    /// </summary>
    public class VideoQualitySpinnerModel : FenrevioSpinnerModel
    {
        #region Fields

        private VideoQuality _quality;
        public VideoQuality Quality
        {
            get { return _quality; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The quality is kept as given for callers to read back, while the index passes straight
        /// to the base class.
        /// </summary>
        public VideoQualitySpinnerModel(int index, VideoQuality quality)
            : base(index, Enum.GetName(typeof(VideoQuality), quality))
        {
            _quality = quality;

            switch (quality)
            {
                // Values with no localized string fall through here and keep the enum name set by
                // the base constructor.
                default:
                    break;
                case VideoQuality.Auto:
                    Caption = AppStrings.video_quality_auto;
                    break;
                case VideoQuality.High:
                    Caption = AppStrings.video_quality_high;
                    break;
                case VideoQuality.Medium:
                    Caption = AppStrings.video_quality_medium;
                    break;
                case VideoQuality.Low:
                    Caption = AppStrings.video_quality_low;
                    break;
            }
        }

        #endregion
    }
}
