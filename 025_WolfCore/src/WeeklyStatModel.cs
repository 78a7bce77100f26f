/*
 * Turns one weekly statistic value into display strings for a stat tile. Create picks a builder by
 * StatType, and each builder sets the value text, an uppercased unit label and an uppercased type
 * label from the app string resources. Distance and elevation use isMetric to choose both the
 * conversion and the unit label; the other types ignore it.
 */
using System;
using System.Text;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Shire.Core.Converters;
using Shire.Core.Util.Units;

namespace Wolf.Core
{
    public class WeeklyStatModel
    {
        public StatType Type { get; private set; }
        public string ValueText { get; private set; }
        public string UnitText { get; private set; }
        public string TypeLabelText { get; private set; }

        /// <summary>
        /// Returns null for any StatType value outside the five named members, for example
        /// (StatType)7.
        /// </summary>
        public static WeeklyStatModel Create(StatType statType, double statValue, bool isMetric)
        {
            switch (statType)
            {
                case StatType.Calories:
                    return CreateCalorieStat(statValue);
                case StatType.ActiveTime:
                    return CreateActiveTimeStat(statValue);
                case StatType.Distance:
                    return CreateDistanceStat(statValue, isMetric);
                case StatType.ElevationGain:
                    return CreateElevationStat(statValue, isMetric);
                case StatType.ActivityLogCount:
                    return CreateActivityLogCountStat(statValue);
                default:
                    return null;
            }
        }

        private static WeeklyStatModel CreateCalorieStat(double statValue)
        {
            var model = new WeeklyStatModel{ Type = StatType.Calories };
            // Math.Round with no mode rounds halves to even, so 1234.5 calories shows as 1234 and
            // 1235.5 as 1236. The whole number is then passed to the converter with the current
            // culture.
            var caloriesNumber = Math.Round(statValue);
            model.ValueText = (new DoubleToStringValueConverter(0, true ,true)).Convert(caloriesNumber, typeof(string), null, CultureInfo.CurrentCulture) as string;
            model.UnitText = Resources.AppStrings.cal.ToUpper();
            model.TypeLabelText = Resources.AppStrings.calorie_burn.ToUpper();
            return model;
        }

        private static WeeklyStatModel CreateActiveTimeStat(double statValue)
        {
            var model = new WeeklyStatModel{ Type = StatType.ActiveTime };
            const int millisInASecond = 1000;
            // statValue is taken in milliseconds and divided by 1000 before formatting, so
            // 5,400,000 becomes 5400 seconds. The unit label is left empty.
            model.ValueText = fenreVio.Formatters.ValueFormatters.SecondsFormatter.Format(statValue / millisInASecond);
            model.UnitText = "";
            model.TypeLabelText = Resources.AppStrings.dashboard_weeklystats_active_time.ToUpper();
            return model;
        }

        private static WeeklyStatModel CreateDistanceStat(double statValue, bool isMetric)
        {
            var model = new WeeklyStatModel{ Type = StatType.Distance };
            // Only the value after EnsureKilometers or EnsureMiles is rounded, halves to even, so
            // 2.5 shows as 2 and 3.5 as 4. The unit label follows the same isMetric choice.
            var distance = Math.Round(isMetric ? statValue.EnsureKilometers() : statValue.EnsureMiles());
            model.ValueText = (new DoubleToStringValueConverter(0, true, true)).Convert(distance, typeof(string), null, CultureInfo.CurrentCulture) as string;
            model.UnitText =  isMetric ? Resources.AppStrings.km.ToUpper() : Resources.AppStrings.mi.ToUpper();
            model.TypeLabelText = Resources.AppStrings.route_distance.ToUpper();
            return model;
        }

        private static WeeklyStatModel CreateElevationStat(double statValue, bool isMetric)
        {
            var model = new WeeklyStatModel{ Type = StatType.ElevationGain };
            // The metric branch uses statValue unchanged while the imperial branch passes it
            // through EnsureFeet, so when isMetric is true the incoming value is shown as is after
            // rounding.
            var elevation = Math.Round(isMetric ? statValue : statValue.EnsureFeet());
            model.ValueText = (new DoubleToStringValueConverter(0, true, true)).Convert(elevation, typeof(string), null, CultureInfo.CurrentCulture) as string;
            model.UnitText = isMetric ? Resources.AppStrings.m.ToUpper() : Resources.AppStrings.ft.ToUpper();
            model.TypeLabelText = Resources.AppStrings.elevation_gain.ToUpper();
            return model;
        }

        private static WeeklyStatModel CreateActivityLogCountStat(double statValue)
        {
            // No rounding is done here. double.ToString uses the current culture, so 3.0 shows as
            // 3 but 2.5 shows as 2.5, or 2,5 where a comma is the decimal separator.
            return new WeeklyStatModel{ Type = StatType.ActivityLogCount, ValueText = statValue.ToString(), UnitText = "", TypeLabelText = Resources.AppStrings.dashboard_weeklystats_workouts.ToUpper() };
        }

        /// <summary>
        /// Create has one case per member, so a member added without a case makes Create return
        /// null for it.
        /// </summary>
        public enum StatType
        {
            Calories,
            ActiveTime,
            Distance,
            ElevationGain,
            ActivityLogCount
        }
    }
}
