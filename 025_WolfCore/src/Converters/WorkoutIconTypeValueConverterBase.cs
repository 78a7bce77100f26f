/*
 * Chooses a workout icon from a workout type. Subclasses supply the run and bike icon objects, and
 * the base sends Run to the run icon and every other type to the bike icon. Conversion back is not
 * supported.
 */
#region

using System;
using System.Globalization;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform.Converters;

#endregion

namespace Wolf.Core.Converters
{
    public abstract class WorkoutIconTypeValueConverterBase : IMvxValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing to the enum throws if value is null or another type.
            var boolValue = (Workout.WorkoutType) value;

            return (boolValue == Workout.WorkoutType.Run) ? LoadRunIcon() : LoadBikeIcon();
        }

        protected abstract object LoadRunIcon();

        protected abstract object LoadBikeIcon();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
