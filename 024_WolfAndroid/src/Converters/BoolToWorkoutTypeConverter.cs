using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// Maps a workout mode flag to a label: true becomes "MAP" and false becomes "VIDEO".
    /// </summary>
    public class BoolToWorkoutTypeConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // Video = false, Map = true
            var type = "VIDEO";

            if (value)
                type = "MAP";

            return type;
        }

        protected override bool ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Video = false, Map = true
            var mode = false;

            // Case-sensitive exact match, so any other text, "map" included, converts back to
            // false.
            if (value.Equals("MAP"))
            {
                mode = true;
            }

            return mode;
        }
    }
}
