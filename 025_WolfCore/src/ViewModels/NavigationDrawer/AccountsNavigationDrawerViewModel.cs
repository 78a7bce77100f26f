/*
 * Account-switching drawer that shows the signed-in user in User1 and up to three other signed-in
 * accounts in User2 to User4. It lets the user switch to one of them, and it offers to add an
 * account while fewer than three others are listed. A switch calls the API, refreshes the training
 * settings, clears cookies and resets navigation; a failed switch sends the user to the login
 * screen for that account.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using MoreLinq;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using PropertyChanged;
using NodaTime;
using NodaTime.Text;
using PCLStorage;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;
using Wolf.Core.NavObjects;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Prelogin.Login;
using Wolf.Core.ViewModels.Settings.MyProfile;
using Wolf.Core.Controls.NavigationDrawer;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Exceptions;
using fenreVio.Collections;
using fenreVio.Logger;
using Debug = System.Diagnostics.Debug;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.NavigationDrawer
{
	[AddINotifyPropertyChangedInterface]
    public class AccountsNavigationDrawerViewModel : BaseNavigationDrawerViewModel
    {
        /// <summary>
        /// Maps a slot's active flag to a check mark for the current user and a switch icon for
        /// every other account.
        /// </summary>
        public class IsActiveToRightImageValueConverter : MvxValueConverter<bool, UserViewRightImageType>
        {
            protected override UserViewRightImageType Convert(bool value, Type targetType, object parameter, CultureInfo culture)
            {
                if (!value)
                    return UserViewRightImageType.Switch;
                return UserViewRightImageType.Check;
            }
        }

        public IMvxAsyncCommand SwitchUserClicked => new MvxAsyncCommand<INC<User>>(DoSwitchUser);
        public ICommand AddAccountClicked => new MvxCommand(DoShowAddUser);

        public readonly INC<bool> AllowAdding = new NC<bool>(false);

        public AccountsNavigationDrawerViewModel(ILocalSettings localSettings, IFenrevioApiService api, IDialogPresenter dialogPresenter) : base(localSettings, api, dialogPresenter)
        {
            this.LoggedInUser.Value = api.CurrentlyAuthenticatedUser;
            PopulateUserList(api.AuthenticatedUsers);
        }

        /// <summary>
        /// The current user is dropped, duplicates by Id collapse to the first, and the rest are
        /// sorted by first name, ignoring case. With five entries, one of them the current user and
        /// one a duplicate, three remain, so AllowAdding turns false and User2 to User4 are all
        /// filled; a fourth other account would not be shown.
        /// </summary>
        private void PopulateUserList(List<User> authenticatedUsers)
        {
            var users = authenticatedUsers
                .Where(x => x.Id != api.CurrentlyAuthenticatedUserId)
                .DistinctBy(x => x.Id)
                .OrderBy(x => x.Firstname, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            AllowAdding.Value = users.Count < 3;
            User1.Value = api.CurrentlyAuthenticatedUser;
            User2.Value = users?.ElementAtOrDefault(0);
            User3.Value = users?.ElementAtOrDefault(1);
            User4.Value = users?.ElementAtOrDefault(2);
        }

        protected async Task DoSwitchUser(INC<User> toUser)
	    {
		    await DoSwitchUserAsync(toUser.Value);
	    }

        protected async Task DoSwitchUserAsync(User toUser)
	    {
		    // Picking the account that is already signed in opens its profile instead of
		    // switching.
		    if (toUser == null) return;
		    if (toUser.Equals(LoggedInUser.Value))
		    {
			    this.ShowViewModel<MyProfileViewModel>();
			    return;
		    }

		    // Dialogs and cached web views are cleared before the switch, whatever its outcome.
		    ClearDialogs();
		    webViewStore.FlushAll();

		    try
		    {
			    await api.SwitchUser(toUser.Id);
			    // the account's PT settings (SmartAdjust, ActivePulse), read for the user before, synced as the logins do
			    if (personalTrainingSettings != null)
				    await personalTrainingSettings.RefreshUserSettings();
			    ClearCookies();

			    // Navigation is rebuilt from the default launch destination once the new user is
			    // active.
			    HardResetNavigation(LaunchScreenViewModel.LaunchScreenDestination.Default);
		    }
		    catch (Exception ex)
		    {
			    // Any failure in switching, refreshing or clearing lands on the login screen with
			    // the target username filled in.
			    this.ShowLoginViewModel(new PreLoginNavObject() { UserName = toUser.Username});
		    }
		}

	    protected void DoShowAddUser()
	    {
		    ClearDialogs();
		    // Built-in devices show the login as a child view of LoginFenrevioViewModel; both
		    // paths allow cancelling.
		    if (this.IsBuiltIn)
			    this.ShowLoginViewModel(new PreLoginNavObject() { AllowCancel = true }, ShireViewParams.ChildView<LoginFenrevioViewModel>());
		    else
			    this.ShowLoginViewModel(new PreLoginNavObject() { AllowCancel = true });
	    }

        protected override void OnAccountsButtonClicked()
        {
            this.DoClose();
            ShowViewModel(this.ParentType, null, ShireViewParams.DialogView<NavigationDrawerViewModel>(isModal: false));
        }
    }
}
