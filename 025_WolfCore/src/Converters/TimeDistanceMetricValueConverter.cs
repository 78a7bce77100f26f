/*
 * Gives the headline number for a workout: its estimated duration for non-distance targets, or its
 * distance otherwise.
 */
using System;
using System.Globalization;
using Wolf.Core.DisplayModels;
using static fenreVio.Formatters.ValueFormatters;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Converters {
    public class TimeDistanceMetricValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var workout = (WorkoutDisplayModel) value;
            // Time comes from the estimates formatted by SecondsFormatter. Distance uses the
            // value's plain ToString, which follows the current culture and has no fixed decimals.
            return workout.Workout.Target != fenreVio.Api.DataObjects.Workout.TargetType.Meters
                    ? SecondsFormatter.Format(workout.Estimates.Seconds, 0)
                    : workout.Distance.Value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
