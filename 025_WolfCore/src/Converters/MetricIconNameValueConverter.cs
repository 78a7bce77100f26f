/*
 * Maps a live-metric icon type to the name of its icon resource. Related variants, such as
 * average, max and interval forms of one metric, share one name. Types without a case return null.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Converters {
    
    public class MetricIconNameValueConverter : MvxValueConverter<IconType, string>
    {
        #region Constants

        /// <summary>
        /// Only the string values matter to callers; several constants share a value and so produce
        /// the same icon.
        /// </summary>
        private const string Cadence = "IcCadence";

        private const string Calories = "IcCalories";

        private const string CaloriesPerHour = "IcCaloriesPerHour";

        private const string Distance = "IcDistance";

        private const string Gear = "IcGear";

        private const string HeartRate = "IcHeartrate";

        private const string Incline = "IcIncline";

        private const string Pace = "IcPace";

        private const string Resistance = "IcResistance";

        private const string Speed = "IcSpeed";

        private const string Time = "IcTime";

        private const string VerticalGain = "IcElevation";

        /// <summary>
        /// This is the same string as VerticalGain, so vertical loss shows the same elevation icon
        /// as gain and net.
        /// </summary>
        private const string VerticalLoss = "IcElevation";

        private const string Watts = "IcWatts";

        #endregion

        /// <summary>
        /// A public way to look up an icon name outside a binding; it passes null for the type,
        /// parameter and culture.
        /// </summary>
        public string IconForType(IconType iconType)
        {
            return Convert(iconType, null, null, null);
        }

        protected override string Convert(IconType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                // Calories burned and calories remaining use one icon; calories per hour has its
                // own.
                case IconType.CaloriesBurned:
                case IconType.CaloriesRemaining:
                    return Calories;
                case IconType.CaloriesPerHour:
                    return CaloriesPerHour;
                case IconType.Distance:
                case IconType.DistanceRemaining:
                case IconType.IntervalDistance:
                case IconType.IntervalDistanceRemaining:
                    return Distance;
                case IconType.Gear:
                    return Gear;
                case IconType.AverageHeartRate:
                case IconType.HeartRate:
                case IconType.IntervalAverageHeartRate:
                case IconType.MaxHeartRate:
                    return HeartRate;
                case IconType.AverageIncline:
                case IconType.Incline:
                case IconType.IntervalAverageIncline:
                case IconType.MaxIncline:
                    return Incline;
                case IconType.AveragePace:
                case IconType.IntervalAveragePace:
                case IconType.MaxPace:
                case IconType.Pace:
                    return Pace;
                case IconType.AverageResistance:
                case IconType.IntervalAverageResistance:
                case IconType.MaxResistance:
                case IconType.Resistance:
                    return Resistance;
                // All RPM variants map to the cadence icon name.
                case IconType.AverageRPM:
                case IconType.MaxRPM:
                case IconType.RPM:
                    return Cadence;
                case IconType.AverageSpeed:
                case IconType.IntervalAverageSpeed:
                case IconType.MaxSpeed:
                case IconType.Speed:
                    return Speed;
                case IconType.IntervalTime:
                case IconType.IntervalTimeRemainingMetric:
                case IconType.TimeElapsed:
                case IconType.TimeRemaining:
                    return Time;
                // VerticalNet is grouped with gain here.
                case IconType.VerticalGain:
                case IconType.VerticalNet:
                    return VerticalGain;
                case IconType.VerticalLoss:
                    return VerticalLoss;
                case IconType.AverageWatts:
                case IconType.MaxWatts:
                case IconType.Watts:
                    return Watts;
                default:
                    // Any IconType not listed, including types added later, yields null, so
                    // callers must handle a missing icon name.
                    return null;
            }
        }
    }

}
