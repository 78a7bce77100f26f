/*
 * Backs the club login dialog. DoSignIn checks connectivity and authenticates with the lower-cased
 * username under a timeout, then hands the outcome to HandleResult. HandleResult either sets an
 * error message or moves on. On success, the user's profile is fetched, and accounts that are not
 * premium get an error and are logged out. A premium login starts avatar generation in the
 * background, closes the dialog and opens the dashboard.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Logger;
using MathNet.Numerics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services.Login;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Prelogin.Login;

namespace Wolf.Core.ViewModels.Prelogin
{
    public class
      ClubUnitLoginDialogViewModel : ClubUnitPreloginBaseDialogViewModel
    {
        private readonly IFenrevioLoginService loginService;
        private readonly IUserAvatarImage userAvatar;
        public string UsernameHint => AppStrings.username_hint;
        public string PasswordHint => AppStrings.fenrevio_login_page_password_hint;
        public string SignInButtonTitle => AppStrings.login_activity_primary_text.ToUpper();
        public IMvxCommand SignIn => new MvxAsyncCommand(this.DoSignIn);

        public ICommand ForgetPassword => new MvxCommand(this.DoForgetPassword);

        /// <summary>
        /// The button stays disabled after an invalid-login error until ClearError empties
        /// PasswordError, which happens when the username or password changes.
        /// </summary>
        [DependsOn(nameof(Username), nameof(Password), nameof(PasswordError))]
        public bool SignInButtonEnabled =>
          string.IsNullOrWhiteSpace(Username.Value) == false
          && string.IsNullOrWhiteSpace(Password.Value) == false
          && PasswordError.Value != AppStrings.invalid_login
          && PasswordError.Value != AppStrings.fenrevio_login_page_password_error;

        public INC<string> Username = new NC<string>(string.Empty);
        public INC<string> Password = new NC<string>(string.Empty);
        public INC<string> PasswordError = new NC<string>();

        public ClubUnitLoginDialogViewModel(
          ILocalSettings localSettings,
          IFenrevioApiService fenrevioApi,
          IFenrevioLoginService loginService,
          IUserAvatarImage userAvatar)
          : base(localSettings, fenrevioApi)
        {
            try
            {
                this.loginService = loginService;
                this.userAvatar = userAvatar;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        private async Task DoSignIn()
        {
            Loading.Value = true;
            // Starts as a failure so that any path that does not assign a result shows an error.
            var result = LoginResult.AuthenticationFailure;

            // Connectivity is refreshed before it is read, and a null connectivity service is
            // treated as offline.
            wifiService?.RefreshConnectivityState();
            if (connectivity?.IsConnected != true)
            {
                result = LoginResult.InternetConnectionLost;
            }
            else
            {
                try
                {
                    // A TimeoutException is mapped to SignInTimeout, and any other exception
                    // counts as an authentication failure.
                    result = await loginService
                        .Authenticate(Username.Value.ToLower(), Password.Value)
                        .TimeoutAfter(LoginFenrevioViewModel.LoginTimeout)
                        .ConfigureAwait(false);
                }
                catch (TimeoutException e)
                {
                    Log.Error("Api", "Authentication Timed Out", e);
                    result = LoginResult.SignInTimeout;
                }
                catch (Exception e)
                {
                    Log.Error("Api", "General Exception Occured", e);
                    result = LoginResult.AuthenticationFailure;
                }
            }

            await HandleResult(result).ConfigureAwait(false);
        }

        private async Task HandleResult(LoginResult result)
        {
            switch (result)
            {
                case LoginResult.AuthenticationSuccess:
                    // Loading is cleared only after this returns, including after navigating away
                    // or logging out an ineligible user.
                    await FetchUserInformationAndNavigateToDashboard()
                        .ConfigureAwait(false);
                    break;

                case LoginResult.AuthenticationFailure:
                case LoginResult.SignInTimeout:
                    PasswordError.Value = AppStrings.error_logging_in;
                    break;

                case LoginResult.AuthenticationFailureGrantAccess:
                    PasswordError.Value = AppStrings.authentication_invalid_token;
                    break;

                // AlreadyLoggedIn goes straight to the dashboard, skipping the profile fetch and
                // the premium check.
                case LoginResult.AlreadyLoggedIn:
                    GoToDashboard();
                    break;

                case LoginResult.InternetConnectionLost:
                    PasswordError.Value = AppStrings.wifi_not_found;
                    break;
                case LoginResult.InvalidLogin:
                    PasswordError.Value = AppStrings.fenrevio_login_page_password_error;
                    break;
                case LoginResult.InvalidSubscriptionType:
                    PasswordError.Value = AppStrings.login_error_subscription_type_not_supported_title;
                    break;
                default:
                    PasswordError.Value = AppStrings.error_logging_in;
                    break;
            }

            if (result != LoginResult.AuthenticationSuccess)
            {
                Log.Warn("Api", $"{nameof(ClubUnitLoginDialogViewModel)} user unable to login : {result}");
            }

            Loading.Value = false;
        }

        private async Task FetchUserInformationAndNavigateToDashboard()
        {
            User user;
            try
            {
                // With force set, the profile is fetched again, so the premium check below uses
                // current data.
                user = await User.GetMe(fenrevioApi, force: true)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Error("Api", "Failure retrieving user information", e.GetBaseException());
                user = null;
            }

            // A failed fetch, whether it returned null or threw, shows the generic login error and
            // stays on the dialog.
            if (user == null)
            {
                PasswordError.Value = AppStrings.error_logging_in;
                return;
            }

            // A Premium value of null fails this check just as false does.
            if (user.Premium != true)
            {
                PasswordError.Value = AppStrings.club_subscription_type_not_eligible;
                Log.Warn("Api", $"{nameof(ClubUnitLoginDialogViewModel)} user ineligible subscription type: {user.SubscriptionType}");

                try
                {
                    // A logout failure is only logged, and the ineligible-subscription message is
                    // still shown.
                    await fenrevioApi.Logout(true)
                        .ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    Log.Error("Api", "Failure logging out non-club-eligible account", e);
                }
                return;
            }
            // The avatar task is not awaited, so the dashboard opens without waiting for it.
            _ = Task.Run(() => { return userAvatar.GenerateUserAvatarForUser(fenrevioApi.CurrentlyAuthenticatedUser); });
            GoToDashboard();
        }

        private void GoToDashboard()
        {
            // Closing first makes the base DoClose record the account selection screen as the
            // latest view model before navigation.
            DoClose();
            NavigateToDashboardViewModel();
        }

        private void DoForgetPassword()
        {
            // With previousMatters false, only the latest-view-model guard applies, and the login
            // dialog closes right after the request.
            ClubUnitAccountSelectionViewModel.SafeShowDialog<ClubUnitForgotPasswordDialogViewModel>(trackingService);
            DoClose();
        }

        /// <summary>
        /// Runs whenever Username or Password changes, so the user can retry after an error.
        /// </summary>
        [DependsOn(nameof(Username), nameof(Password))]
        private void ClearError()
        {
            PasswordError.Value = null;
        }
    }
}
