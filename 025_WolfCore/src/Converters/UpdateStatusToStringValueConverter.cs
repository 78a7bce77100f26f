/*
 * Turns a firmware update check state into the status text shown in equipment settings.
 */
using System;
using Shire.Core.Services.Update;
using MvvmCross.Platform.Converters;
using Wolf.Core.Resources;
using System.Globalization;

namespace Wolf.Core.Converters {
    
    public class UpdateStatusToStringValueConverter : MvxValueConverter<CheckUpdateState, string> {

        protected override string Convert(CheckUpdateState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch(value)
            {
                // Each named state has its own message. Any other value, including states added
                // later, falls to the generic error text.
                case CheckUpdateState.UpToDate:
                    return AppStrings.up_to_date;
                case CheckUpdateState.Checking:
                    return AppStrings.settings_equipment_checking_for_updates;
                case CheckUpdateState.ReadyToUpdate:
                    return AppStrings.update_available;
                case CheckUpdateState.NoMachine:
                    return AppStrings.no_machine_connected;
                case CheckUpdateState.MissingNetwork:
                    return AppStrings.no_network_connectivity;
                default:
                    // Used for any state not listed above.
                    return AppStrings.error;
            }
        }
    }
}
