using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using fenreVio.Extensions;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters.PreWorkout {
    
    /// <summary>
    /// Converter that creates a string label for that current out of app workout' level.
    /// </summary>
    public class LevelFormatValueConverter : MvxValueConverter<int?, string>
    {

        protected override string Convert(int? value, Type targetType, object parameter, CultureInfo culture)
        {
            // No level set shows the none-specified text instead of an empty placeholder.
            if (!value.HasValue)
            {
                return AppStrings.none_specified;
            }
            // The level is inserted into the localized preworkout level format.
            return string.Format(AppStrings.preworkout_level, value);
        }
    }
}
