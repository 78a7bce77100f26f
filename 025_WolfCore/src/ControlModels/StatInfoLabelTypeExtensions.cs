/*
 * Maps each StatInfoLabelType to a label text, a value formatter and a formatted string, much as
 * MetricValueFormatterExtensions does for metrics. GetFormattedValue and GetBlankValue both reach
 * the formatter through the private GetFormatter. Each of the three switches throws
 * ArgumentOutOfRangeException, naming the type, for any member it does not list.
 */
namespace Wolf.Core.ControlModels
{
    using System;

    using Wolf.Core.Resources;
    using Wolf.Core.Util;

    public static class StatInfoLabelTypeExtensions
    {
        /// <summary>
        /// The type's enum name is filled into each exception message, so the message ends in, for
        /// example, ": Grade".
        /// </summary>
        private const string DefaultExceptionFormat = "No Label provided for StatInfoLabelType: {0}";

        /// <summary>
        /// Cadence, VerticalGain and Grade have formatters but no label case, so they throw here.
        /// isMetric only switches the Distance and Speed texts; with the default of false they get
        /// miles and mph.
        /// </summary>
        public static string GetLabel(this StatInfoLabelType type, bool isMetric = false, bool isSlowPace = false)
        {
            switch (type)
            {
                case StatInfoLabelType.Time:
                    return AppStrings.TIME_ELAPSED;

                case StatInfoLabelType.Distance:
                    return isMetric ? AppStrings.KILOMETERS : AppStrings.MILES;

                case StatInfoLabelType.Pace:
                    // ToUpper uses the current culture, so the upper-casing can differ by locale.
                    return AppStrings.avg_pace.ToUpper();

                case StatInfoLabelType.Calories:
                    return AppStrings.CALORIES_BURNED;

                case StatInfoLabelType.Incline:
                    return AppStrings.AVG_INCLINE;

                case StatInfoLabelType.HeartRate:
                    return AppStrings.AVG_HEART_RATE;

                case StatInfoLabelType.Speed:
                    return isMetric ? AppStrings.AVG_KPH : AppStrings.AVG_MPH;

                case StatInfoLabelType.Watts:
                    return AppStrings.AVG_WATTS;

                case StatInfoLabelType.Elevation:
                    return AppStrings.elevation;

                case StatInfoLabelType.StrokesPerMin:
                    return AppStrings.AVG_SPM;

                case StatInfoLabelType.FiveHundred:
                    return AppStrings.AVG_FIVEHUNDRED;

                case StatInfoLabelType.DistanceInMeters:
                    return AppStrings.METERS;

                default:
                    throw new ArgumentOutOfRangeException(string.Format(DefaultExceptionFormat, type));
            }
        }

        /// <summary>
        /// Unlike the MetricType version, there is no near-zero check: 0 is handed to the
        /// formatter, and callers that want the blank text must call GetBlankValue themselves.
        /// </summary>
        public static string GetFormattedValue(this StatInfoLabelType type, double convertedValue)
        {
            var formatter = type.GetFormatter();

            // The integer passed to Format is 0 for seconds and whole-number types, 1 for Incline,
            // Speed and Grade, and 2 for Distance; this switch and GetFormatter must list the same
            // members.
            switch (type)
            {
                case StatInfoLabelType.Time:
                case StatInfoLabelType.Pace:
                case StatInfoLabelType.Calories:
                case StatInfoLabelType.HeartRate:
                case StatInfoLabelType.Watts:
                case StatInfoLabelType.Elevation:
                case StatInfoLabelType.Cadence:
                case StatInfoLabelType.VerticalGain:
                case StatInfoLabelType.StrokesPerMin:
                case StatInfoLabelType.FiveHundred:
                case StatInfoLabelType.DistanceInMeters:
                    return formatter.Format(convertedValue, 0);

                case StatInfoLabelType.Incline:
                case StatInfoLabelType.Speed:
                case StatInfoLabelType.Grade:
                    return formatter.Format(convertedValue, 1);

                case StatInfoLabelType.Distance:
                    return formatter.Format(convertedValue, 2);

                default:
                    throw new ArgumentOutOfRangeException(string.Format(DefaultExceptionFormat, type));
            }
        }

        /// <summary>
        /// Shares the formatter lookup, so an unlisted type throws here too.
        /// </summary>
        public static string GetBlankValue(this StatInfoLabelType type)
        {
            return type.GetFormatter().BlankValue;
        }

        /// <summary>
        /// Private, so only the two methods above use it. Time, pace and five-hundred values get
        /// SecondsFormatter; distance, incline, speed and grade get DecimalFormatter; and the
        /// count-like rest get IntegerFormatter.
        /// </summary>
        private static fenreVio.Formatters.IValueFormatter GetFormatter(this StatInfoLabelType type)
        {
            switch (type)
            {
                case StatInfoLabelType.Time:
                case StatInfoLabelType.Pace:
                case StatInfoLabelType.FiveHundred:
                    return fenreVio.Formatters.ValueFormatters.SecondsFormatter;

                case StatInfoLabelType.Distance:
                case StatInfoLabelType.Incline:
                case StatInfoLabelType.Speed:
                case StatInfoLabelType.Grade:
                    return fenreVio.Formatters.ValueFormatters.DecimalFormatter;

                case StatInfoLabelType.Calories:
                case StatInfoLabelType.HeartRate:
                case StatInfoLabelType.Watts:
                case StatInfoLabelType.Elevation:
                case StatInfoLabelType.Cadence:
                case StatInfoLabelType.VerticalGain:
                case StatInfoLabelType.StrokesPerMin:
                case StatInfoLabelType.DistanceInMeters:
                    return fenreVio.Formatters.ValueFormatters.IntegerFormatter;

                default:
                    throw new ArgumentOutOfRangeException(string.Format(DefaultExceptionFormat, type));
            }
        }
    }
}
