/*
 * Builds the upper-cased start-speed label for the pre-workout screen, inserting kph or mph into
 * the format string.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;
using fenreVio.Extensions;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters.PreWorkout {
    
    public class StartSpeedLabelConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unit is substituted before upper-casing, so the whole result, unit included, is
            // upper-cased.
            return string.Format(AppStrings.start_speed_s,
                value ? AppStrings.kph : AppStrings.mph).ToUpper();
        }
    }
}
