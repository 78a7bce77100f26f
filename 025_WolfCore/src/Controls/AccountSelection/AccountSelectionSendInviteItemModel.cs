using System;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Controls.AccountSelection
{
    /// <summary>
    /// Row offering to send another invite, showing how many invites remain.
    /// </summary>
    public class AccountSelectionSendInviteItemModel : BaseViewModel
    {
        private int invitesLeft;
        public System.Windows.Input.ICommand SelectedCommand { get; }
        public bool IsPossibleToInviteUsers { get; }

        /// <summary>
        /// Raised by UpdateInvitesLeft. (It was [DependsOn("invitesLeft")], the field: Shire's DependsOn matches names
        /// without case, so the property depended on itself and each raise raised it again, without end.)
        /// </summary>
        public string InvitesLeft => string.Format(AppStrings.settings_invite_count, invitesLeft);

        public AccountSelectionSendInviteItemModel(
            ILocalSettings localSettings,
            int            invitesLeft,
            bool           isPossibleToInviteUsers,
            Action         selectFunc = null) : base(localSettings)
        {
            this.invitesLeft = invitesLeft;
            IsPossibleToInviteUsers = isPossibleToInviteUsers;

            // When inviting is not possible the command stays null, and a null selectFunc makes
            // tapping do nothing.
            if (IsPossibleToInviteUsers)
            {
                SelectedCommand = new MvxCommand(() =>
                {
                    selectFunc?.Invoke();
                });
            }
        }

        /// <summary>
        /// The raise is explicit because assigning the field directly does not notify the bound
        /// label.
        /// </summary>
        public void UpdateInvitesLeft(int newInvitesLeft)
        {
            invitesLeft = newInvitesLeft;
            RaisePropertyChanged(() => InvitesLeft);
        }
    }
}
