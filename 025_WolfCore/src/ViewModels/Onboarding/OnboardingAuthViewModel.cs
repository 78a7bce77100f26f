/*
 * Adds login and Facebook profile handling to the onboarding web page through a JavaScript bridge.
 * SetAuthCredentials takes tokens from the page, logs in to the API, flushes the web view store
 * and then hands off to the subclass's PostLoginSuccess; failures show a dialog through
 * PostLoginFailure. GetFacebookProfileInfo fetches a Facebook token and user on a background task
 * and answers the page with either SetFacebookProfileInfo or CancelFacebookProfileInfo. Two flags
 * guard the login: loginActive blocks overlapping attempts and loginSuccessful blocks repeats
 * after a success; both reset each time the view is shown.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Refit;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.InAppPurchase;

namespace Wolf.Core.ViewModels.Onboarding
{
    public abstract class OnboardingAuthViewModel : BaseOnboardingViewModel
    {
        private IInAppPurchaseService iapService;
        private IBleConsoleService bleConsoleService;
 
        private bool loginActive;
        private bool loginSuccessful;

        public IThirdPartyLoginService ThirdPartyLoginService { get; private set; }
        protected OnboardingAuthViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService apiService, IInAppPurchaseService iapService, IBleConsoleService bleConsoleService, IThirdPartyLoginService thirdPartyLoginService) : base(localSettings, featureFlagManager, apiService)
        {
            this.iapService = iapService;
            this.bleConsoleService = bleConsoleService;
            ThirdPartyLoginService = thirdPartyLoginService;
        }

        public override Task OnViewShown()
        {
            // Resetting both flags lets a returning view accept a fresh login attempt.
            loginActive = false;
            loginSuccessful = false;
            return base.OnViewShown();
        }

        public override void Dispose()
        {
            // Disposes the login service and clears the references, so handlers running after
            // disposal find these members null.
            ThirdPartyLoginService?.Dispose();
            ThirdPartyLoginService = null;
            bleConsoleService = null;
            iapService = null;
            base.Dispose();
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            // The casts give each method group a concrete delegate type so it can be exposed under
            // the JavaScript name.
            Bridge.Expose("SetAuthCredentials", (System.Action<IDictionary<string, string>>)HandleSetAuthCredentials);
            Bridge.Expose("GetFacebookProfileInfo", (System.Action<IDictionary<string, string>>)HandleGetFacebookProfileInfo);
        }

        protected async void HandleSetAuthCredentials(IDictionary<string, string> parameters)
        {
            // Drops the call while another attempt is still running.
            if (loginActive)
            {
                return;
            }

            loginActive = true;
            // After a success, later calls stop here and leave loginActive set until the view is
            // shown again.
            if (loginSuccessful)
            {
                return;
            }

            // The page must supply bearerToken, refreshToken and expiresIn; expiresIn is parsed as
            // an int.
            var authToken = new AuthToken
            {
                TokenType = "Bearer",
                AccessToken = parameters["bearerToken"],
                RefreshToken = parameters["refreshToken"],
                ExpiresIn = int.Parse(parameters["expiresIn"])
            };
            try
            {
                Log.Trace(Tag, "User logged in, adding user to API service");
                var loginResult = await ApiService.LoginWithFenrevioToken(authToken);
                if (loginResult == LoginResult.Success)
                {
                    // Flags are updated before the awaits below, so a repeat call arriving during
                    // PostLoginSuccess returns at the loginSuccessful check.
                    loginSuccessful = true;
                    loginActive = false;
                    webViewStore.FlushAll();
                    await PostLoginSuccess();

                }
                else
                {
                    PostLoginFailure(loginResult);
                }
            }
            catch (ApiException apiException) when (apiException.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
            {
                Log.Error(Tag, $"Refit exception during login: {apiException.Message}", apiException);
                PostLoginFailure(LoginResult.Failed, null, AppStrings.onboarding_server_over_capacity_error);
            }
            catch (System.Exception ex)
            {
                Log.Error(Tag, $"{nameof(HandleSetAuthCredentials)} - error logging in", ex);
                PostLoginFailure(LoginResult.Failed);
            }
        }

        protected abstract Task PostLoginSuccess();

        /// <summary>
        /// Handle the attempt to grab the facebook profile information.
        /// </summary>
        /// <param name="obj">parameters.</param>
        private void HandleGetFacebookProfileInfo(IDictionary<string, string> obj)
        {
            // Runs on a thread-pool task, so the bridge calls below are made from that thread
            // rather than the caller's.
            Task.Run(async () =>
           {
               try
               {
                   var facebookAccessObtained = await ThirdPartyLoginService.GenerateAndCacheFacebookAccessToken();

                   // Without a cached Facebook token the page is told to cancel and no user lookup
                   // is made.
                   if (!facebookAccessObtained)
                   {
                       Log.Error(Tag, "Unable to get Facebook Access token.");
                       CancelFacebookProfileInfo();
                       return;
                   }

                   var user = await ThirdPartyLoginService.GetUserInfoFromFacebook(new User());


                   // Both the access token (Facebook) and FacebookId must be non-blank; either one
                   // missing cancels.
                   if (string.IsNullOrWhiteSpace(user?.Facebook) || string.IsNullOrWhiteSpace(user?.FacebookId))
                   {
                       Log.Error(Tag, "Error getting Facebook user information, facebook accessToken or userId null or empty.");
                       CancelFacebookProfileInfo();
                       return;
                   }

                   SetFacebookProfileInfo(user);
               }
               catch (System.Exception ex)
               {
                   // Each exception inside the task, including one from SetFacebookProfileInfo,
                   // ends in a cancel so the page still receives a reply.
                   Log.Error(Tag, $"Exception thrown getting Facebook user information: {ex.GetBaseException()}");
                   CancelFacebookProfileInfo();
               }
           });
        }

        private void SetFacebookProfileInfo(User user)
        {
            if (user == null)
            {
                CancelFacebookProfileInfo();
                return;
            }

            // Optional fields become empty strings; birthday uses the short date pattern ("d") of
            // the current culture and gender is lowercased.
            Bridge.Call("SetFacebookProfileInfo", new Dictionary<string, string>
            {
                { "birthday", user.Birthday?.ToString("d") ?? string.Empty },
                { "email", user.Email ?? string.Empty},
                { "name", user.FullName},
                { "gender", user.Gender?.ToLower() ?? string.Empty},
                { "id", user.FacebookId },
                { "accessToken", user.Facebook }
            });
        }
        private void CancelFacebookProfileInfo()
        {
            Bridge.Call("CancelFacebookProfileInfo", new Dictionary<string, string>());
        }


        protected void PostLoginFailure(LoginResult loginResult, string title = null, string message = null, string confirmText = null)
        {
            // Blank or null arguments fall back to generic login error, try-again and OK texts.
            title = string.IsNullOrWhiteSpace(title) ? AppStrings.onboarding_login_error : title;
            message = string.IsNullOrWhiteSpace(message) ? AppStrings.onboarding_try_again : message;
            confirmText = string.IsNullOrWhiteSpace(confirmText) ? AppStrings.ok : confirmText;

            // This result replaces the title and message even when the caller passed its own, but
            // keeps the confirm text.
            if (loginResult == LoginResult.LoginResultSubscriptionTypeNotSupported)
            {
                title = AppStrings.login_error_subscription_type_not_supported_title;
                message = AppStrings.login_error_subscription_type_not_supported_body;
            }

            // Confirming the dialog runs DoClose.
            this.ShowSimpleConfirmationDialog(title, message, DoClose, confirmText: confirmText);
            // Clearing the flag lets the user retry; the flag is cleared without waiting for the
            // dialog to be answered.
            loginActive = false;
        }
    }
}
