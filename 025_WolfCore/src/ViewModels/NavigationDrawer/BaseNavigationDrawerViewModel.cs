/*
 * Abstract base for drawer menus. It supplies commands for accounts, log in or log out, and exit.
 * Logging out closes the drawer and asks for confirmation through the current main view model. On
 * confirmation it clears cookies, logs out, preloads the onboarding web page when the app is not
 * built-in, and clears dialogs. DoLogOut then resets navigation: to the launch wall if no user is
 * left, otherwise to the default destination.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Shire.Core.WebView;
using Wolf.Core.ViewModels.LaunchScreen;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
using Wolf.Core.Util;
using fenreVio.Api.DataObjects;
using Shire.Core.ShireMvx;
using Wolf.Core.Analytics;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.ViewModels.NavigationDrawer
{
    public abstract class BaseNavigationDrawerViewModel : UserAccountViewModel
    {
        protected abstract void OnAccountsButtonClicked();

        /// <summary>
        /// Each read of these properties builds a new command object.
        /// </summary>
        public ICommand AccountsButtonClicked
        {
            get
            {
                return new MvxCommand(OnAccountsButtonClicked);
            }
        }

        public ICommand LogInOrLogOut
        {
            get
            {
                return new MvxCommand(DoLogInOrLogOut);
            }
        }

        public ICommand Exit
        {
            get
            {
                return new MvxCommand(DoClose);
            }
        }

        public bool IsBuiltIn => localSettings.IsBuiltIn;

        protected BaseNavigationDrawerViewModel(ILocalSettings localSettings, IFenrevioApiService api, IDialogPresenter dialogPresenter)
            : base(localSettings, api, dialogPresenter)
        {

        }

        private void DoLogInOrLogOut()
        {
            if (HasLoggedInUser)
            {
                //Parent view is this, close.. then show the prompt as standard (it has a flag to show on main thread)
                BaseViewModel parent = dialogPresenter?.CurrentMainViewModel as BaseViewModel;
                DoClose();
                parent?.ShowSimpleConfirmationDialog(
                    title: AppStrings.profile_logout_confirmation_title.ToUpper(),
                    message: AppStrings.profile_logout_confirmation_description,
                    onConfirm: async (c) =>
                    {
                        ClearCookies();
                        Log.Trace("Settings", "Logout confirmation received");
                        await DoLogOut();
                        // Built-in equipment skips preloading the onboarding page.
                        if (!IsBuiltIn)
                        {
                            InvokeOnMainThread(() => 
                            {
                                Mvx.Resolve<IWebViewStore>().PreloadWebView(OnboardingWallViewModel.WebViewUrl, null);
                            });
                        }
                        ClearDialogs();
                        // The confirmation callback returns null as its result once logout
                        // handling is done.
                        return null;
                    },
                    cancelButtonText: AppStrings.profile_logout_cancel_button.ToUpper(),
                    confirmButtonText: AppStrings.yes.ToUpper());
            }
            else
            {
                DoClose();
                ShowLoginViewModel();
            }
        }

        protected override async Task DoLogOut()
        {
            await base.DoLogOut();
            // Checked after the base logout has finished; only when no user is left is the user
            // value cleared and the wall chosen as the destination.
            if (!api.HasLoggedInUser)
            {
                LoggedInUser.Value = null;
                HardResetNavigation(LaunchScreenViewModel.LaunchScreenDestination.Wall);
            }
            else
            {
                HardResetNavigation();
            }
        }
    }
}
