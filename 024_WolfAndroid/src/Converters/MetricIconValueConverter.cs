using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A metric's icon to its drawable: by the quantity it measures (heart rate, calories, distance, incline or
    /// elevation, speed or pace, time); 0 (no image) for the others.
    /// </summary>
    public class MetricIconValueConverter : MvxValueConverter<IconType, int>
    {
        protected override int Convert(IconType value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value.ToString();
            if (name.Contains("HeartRate"))
                return Resource.Drawable.heart;
            if (name.Contains("Calorie"))
                return Resource.Drawable.calories_icon_24;
            if (name.Contains("Distance"))
                return Resource.Drawable.distance_icon_24;
            if (name.Contains("Incline") || name.Contains("Elevation"))
                return Resource.Drawable.elevation_icon_24;
            if (name.Contains("Speed") || name.Contains("Pace"))
                return Resource.Drawable.icon_current_speed;
            if (name.Contains("Time"))
                return Resource.Drawable.icon_navigation_calendar_vector;
            return 0;
        }
    }
}
