/*
 * Chooses the upper-cased caption for the draw-map button, depending on a bool supplied by the
 * binding.
 */
using System.Globalization;
using System;
using MvvmCross.Platform.Converters;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters {
    
    public class DrawMapButtonTextValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // True gives the get-started caption and false gives the upgrade caption. Upper-casing
            // follows the current culture.
            return value 
                ? AppStrings.membership_plan_get_started.ToUpper()
                : AppStrings.dashboard_drawmap_upgrade.ToUpper();
        }
    }
}
