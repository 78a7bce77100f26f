using fenreVio.Api.Brightcove;
using System;
using Wolf.Core.Resources;

namespace Wolf.Core.ControlModels.SpinnerModels
{
    /// <summary>
    /// Used for spinner based video quality selection
    /// </summary>
    public class VideoQualitySpinnerModel : FenrevioSpinnerModel
    {
        #region Fields

        private VideoSource.Quality _quality;
        public VideoSource.Quality Quality
        {
            get { return _quality; }
        }

        #endregion

        #region Constructors

        public VideoQualitySpinnerModel(int index, VideoSource.Quality quality)
            : base(index, Enum.GetName(typeof(VideoSource.Quality), quality))
        {
            _quality = quality;

            // Known qualities replace the enum name with a localized caption; the default case
            // keeps the name set by the base constructor.
            switch (quality)
            {
                default:
                    break;
                case VideoSource.Quality.Auto:
                    Caption = AppStrings.video_quality_auto;
                    break;
                case VideoSource.Quality.High:
                    Caption = AppStrings.video_quality_high;
                    break;
                case VideoSource.Quality.Medium:
                    Caption = AppStrings.video_quality_medium;
                    break;
                case VideoSource.Quality.Low:
                    Caption = AppStrings.video_quality_low;
                    break;
            }
        }

        #endregion
    }
}
