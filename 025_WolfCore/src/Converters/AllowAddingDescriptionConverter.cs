/*
 * Picks the description shown under the account-management option for adding users, based on the
 * view model's allowed state. Two states get the upgrade message and every other state gets the
 * standard secondary-user description.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.ManageAccounts;

namespace Wolf.Core.Converters {
    
    /// <summary>
    /// The <see cref="AllowAddingDescriptionConverter" />.
    /// </summary>
    public class AllowAddingDescriptionConverter : MvxValueConverter<ManageAccountsViewModel.AddUsersAllowedState, string>
    {
        #region Methods
        protected override string Convert(ManageAccountsViewModel.AddUsersAllowedState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                // Both zero cases (no remaining slots, or no members) share the upgrade text; any
                // state added to the enum later falls to the default branch.
                case ManageAccountsViewModel.AddUsersAllowedState.RemainingIsZero:
                case ManageAccountsViewModel.AddUsersAllowedState.MembersIsZero:
                    return AppStrings.settings_no_secondary_users_upgrade;

                default:
                    return AppStrings.settings_secondary_user_description;
            }
        }
        #endregion

    }
}
