/*
 * Maps the connection dialog's workout start type to the localized waiting message shown while a
 * workout starts, reconnects or restores. Only the forward direction is supported.
 */
#region

using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.ConnectionProgressDialog;

#endregion

namespace Wolf.Core.Converters
{
    public class WorkoutStartTypeValueConverter : IMvxValueConverter
    {
        #region Implementation of IMvxValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws unless value is a boxed WorkoutStartType.
            var boolValue = (ConnectionProgressDialogViewModel.WorkoutStartType) value;
            switch (boolValue)
            {
                case ConnectionProgressDialogViewModel.WorkoutStartType.Initializing:
                    return AppStrings.please_wait_for_workout;
                case ConnectionProgressDialogViewModel.WorkoutStartType.ReconnectMidWorkout:
                    return AppStrings.please_wait_we_have_disconnected;
                case ConnectionProgressDialogViewModel.WorkoutStartType.Restore:
                    return AppStrings.please_wait_for_workout_to_restore;
            }
            // Reached for any start type value without a case above, such as a value added to the
            // enum later. The message includes that value.
            throw new ArgumentException("Do not have a workout start type message for " + boolValue);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding must be one-way, since converting a message back throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
