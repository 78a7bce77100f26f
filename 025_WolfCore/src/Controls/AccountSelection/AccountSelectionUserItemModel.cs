/*
 * Represents one account in an account list and switches the app to it when selected. The
 * constructor compares the user with the API's current and authenticated users to fix IsPrimary
 * and IsSecondaryUserLoggedIn, and IsSignInRequired follows from those two. SelectedCommand runs
 * DoSwitchUserAsync, which goes to the dashboard for the current account or otherwise swaps the
 * API session and resets the app's state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.Settings.Languages;
using System.IO;

namespace Wolf.Core.Controls.AccountSelection
{
    public class AccountSelectionUserItemModel : BaseViewModel
    {
        private readonly IFenrevioApiService api;
        public readonly User User;
        public readonly System.Windows.Input.ICommand SelectedCommand;

        [DependsOn(nameof(User), Path = nameof(User.Username))]
        public string UserName => "@" + User.Username;

        [DependsOn(nameof(User))]
        public bool IsPrimary { get; }

        [DependsOn(nameof(User), nameof(api.AuthenticatedUsers))]
        public bool IsSecondaryUserLoggedIn { get; }

        [DependsOn(nameof(IsPrimary), nameof(IsSecondaryUserLoggedIn))]
        public bool IsSignInRequired => !IsPrimary && !IsSecondaryUserLoggedIn;

        public AccountSelectionUserItemModel(
            ILocalSettings localSettings,
            IFenrevioApiService api,
            User            user) : base (localSettings)
        {
            this.api = api;

            User = user;
            IsPrimary = user?.Id == api.CurrentlyAuthenticatedUserId;

            List<string> secondaryIDs = api.AuthenticatedUsers.Select(x => x.Id).ToList();
            // Both flags are get-only and computed once here. Secondary means authenticated but
            // not current: with current id "a", authenticated ids "a" and "b", and this user "b",
            // IsPrimary is false and this is true, so IsSignInRequired is false; a user "c" not in
            // the list gets false here and IsSignInRequired true.
            IsSecondaryUserLoggedIn = !IsPrimary && secondaryIDs.Exists(x => x == user?.Id);

            SelectedCommand = new MvxAsyncCommand(DoSwitchUserAsync);
        }

        private async Task DoSwitchUserAsync()
        {
            if (User != null)
            {
                if (User.Id.Equals(api.CurrentlyAuthenticatedUser.Id))
                {
                    ShowViewModel<ViewModels.Dashboard.DashboardViewModel>();
                }
                else
                {
                    // Dialogs and webviews are cleared before the switch starts. Cookies and
                    // navigation are reset only after SwitchUser and the settings refresh
                    // complete, and an exception from either leads to the login screen instead.
                    ClearDialogs();

                    // Flush The Webviews
                    webviewHolderFactory.WebviewHolderStore.FlushAll();

                    try
                    {
                        await api.SwitchUser(User.Id);
                        // the account's PT settings (SmartAdjust, ActivePulse), read for the user before, synced as the logins do
                        if (personalTrainingSettings != null)
                            await personalTrainingSettings.RefreshUserSettings();
                        ClearCookies();
                        HardResetNavigation();
                    }
                    catch (Exception)
                    {
                        ShowLoginViewModel(new OnboardingWebViewModel.NavObject { ShowLogin = true });
                    }
                }
            }
        }
    }
}
