/*
 * Gives the distance-unit label for a workout display model, or an empty string when its target is
 * not distance.
 */
using System;
using System.Globalization;
using Wolf.Core.DisplayModels;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Converters {
    public class TimeDistanceLabelValueConverter : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var workout = (WorkoutDisplayModel) value;
            // The value is cast without checks, so a null value or a different type throws. Only a
            // Meters target shows the units.
            return workout.Workout.Target != fenreVio.Api.DataObjects.Workout.TargetType.Meters
                    ? string.Empty
                    : workout.DistanceUnits.Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back always throws.
            throw new NotImplementedException();
        }
    }
}
