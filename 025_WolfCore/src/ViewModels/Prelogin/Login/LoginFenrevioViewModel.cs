/*
 * Sign-in screen for email or username and password, with an alternative Facebook sign-in. Both
 * paths set IsLoading, wait for a LoginResult and pass it to HandleLoginResults, which maps it to
 * an error message, a dialog or navigation. IsLoading is cleared once handling finishes. On
 * success, NavigateBasedOnUserStatus loads the user, links Facebook if NeedsThirdPartyLinking was
 * set, then navigates and closes the screen. If Facebook reports no matching account, a
 * confirmation dialog either sets NeedsThirdPartyLinking, so the next successful sign-in links the
 * account, or starts the join flow with Facebook details.
 */
using fenreVio.Api;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using System;
using System.Reactive.Linq;
using System.Windows.Input;
using Acr.DeviceInfo;
using fenreVio.Api.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.PreLogin;
using System.Threading.Tasks;
using Wolf.Core.ViewModels.Prelogin.Join;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.MembershipPlan;
using Wolf.Core.Services;
using fenreVio.Logger;
using Xamarin.Essentials;

namespace Wolf.Core.ViewModels.Prelogin.Login
{
    public partial class LoginFenrevioViewModel : WifiStateAndPingViewModel
    {
        /// <summary>
        /// Navigation argument read by Init; a non-empty UserName pre-fills the email field.
        /// </summary>
        public class NavObject
        {
            public string UserName { get; set; }
        }

        /// <summary>
        /// How long a sign-in may take before the screens that sign in give up with a timeout.
        /// </summary>
        public static readonly TimeSpan LoginTimeout = TimeSpan.FromSeconds(30);

        private readonly IFenrevioApiService fenrevioApi;
        private readonly IFenrevioLoginService fenrevioLogin;
        private readonly IFenrevioUserExistenceService userExistence;
        public IThirdPartyLoginService ThirdPartyLoginService { get;
                                                                private set; }

        /// <summary>
        /// Starts true, so the password is masked until DoTogglePasswordVisibility flips it.
        /// </summary>
        public readonly INC<bool> PasswordIsHidden = new NC<bool> (true);
        public readonly INC<string> Email = new NC<string> ();
        public readonly INC<string> Password = new NC<string> ();
        public readonly INC<bool> EmailError = new NC<bool> (false);
        public readonly INC<bool> PasswordError = new NC<bool> (false);
        public readonly INC<string> ErrorMessage = new NC<string> ();
        public readonly INC<bool> IsSuccessfulLogin = new NC<bool> ();
        /// <summary>
        /// Holds the outcome of the last DoCheckEmailFormat call; CheckEmailAndUpdateUI copies its
        /// inverse into EmailError.
        /// </summary>
        public readonly INC<bool> EmailFormatValid = new NC<bool> ();
        /// <summary>
        /// The shown code only ever sets this to true, from the link option of the no-account
        /// dialog. Once set, JoinFenrevioFromFacebook returns early and NavigateBasedOnUserStatus
        /// links Facebook after a successful sign-in.
        /// </summary>
        public readonly INC<bool> NeedsThirdPartyLinking = new NC<bool>();

        /// <summary>
        /// IsSuccessfulLogin is not reset in this class, so after a success the overlay stays up
        /// while navigation runs, even after IsLoading goes false.
        /// </summary>
        [DependsOn (nameof(IsSuccessfulLogin),
                    nameof(IsLoading))]
        public bool ShowLoadingOverlay
        {
            get {
                return IsLoading.Value || IsSuccessfulLogin.Value; }
        }

        /// <summary>
        /// The predicate reads LoginButtonEnabled, so the command cannot run while loading, with a
        /// blank password or while an email error is shown.
        /// </summary>
        [DependsOn (nameof(LoginButtonEnabled))]
        public IMvxAsyncCommand LoginToFenrevio
        {
            get {
                return new MvxAsyncCommand (DoLoginToFenrevio, () => {
                    return LoginButtonEnabled; });
            }
        }

        public IMvxAsyncCommand FacebookLoginToFenreVio
        {
            get {
                return new MvxAsyncCommand (DoFacebookLoginToFenrevio);
            }
        }

        public ICommand ShowForgotPasswordLink
        {
            get {
                return new MvxCommand (DoShowForgotPassword);
            }
        }

        public ICommand TogglePasswordVisibility
        {
            get {
                return new MvxCommand (DoTogglePasswordVisibility);
            }
        }

        public ICommand CheckEmailFormat
        {
            get {
                return new MvxCommand (DoCheckEmailFormat);
            }
        }

        public bool IsBuiltIn
        {
            get {
                return localSettings.IsBuiltIn;
            }
        }

        /// <summary>
        /// EmailError starts false, so the button can be enabled with an empty email; the format is
        /// checked only when the command runs.
        /// </summary>
        [DependsOn (
            nameof(EmailError),
            nameof(Password),
            nameof(IsLoading))]
        public bool LoginButtonEnabled
        {
            get {
                return !EmailError.Value && 
                    !string.IsNullOrWhiteSpace (Password.Value) && 
                    !IsLoading.Value;
            }
        }

        public LoginFenrevioViewModel (ILocalSettings localSettings, 
                                          IFenrevioApiService fenrevioApi, 
                                          IFenrevioLoginService fenrevioLogin,
                                          IFenrevioUserExistenceService userExistence,
                                          IThirdPartyLoginService thirdPartyLoginService) 
            : base (localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.fenrevioLogin = fenrevioLogin;
            this.userExistence = userExistence;
            ThirdPartyLoginService = thirdPartyLoginService;
        }

        /// <summary>
        /// Running the format check here sets EmailFormatValid for the pre-filled value without
        /// waiting for a user edit.
        /// </summary>
        public async Task Init (NavObject nav)
        {
            if (!string.IsNullOrEmpty (nav.UserName))
            {
                Email.Value = nav.UserName;
                DoCheckEmailFormat ();
            }
        }

        void DoShowForgotPassword ()
        {
            ShowLoginViewModel (null, ShireViewParams.ChildView<ForgotPasswordViewModel> ());
        }

        /// <summary>
        /// The checks short-circuit: if the wifi check fails, the email is not checked and
        /// IsLoading is not set.
        /// </summary>
        async Task DoLoginToFenrevio ()
        {
            if (!CheckWifiAndUpdateUI () || !CheckEmailAndUpdateUI ())
                return;

            await LoginToFenrevioAsync ();
        }

        void DoCheckEmailFormat ()
        {
            if (string.IsNullOrEmpty (Email.Value))
            {
                EmailFormatValid.Value = false;
                return;
            }
            // Either format is accepted, so the field takes an email address or a username.
            EmailFormatValid.Value = userExistence.CheckEmailFormat (Email.Value) || userExistence.CheckUsernameFormat(Email.Value);
        }

        bool CheckEmailAndUpdateUI ()
        {
            DoCheckEmailFormat ();

            EmailError.Value = !EmailFormatValid.Value;
            // IsLoading is set here only when the format is valid; LoginToFenrevioAsync clears it
            // after the result is handled.
            IsLoading.Value = EmailFormatValid.Value;

            return EmailFormatValid.Value;
        }

        /// <summary>
        /// Marked as dependent on Email and Password, so editing either field is meant to clear
        /// both error flags.
        /// </summary>
        [DependsOn (nameof(Email), 
                    nameof(Password))]
        void ClearErrors ()
        {
            EmailError.Value = false;
            PasswordError.Value = false;
        }

        async Task LoginToFenrevioAsync ()
        {
            // Only the identifier is lowercased; the password is sent exactly as typed.
            LoginResult loginStatus = await fenrevioLogin.Authenticate(Email.Value.ToLower(), Password.Value );
            await HandleLoginResults (loginStatus);
            // This runs only after HandleLoginResults returns, including any navigation it awaits.
            IsLoading.Value = false;
        }

        void LinkFacebookToExistingFenrevioAccount ()
        {
            NeedsThirdPartyLinking.Value = true;
        }
        
        private async Task JoinFenrevioFromFacebook()
        {
            // If the user chose to link an existing account, the join flow is skipped.
            if (NeedsThirdPartyLinking.Value)
                return;
            
            IsLoading.Value = true;
            
            // If the Facebook lookup throws, this empty User is kept and the join screen still
            // opens, just without pre-filled details.
            User user = new User();
            try
            {
                user = await ThirdPartyLoginService.GetUserInfoFromFacebook(user);
            }
            catch (Exception ex)
            {
                Log.Error("Api", "Error when getting user from Facebook", ex);
            }
            
            // This runs on a background task, started from the dialog's Task.Run, so navigation
            // and the IsLoading update are sent to the main thread.
            InvokeOnMainThread (() =>
            {
                ShowLoginViewModel (
                    JoinFenrevioViewModel.CreateParamatersObject (user),
                    ShireViewParams.ChildView<JoinUserDetailsViewModel> ());
                IsLoading.Value = false;
            });
        }

        async Task HandleLoginResults (LoginResult result)
        {
            
            // Results without a case here only reach the logging below and change no field.
            switch (result) {
                
                case LoginResult.SUCCESS:
                    IsSuccessfulLogin.Value = true;
                    // the account's PT settings (SmartAdjust, ActivePulse), made before the login, synced as the onboarding's login does
                    if (personalTrainingSettings != null)
                        await personalTrainingSettings.RefreshUserSettings();
                    await NavigateBasedOnUserStatus ();
                    break;

                // Both connection failures share the same message.
                case LoginResult.INVALID_URL:
                case LoginResult.ERROR_CONNECTING_TO_FENREVIO:
                    ErrorMessage.Value = Wolf.Core.Resources.AppStrings.error_logging_in;
                    ShowLoginViewModel (null, null);
                    break;

                case LoginResult.FACEBOOK_CONNECTION_ERROR:
                    ErrorMessage.Value = Wolf.Core.Resources.AppStrings.error_fb_logging_in;
                    ShowLoginViewModel (null, null);
                    break;
                    
                    // If no IDialogPresenter can be resolved, nothing is shown and the result is
                    // only logged.
                    case LoginResult.FACEBOOK_USER_DOES_NOT_EXIST:
                    InvokeOnMainThread (() =>
                    {
                        IDialogPresenter dialogPresenter;
                        if (Mvx.TryResolve(out dialogPresenter))
                        {
                            // The first callback runs on confirm, before the dialog closes, and
                            // sets the linking flag. The last callback starts the Facebook join
                            // flow on a background task.
                            var viewModelData = new ConfirmationInitializationData(
                                                AppStrings.onboarding_already_member,
                                                AppStrings.already_have_fenrevio_account,
                                                _ => 
                                                {
                                                    LinkFacebookToExistingFenrevioAccount();
                                                    return null;
                                                },
                                                false,
                                                null,
                                                AppStrings.no,
                                                AppStrings.yes,
                                                OnConfirmActionTiming.BeforeClose,
                                                () => { Task.Run(() => JoinFenrevioFromFacebook()); }
                                               );
                            dialogPresenter.ShowDialog<SimpleConfirmationDialogViewModel>(
                                null,
                                true,
                                viewModelData);
                        }
                    });
                    break;

                case LoginResult.INVALID_AUTHTOKEN:
                    ErrorMessage.Value = Wolf.Core.Resources.AppStrings.authentication_invalid_token;
                    break;

                case LoginResult.ALREADY_LOGGED_IN:
                    NavigateToDashboardViewModel ();
                    break;

                case LoginResult.CANNOT_GET_NETWORKINFO:
                    ErrorMessage.Value = Wolf.Core.Resources.AppStrings.wifi_not_found;
                    break;
                    
                    // Only the password field is flagged; ErrorMessage is left as it was.
                    case LoginResult.USER_HAS_TOO_MANY_ATTEMPTS:
                    PasswordError.Value = true;
                break;

                case LoginResult.INVALID_USERNAME:
                case LoginResult.INVALID_CREDENTIALS:
                    ErrorMessage.Value = Wolf.Core.Resources.AppStrings.invalid_login;
                    break;
            }

            // Every result except SUCCESS is logged with its enum name, including results the
            // switch does not handle.
            if (result != LoginResult.SUCCESS) {
                Log.Trace ("Api",
                    String.Format ("LoginFenrevioViewModel user unable to login: {0}",
                        result.ToString ())
                );
            }
        }

        /// <summary>
        /// Matches an already authenticated account by exact, case-sensitive username or email. It
        /// returns false when none matches or when SwitchUser throws.
        /// </summary>
        async Task<bool> SwitchToLoggedInUser (string user)
        {
            var existingUser = (await fenrevioApi.GetAuthenticatedUsers()).Find (x =>
                x.Username.Equals (user) || x.Email.Equals (user));

            if (existingUser == null)
                return false;

            try {
                await fenrevioApi.SwitchUser(existingUser.Id);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        void DoTogglePasswordVisibility ()
        {
            PasswordIsHidden.Value = !PasswordIsHidden.Value;
        }

        Task DoFacebookLoginToFenrevio ()
        {
            return DoThirdPartyLogin (ThirdPartyLoginService.LoginWithFacebook);
        }

        /// <summary>
        /// Shared by third-party sign-ins: when offline it shows the no-wifi dialog instead of
        /// calling the provider. Otherwise it clears both error flags and sets IsLoading around the
        /// provider call and the result handling.
        /// </summary>
        async Task DoThirdPartyLogin (Func<Task<LoginResult>> login)
        {
            if (!connectivity.IsConnected)
            {
                ShowLoginViewModel (null, ShireViewParams.DialogView<NoWifiDialogViewModel> (false));
                return;
            }

            EmailError.Value = PasswordError.Value = false;
            IsLoading.Value = true;

            var result = await login ();

            await HandleLoginResults (result);

            IsLoading.Value = false;
        }

        async Task NavigateBasedOnUserStatus ()
        {
            IsSuccessfulLogin.Value = true;

            User currentUser = null;

            // A failure here is logged and currentUser stays null; the steps below then treat the
            // user as not premium.
            try {
                currentUser = await User.GetMe (fenrevioApi, true, false);
            } catch (Exception e) {
                Log.Error ("Api", "Error retrieving user status", e.GetBaseException ());
            }
            
            // The link is attempted after authentication, so it applies to the account that just
            // signed in; any error is logged and navigation still goes ahead.
            if (NeedsThirdPartyLinking.Value)
            {
                try
                {
                    var facebookUser = await ThirdPartyLoginService.GetUserInfoFromFacebook(currentUser);
                    currentUser.Facebook = facebookUser.Facebook;
                    await currentUser.LinkFacebookAccount(fenrevioApi);
                }
                catch (Exception exc)
                {
                    Log.Error("Api", "Error linking User's Third Party App", exc);
                }
            }

            // If built-in, non-premium users go to membership plan
            if (!(currentUser?.Premium ?? false) && localSettings.IsBuiltIn)
            {
                ShowViewModel<MembershipPlanViewModel>(new BaseSignUpViewModel.NavObject { CameFromLoginOrJoin = true });
            }
            else
            {
                ShowBLEOnboardingOrSkip ();
            }
            // The login screen closes after either navigation path.
            DoClose ();
        }

        /// <summary>
        /// The service is disposed and set to null, so later reads of ThirdPartyLoginService return
        /// null.
        /// </summary>
        public override void Dispose ()
        {
            ThirdPartyLoginService?.Dispose ();
            ThirdPartyLoginService = null;

            base.Dispose ();
        }
    }
}
