/*
 * Holds a user for a selectable list entry and shows it as "@" plus its username; selecting hands
 * that user to the callback given by the creator.
 */
using System;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using System.IO;

namespace Wolf.Core.Controls.AccountSelection
{
    public class AccountSelectionUserPasswordItemModel : BaseViewModel
    {
        public readonly User User;
        public readonly System.Windows.Input.ICommand SelectedCommand;

        [DependsOn(nameof(User), Path = nameof(User.Username))]
        public string UserName => "@" + User.Username;

        public AccountSelectionUserPasswordItemModel(
            ILocalSettings localSettings,
            IFenrevioApiService api,
            User            user,
            Action<User>    selectUser = null) : base (localSettings)
        {
            User = user;
            // Without a user id no command is created, so SelectedCommand stays null and the
            // callback cannot be reached from this entry.
            if (User?.Id != null)
            {
                SelectedCommand = new MvxCommand(() =>
                {
                    selectUser?.Invoke(User);
                });
            }
        }
    }
}
