/*
 * Backs a dialog for logged-out users that shows a description and uppercased OK and login labels.
 * Its login command opens the login screen through the base view model.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Analytics;

namespace Wolf.Core.ViewModels.Dashboard
{
    public class ClubLoggedOutFavoritesDialogViewModel : BaseViewModel
    {

        #region Strings
        public string DescriptionText = Resources.AppStrings.club_member_check_in_description;

        public string OkText => Resources.AppStrings.okay_title.ToUpper();

        public string LoginText => Resources.AppStrings.toolbar_popup_login.ToUpper();

        #endregion

        public ICommand LoginCommand => new MvxCommand(DoLoginCommand);

        void DoLoginCommand()
        {
            ShowLoginViewModel(null, null, true);
        }
    }
}
