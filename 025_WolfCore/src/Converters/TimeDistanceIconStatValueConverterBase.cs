/*
 * A base for converters that choose between a time icon and a distance icon from a workout's
 * target type. Subclasses supply the two icons, and only the one-way conversion is supported.
 */
using System;
using System.Globalization;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Converters {
    public abstract class TimeDistanceIconStatValueConverterBase : IMvxValueConverter
    {
        protected abstract object LoadTimeIcon();

        protected abstract object LoadDistanceIcon();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed Workout.TargetType. Only Meters picks the distance icon,
            // and Seconds, All or any other target picks the time icon.
            return (Workout.TargetType) value != Workout.TargetType.Meters
                    ? LoadTimeIcon()
                    : LoadDistanceIcon();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Two-way bindings through this converter throw.
            throw new NotImplementedException();
        }
    }
}
