/*
 * Maps a summary statistic label type to the name of its icon resource. Labels without a case
 * return null.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.ControlModels;

namespace Wolf.Core.Converters {
    public class SummaryMetricNameValueConverter : MvxValueConverter<StatInfoLabelType, string>
    {
        #region Constants
        private const string Cadence = "IcCadence";
        private const string Calories = "IcCalories";
        private const string Distance = "IcDistance";
        private const string Elevation = "IcElevation";
        private const string HeartRate = "IcHeartrate";
        private const string Incline = "IcIncline";
        private const string Pace = "IcPace";
        private const string Speed = "IcSpeed";
        private const string Time = "IcTime";
        private const string Watts = "IcWatts";
        /// <summary>
        /// Strokes per minute reuses the cadence icon name, and the 500 label below reuses the pace
        /// name.
        /// </summary>
        private const string StrokesPerMin = "IcCadence";
        private const string FiveHundered = "IcPace";
        #endregion

        /// <summary>
        /// A public lookup that calls Convert with null type, parameter and culture, for use
        /// outside bindings.
        /// </summary>
        public string IconForType(StatInfoLabelType iconType)
        {
            return Convert(iconType, null, null, null);
        }
        
        protected override string Convert(StatInfoLabelType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case StatInfoLabelType.Cadence:
                    return Cadence;
                case StatInfoLabelType.Calories:
                    return Calories;
                case StatInfoLabelType.Distance:
                // Both distance label types share one icon name.
                case StatInfoLabelType.DistanceInMeters:
                    return Distance;
                case StatInfoLabelType.HeartRate:
                    return HeartRate;
                // Elevation and vertical gain share the elevation icon, and incline and grade
                // share the incline icon.
                case StatInfoLabelType.Elevation:
                case StatInfoLabelType.VerticalGain:
                    return Elevation;
                case StatInfoLabelType.Incline:
                case StatInfoLabelType.Grade:
                    return Incline;
                case StatInfoLabelType.Pace:
                    return Pace;
                case StatInfoLabelType.Speed:
                    return Speed;
                case StatInfoLabelType.Time:
                    return Time;
                case StatInfoLabelType.Watts:
                    return Watts;
                case StatInfoLabelType.StrokesPerMin:
                    return StrokesPerMin;
                case StatInfoLabelType.FiveHundred:
                    return FiveHundered;
                default:
                    // Unlisted label types give null rather than throwing.
                    return null;
            }
        }
    }

}
