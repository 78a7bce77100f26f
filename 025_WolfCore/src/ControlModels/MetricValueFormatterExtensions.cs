/*
 * Maps each MetricType to a label text, a raw number read from an IConsoleBasicInfo, a value
 * formatter with its blank text, a formatted string and an icon name. GetValueFromBasicInfo yields
 * the number. GetFormattedValue formats whatever number it is given without any unit conversion:
 * it picks the formatter through GetFormatter and uses GetBlankValue when the number is near zero.
 * Every method is a stateless switch over the enum, so call order does not matter, and every
 * switch throws for a member it does not list.
 */
namespace Wolf.Core.ControlModels
{
    using System;

    using fenreVio.Formatters;

    using Shire.Core.FitPro.Console;

    using Wolf.Core.Resources;
    using Wolf.Core.Util;

    public static class MetricValueFormatterExtensions
    {
        /// <summary>
        /// Picks an AppStrings entry for each type. Only Speed, VerticalGain, Distance and
        /// DistanceLeft read isMetric; with its default of false they get the mph, feet and miles
        /// texts.
        /// </summary>
        public static string GetLabel(this MetricType type, bool isMetric = false)
        {
            switch (type)
            {
                case MetricType.ElapsedTime:
                    return AppStrings.flipper_elapsed_time;

                case MetricType.Pace:
                    return AppStrings.flipper_pace;

                case MetricType.LapTime:
                    return AppStrings.flipper_lap_time;

                case MetricType.TimeLeft:
                    return AppStrings.flipper_remaining_time;

                case MetricType.Calories:
                    return AppStrings.flipper_calories_burned;

                case MetricType.CaloriesPerHour:
                    return AppStrings.flipper_calories_per_hour;

                case MetricType.Watts:
                    return AppStrings.flipper_watts;

                case MetricType.AverageWatts:
                    return AppStrings.flipper_avg_watts;

                case MetricType.RPM:
                    return AppStrings.rpm;

                case MetricType.LapsCompleted:
                    return AppStrings.flipper_laps_completed;

                case MetricType.Pulse:
                    return AppStrings.flipper_heart_rate;

                case MetricType.Resistance:
                    return AppStrings.flipper_resistance;

                case MetricType.AverageSpeed:
                    return AppStrings.avg_speed;

                case MetricType.Speed:
                    return isMetric ? AppStrings.flipper_speed_kph : AppStrings.flipper_speed_mph;

                case MetricType.VerticalGain:
                    return isMetric
                        ? AppStrings.flipper_vertical_meters_gained
                        : AppStrings.flipper_vertical_feet_gained;

                case MetricType.Incline:
                    return AppStrings.flipper_incline;

                case MetricType.Distance:
                    return isMetric ? AppStrings.flipper_kilometers : AppStrings.flipper_miles;

                case MetricType.DistanceLeft:
                    return isMetric ? AppStrings.flipper_kilometers_left : AppStrings.flipper_miles_left;

                case MetricType.AverageIncline:
                    return AppStrings.flipper_avg_incline;

                case MetricType.Gear:
                    return AppStrings.flipper_gear;

                case MetricType.Strokes:
                    return AppStrings.flipper_stroke;

                case MetricType.StrokesPerMin:
                    return AppStrings.flipper_stroke_per_min;

                case MetricType.FiveHundredSplit:
                    return AppStrings.flipper_five_hundred_split;

                case MetricType.AvgFiveHundredSplit:
                    return AppStrings.flipper_avg_five_hundred_split;

                // An unlisted member throws ArgumentOutOfRangeException with no message, as in
                // each switch below, so a new MetricType needs a case in all five switches or the
                // first call for it fails.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns the blank text for a near-zero number, and otherwise the formatter's output with
        /// a per-group integer argument. The formatter and that argument come from two separate
        /// switches, so each must list the type.
        /// </summary>
        public static string GetFormattedValue(this MetricType type, double convertedValue)
        {
            // Compares the magnitude with one millionth: 0 and -0.0000004 both yield BlankValue,
            // while 0.4 or -3 reach the formatter, so a negative TimeLeft is still formatted.
            if (Math.Abs(convertedValue) < 0.000_001)
            {
                return type.GetBlankValue();
            }

            var formatter = type.GetFormatter();

            // The integer passed to Format is 0 for the time and whole-number groups, 1 for Speed,
            // VerticalGain, Incline and AverageIncline, and 2 for Distance and DistanceLeft.
            // AverageSpeed is in the 0 group here, although GetFormatter gives it
            // DecimalFormatter.
            switch (type)
            {
                case MetricType.ElapsedTime:
                case MetricType.Pace:
                case MetricType.LapTime:
                case MetricType.TimeLeft:
                case MetricType.FiveHundredSplit:
                case MetricType.AvgFiveHundredSplit:
                    return formatter.Format(convertedValue, 0);

                case MetricType.Calories:
                case MetricType.CaloriesPerHour:
                case MetricType.Watts:
                case MetricType.AverageWatts:
                case MetricType.RPM:
                case MetricType.LapsCompleted:
                case MetricType.Pulse:
                case MetricType.Resistance:
                case MetricType.AverageSpeed:
                case MetricType.Gear:
                case MetricType.Strokes:
                case MetricType.StrokesPerMin:
                    return formatter.Format(convertedValue, 0);

                case MetricType.Speed:
                case MetricType.VerticalGain:
                case MetricType.Incline:
                    return formatter.Format(convertedValue, 1);

                case MetricType.Distance:
                case MetricType.DistanceLeft:
                    return formatter.Format(convertedValue, 2);

                case MetricType.AverageIncline:
                    return formatter.Format(convertedValue, 1);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Depends only on the formatter, so all types that share one, such as every
        /// SecondsFormatter type, share one blank text; an unlisted type throws from GetFormatter.
        /// </summary>
        public static string GetBlankValue(this MetricType type)
        {
            return type.GetFormatter().BlankValue;
        }

        /// <summary>
        /// Sorts types into four formatters: seconds for time-like values, integer for counts and
        /// rates, decimal for speeds, distances, gain and incline, and a decimal percent one only
        /// for AverageIncline.
        /// </summary>
        public static IValueFormatter GetFormatter(this MetricType type)
        {
            switch (type)
            {
                case MetricType.ElapsedTime:
                case MetricType.Pace:
                case MetricType.LapTime:
                case MetricType.TimeLeft:
                case MetricType.FiveHundredSplit:
                case MetricType.AvgFiveHundredSplit:
                    return ValueFormatters.SecondsFormatter;

                case MetricType.Calories:
                case MetricType.CaloriesPerHour:
                case MetricType.Watts:
                case MetricType.AverageWatts:
                case MetricType.RPM:
                case MetricType.LapsCompleted:
                case MetricType.Pulse:
                case MetricType.Resistance:
                case MetricType.Gear:
                case MetricType.Strokes:
                case MetricType.StrokesPerMin:
                    return ValueFormatters.IntegerFormatter;

                case MetricType.AverageSpeed:
                case MetricType.Speed:
                case MetricType.VerticalGain:
                case MetricType.Incline:
                case MetricType.Distance:
                case MetricType.DistanceLeft:
                    return ValueFormatters.DecimalFormatter;

                case MetricType.AverageIncline:
                    return ValueFormatters.DecimalPercentFormatter;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reads the raw number for a type straight from the console snapshot, with no unit
        /// conversion. Some types share a source: Pace and LapTime both return LapTimeSeconds,
        /// CaloriesPerHour and Watts both return Watts, and DistanceLeft and AverageIncline both
        /// return AvgGrade.
        /// </summary>
        public static double GetValueFromBasicInfo(this MetricType type, IConsoleBasicInfo info)
        {
            switch (type)
            {
                case MetricType.ElapsedTime:
                    return info.TimeSeconds;

                case MetricType.Pace:
                case MetricType.LapTime:
                    return info.LapTimeSeconds;

                case MetricType.TimeLeft:
                    // Goal minus elapsed: a goal of 1800 with 600 seconds gone gives 1200. Past
                    // the goal the result turns negative, and exactly at the goal it is 0, which
                    // GetFormattedValue shows as blank.
                    return info.GoalTime - info.TimeSeconds;

                case MetricType.Calories:
                    return info.Calories;

                case MetricType.CaloriesPerHour:
                case MetricType.Watts:
                    return info.Watts;

                case MetricType.AverageWatts:
                    return info.AvgWatts;

                case MetricType.RPM:
                    return info.Rpm;

                case MetricType.LapsCompleted:
                    // The cast applies to DistanceMeters, not to the quotient, so the division is
                    // integer and drops the partial lap: 1250 metres gives 1250 / 400 = 3.
                    return (int)info.DistanceMeters / 400;

                case MetricType.Pulse:
                    // A missing CurrentPulse gives 0, which GetFormattedValue turns into the blank
                    // text.
                    return info.CurrentPulse?.UserPulse ?? 0;

                case MetricType.Resistance:
                    return info.Resistance;

                case MetricType.Speed:
                    return info.Kph;

                case MetricType.VerticalGain:
                    return info.VerticalMetersGain;

                // The RunningTime check means a zero or negative running time is never divided by;
                // that case returns 0, which shows as blank.
                case MetricType.AverageSpeed:
                    // The distance over the running time, in kph like Speed: 1500 metres in 600 seconds gives 9.
                    return info.RunningTime > 0 ? info.DistanceMeters / info.RunningTime * 3.6 : 0;

                case MetricType.Incline:
                    return info.Grade;

                case MetricType.Distance:
                    return info.DistanceMeters;

                case MetricType.DistanceLeft:
                case MetricType.AverageIncline:
                    return info.AvgGrade;

                case MetricType.Gear:
                    return info.Gear.CurrentGear;

                case MetricType.Strokes:
                    return info.Strokes;

                case MetricType.StrokesPerMin:
                    return info.StrokesPerMin;

                case MetricType.FiveHundredSplit:
                    return info.FiveHundredSplit;

                case MetricType.AvgFiveHundredSplit:
                    return info.AvgFiveHundredSplit;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Groups the types under ten AppImg icons shared across related metrics; for example RPM,
        /// both speeds and both stroke types use IcSpeed, and LapsCompleted uses IcDistance.
        /// </summary>
        public static string GetIconName(this MetricType type)
        {
            switch (type)
            {
                case MetricType.ElapsedTime:
                case MetricType.LapTime:
                case MetricType.TimeLeft:
                    return AppImg.IcTime;

                case MetricType.Pace:
                case MetricType.FiveHundredSplit:
                case MetricType.AvgFiveHundredSplit:
                    return AppImg.IcPace;

                case MetricType.Calories:
                case MetricType.CaloriesPerHour:
                    return AppImg.IcCalories;

                case MetricType.Watts:
                case MetricType.AverageWatts:
                    return AppImg.IcWatts;

                case MetricType.Pulse:
                    return AppImg.IcHeart;

                case MetricType.Resistance:
                    return AppImg.IcResistance;

                case MetricType.RPM:
                case MetricType.AverageSpeed:
                case MetricType.Speed:
                case MetricType.Strokes:
                case MetricType.StrokesPerMin:
                    return AppImg.IcSpeed;

                case MetricType.VerticalGain:
                case MetricType.Incline:
                case MetricType.AverageIncline:
                    return AppImg.IcIncline;

                case MetricType.LapsCompleted:
                case MetricType.Distance:
                case MetricType.DistanceLeft:
                    return AppImg.IcDistance;

                case MetricType.Gear:
                    return AppImg.IcGear;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
