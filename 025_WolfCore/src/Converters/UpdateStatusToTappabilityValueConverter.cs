/*
 * Allows the update row to be tapped only when an update is ready to install.
 */
using System;
using Shire.Core.Services.Update;
using MvvmCross.Platform.Converters;
using System.Globalization;

namespace Wolf.Core.Converters {
    
    public class UpdateStatusToTappabilityValueConverter : MvxValueConverter<CheckUpdateState, bool>
    {
        protected override bool Convert(CheckUpdateState value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every other state, including Checking and UpToDate, gives false.
            if(value == CheckUpdateState.ReadyToUpdate)
                return true;
            return false;
        }
    }
}
