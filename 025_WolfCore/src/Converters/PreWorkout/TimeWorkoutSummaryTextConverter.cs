/*
 * Picks the upper-cased heading for a time value before a workout: "time" when the flag is true
 * and "estimated time" when it is false.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;
using fenreVio.Extensions;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters.PreWorkout {
    
    public class TimeWorkoutSummaryTextConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value)
                return AppStrings.time.ToUpper();

            return AppStrings.estimated_time.ToUpper();
        }
    }
}
