/*
 * Runs the native side of a web-based onboarding login page. The page calls methods exposed on the
 * JavaScript bridge. SetAuthCredentials turns page-supplied tokens into an API login, waits for
 * feature-flag sync, refreshes trainer settings, and then runs the subclass's PostLoginSuccess or
 * shows an error dialog through PostLoginFailure. The Facebook, Apple, Auth0 and VelleNia flows
 * run through the third-party login service and answer by calling named page handlers with flat
 * string dictionaries. The page reads login and demo-mode state by requesting URIs on the
 * onboarding scheme, which GetData serves while the instance is registered as a data provider.
 * LoginActive is shared state: it is reset when the view is shown, set while a credential login
 * runs, and cleared after API login or on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Refit;
using Shire.Core.LaunchDarkly;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Shire.Core.Util;
using Shire.Core.Util.Apple;
using Shire.Core.Util.Auth0;
using Wolf.Core.Analytics;
using Wolf.Core.DemoMode;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.TimeZone;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Services.WebView;
using Wolf.Core.Util;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.Webview;

namespace Wolf.Core.ViewModels.Onboarding
{
    /// <summary>
    /// Subclasses supply PostLoginSuccess and may override the failure action, the timeout, the
    /// Auth0 setup and the data keys. The constructor registers with the data service, and Dispose
    /// must run to undo that registration.
    /// </summary>
    public abstract class OnboardingAuthViewModel : BaseOnboardingViewModel, IWebViewDataProvider
    {
        /// <summary>
        /// Bridge method names are the contract with the page's script, so renaming any of them
        /// breaks the matching call on the page side.
        /// </summary>
        public const string SetAuthCredentialsMethodName = "SetAuthCredentials";

        /// <summary>The scheme of the page's data requests ("onboarding://login-active").</summary>
        public const string SchemeString = "onboarding";

        public const string GetFacebookProfileInfoMethodName = "GetFacebookProfileInfo";
        public const string SetFacebookProfileInfoMethodName = "SetFacebookProfileInfo";
        public const string CancelFacebookProfileInfoMethodName = "CancelFacebookProfileInfo";
        public const string LoginWithVelleNiaMethodName = "LoginWithVelleNia";
        /// <summary>
        /// Success and cancel share one page handler for each provider, and here for VelleNia. The
        /// page tells them apart by whether the serialized response carries an Error value.
        /// </summary>
        public const string SetVelleNiaResponseMethodName = "PFLoginResponse";
        public const string CancelVelleNiaMethodName = "PFLoginResponse";
        public const string LoginWithAppleMethodName = "LoginWithApple";
        public const string SetAppleResponseMethodName = "AppleLoginResponse";
        public const string CancelAppleMethodName = "AppleLoginResponse";
        public const string LoginWithAuth0MethodName = "LoginWithAuth0";
        public const string SetAuth0ResponseMethodName = "Auth0LoginResponse";
        public const string CancelAuth0MethodName = "Auth0LoginResponse";

        /// <summary>
        /// These keys are added to the page configuration by GetConfigs.
        /// </summary>
        public const string CockatooBaseConfigName = "cockatooBaseUrl";
        public const string SignInWithAppleEnabledConfigName = "signInWithAppleEnabled";
        public const string StrengthMirrorDeviceSerial = "strength-mirror-device-serial-number";

        public const string CockatooGatewayPath = "cockatoo/";

        /// <summary>
        /// Each key is the host part of an onboarding-scheme URI. GetData switches on these keys,
        /// and GetAllSupportedKeys lists the same four, so both must change together.
        /// </summary>
        public const string LoginActiveKeyString = "login-active";
        public const string LoginSuccessfulKeyString = "login-successful";
        public const string LoginWithAppleEnabledKeyString = "login-with-apple-enabled";
        public const string IsInDemoModeKeyString = "is-in-demo-mode";

        readonly IWebViewDataService webViewDataService;
        readonly IDemoModeService demoModeService;

        [DependsOn(nameof(Analytics))]
        IWolfAnalytics WolfAnalytics { get; }
        [DependsOn(nameof(Analytics))]
        public IThirdPartyLoginService ThirdPartyLoginService { get; private set; }

        [DependsOn(nameof(LoginActive), nameof(LoginSuccessful), nameof(ThirdPartyLoginService), nameof(demoModeService))]
        public string Scheme => SchemeString;

        /// <summary>
        /// True while a credential login is running. HandleSetAuthCredentials ignores calls that
        /// arrive while it is set.
        /// </summary>
        protected bool LoginActive { get; set; }
        protected bool LoginSuccessful { get; set; }
        protected abstract Task PostLoginSuccess();
        /// <summary>
        /// By default, confirming the failure dialog closes the view.
        /// </summary>
        protected virtual Action OnLoginFailure => DoClose;
        /// <summary>
        /// Five minutes, which is 300 seconds. Subclasses may override it.
        /// </summary>
        protected virtual double TimeoutSeconds => TimeSpan.FromMinutes(5).TotalSeconds;

        protected virtual bool ShouldDemoModeScreensaverShow => true;

        protected OnboardingAuthViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService,
            IThirdPartyLoginService thirdPartyLoginService,
            IDashboardWebviewCalls dashboardWebviewCalls,
            IFailedUploadMonitor failedUploadMonitor,
            IWolfAnalytics analytics,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings,
            IWebViewDataService webViewDataService,
            IDemoModeService demoModeService = null
        ) : base(localSettings, featureFlagManager, apiService, dashboardWebviewCalls, failedUploadMonitor, webViewUrlParameterService, webviewSettings)
        {
            // The registration lets page requests on the onboarding scheme reach GetData. It is
            // undone in Dispose.
            this.webViewDataService = webViewDataService;
            webViewDataService.RegisterProvider(this);
            ThirdPartyLoginService = thirdPartyLoginService;
            WolfAnalytics = analytics;
            // The demo-mode service is optional. Every read of it falls back to false when it is
            // null.
            this.demoModeService = demoModeService;

            // This runs only after the services are assigned.
            RegisterChangeHandlers();
        }

        #region view lifecycle
        /// <summary>
        /// The flags are cleared every time the view appears, so a new attempt is never blocked by
        /// an earlier login.
        /// </summary>
        public override Task OnViewShown()
        {
            LoginActive = false;
            LoginSuccessful = false;

            return base.OnViewShown();
        }

        /// <summary>
        /// The login service is nulled after disposal. After that, GetData reports Apple login as
        /// disabled and GetConfigs skips the Apple flag.
        /// </summary>
        public override void Dispose()
        {
            webViewDataService.UnregisterProvider(this);
            ThirdPartyLoginService?.Dispose();
            ThirdPartyLoginService = null;
            base.Dispose();

            UnregisterChangeHandlers();
        }
        #endregion view lifecycle


        public override void BuildBridge(IJavascriptBridge bridge)
        {
            // The base bridge methods are registered first. The five login entry points below are
            // then added by name.
            base.BuildBridge(bridge);

            bridge.ExposeTask(SetAuthCredentialsMethodName, HandleSetAuthCredentials);
            bridge.ExposeTask(GetFacebookProfileInfoMethodName, HandleGetFacebookProfileInfo);
            bridge.ExposeTask(LoginWithVelleNiaMethodName, HandleLoginWithVelleNia);
            bridge.ExposeTask(LoginWithAppleMethodName, HandleLoginWithApple);
            bridge.ExposeTask(LoginWithAuth0MethodName, HandleLoginWithAuth0);
        }

        /// <summary>
        /// Starts from the base configuration dictionary and adds or overwrites entries only when
        /// their source is available.
        /// </summary>
        public async override Task<IDictionary<string, string>> GetConfigs()
        {
            var updates = await base.GetConfigs();

            if (ApiService != null)
            {
                // The gateway base URL is joined to "cockatoo/" with no separator, so the base
                // value has to end with a slash for the path to be well formed.
                updates[CockatooBaseConfigName] = $"{ApiService.Environment.BaseGatewayAPIUrl}{CockatooGatewayPath}";
            }

            if (ThirdPartyLoginService != null)
            {
                updates[SignInWithAppleEnabledConfigName] =
                    ThirdPartyLoginService.IsLoginWithAppleEnabled.WebviewParamValue();
            }

            if(IsStrengthMirror)
            {
                // The serial number is sent only on strength-mirror devices.
                updates[StrengthMirrorDeviceSerial] = deviceInfo.StrengthMirrorSerialNumber;
            }

            return updates;
        }
        
        /// <summary>
        /// Reads bearerToken, refreshToken and expiresIn from the page. A missing key or a
        /// non-numeric expiresIn throws before the inner try. The outer catch then reports
        /// LoginResult.Other.
        /// </summary>
        protected async Task HandleSetAuthCredentials(IDictionary<string, string> parameters)
        {
            try
            {
                // This guard drops repeated calls while a login is already in progress.
                if (!LoginActive)
                {
                    LoginActive = true;

                    if(!LoginSuccessful)
                    {
                        // Token type is fixed to Bearer. ExpiresIn must parse as an int.
                        var token = new AuthToken
                        {
                            TokenType = "Bearer",
                            AccessToken = parameters["bearerToken"],
                            RefreshToken = parameters["refreshToken"],
                            ExpiresIn = int.Parse(parameters["expiresIn"])
                        };

                        try
                        {
                            Log.Trace("Onboarding", "User logged in, adding user to API service");

                            if(WolfAnalytics != null)
                            {
                                // The null chain makes this true unless the console is positively
                                // known to be a club unit. A missing console or missing info
                                // therefore leaves anonymous identification on.
                                WolfAnalytics.ShouldIdentifyAnonymousUser = currentConsoleService?.Console?.ConsoleInfo?.IsClubUnit != true;
                            }

                            var result = await ApiService.LoginWithFenrevioToken(token);

                            // if login successful then proceed to post login process
                            if (result == LoginResult.Ok)
                            {
                                // The time zone is set before the flag wait. Any exception from it
                                // is caught below and reported as a network error.
                                await SetTimeZoneInfo();

                                // ensure that we have the latest values from server before assuming results
                                LoginActive = false;
                                // Waits for the first sync status other than NotStarted. A Failed
                                // status is shown to the user as a timeout, while any other status
                                // continues the login.
                                LaunchDarklySyncState syncState = await featureFlagManager.UserSynced
                                .Where(result => result.Status != LaunchDarklySyncStatus.NotStarted)
                                .FirstAsync();

                                // ensure that we notify user of misconfigured environment
                                if (syncState.Status == LaunchDarklySyncStatus.Failed)
                                {
                                    PostLoginFailure(LoginResult.Timeout);
                                    return;
                                }

                                // sync up PT user settings
                                if (personalTrainingSettings != null)
                                {
                                    await personalTrainingSettings.RefreshUserSettings();
                                }

                                await PostLoginSuccess();
                            }
                            else // otherwise handle login failure
                            {
                                // Non-Ok results such as DeviceTypeNotAuthorized are passed
                                // through, so PostLoginFailure can pick a specific message.
                                PostLoginFailure(result);
                            }
                        }
                        catch (ApiException apiException) when (apiException.StatusCode == HttpStatusCode.ServiceUnavailable)
                        {
                            Log.Error("Onboarding", $"Refit exception during login: {apiException.Message}", apiException);
                            PostLoginFailure(LoginResult.NetworkError, message: AppStrings.onboarding_server_over_capacity_error);
                        }
                        catch (TimeoutException tex)
                        {
                            Log.Error("Onboarding", "Timeout exception during login", tex);
                            PostLoginFailure(LoginResult.Timeout);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Onboarding", "HandleSetAuthCredentials - error logging in", ex);
                            PostLoginFailure(LoginResult.NetworkError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Onboarding", "HandleSetAuthCredentials - error from web", ex);
                PostLoginFailure(LoginResult.Other);
            }
        }

        /// <summary>
        /// A Facebook access token has to be generated and cached before the profile lookup. Either
        /// step failing ends in CancelFacebookProfileInfo.
        /// </summary>
        async Task HandleGetFacebookProfileInfo(IDictionary<string, string> obj)
        {
            try
            {
                bool generated = await ThirdPartyLoginService.GenerateAndCacheFacebookAccessToken();

                if (!generated)
                {
                    Log.Error(Tag, $"Unable to get Facebook Access token.");
                    CancelFacebookProfileInfo();

                    return;
                }

                User user = await ThirdPartyLoginService.GetUserInfoFromFacebook(new User());

                // Both the access token (User.Facebook) and the Facebook id must be non-blank,
                // because the page receives them as accessToken and id.
                if (string.IsNullOrWhiteSpace(user?.Facebook) || string.IsNullOrWhiteSpace(user?.FacebookId))
                {
                    Log.Error(Tag, "Error getting Facebook user information, facebook accessToken or userId null or empty.");
                    CancelFacebookProfileInfo();
                    return;
                }

                SetFacebookProfileInfo(user);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, $"Exception thrown getting Facebook user information: {ex.GetBaseException()}");
                CancelFacebookProfileInfo();
            }
        }

        void SetFacebookProfileInfo(User user)
        {
            if (user == null)
            {
                CancelFacebookProfileInfo();
                return;
            }

            // Birthday uses the short date pattern. Birthday, email and gender become empty
            // strings when absent, and gender is lowercased.
            Bridge.Call(SetFacebookProfileInfoMethodName, new Dictionary<string, string>
            {
                ["birthday"] = user.Birthday?.ToString("d") ?? string.Empty,
                ["email"] = user.Email ?? string.Empty,
                ["name"] = user.FullName,
                ["gender"] = user.Gender?.ToLower() ?? string.Empty,
                ["id"] = user.FacebookId,
                ["accessToken"] = user.Facebook
            });
        }

        void CancelFacebookProfileInfo()
        {
            // Cancel sends an empty dictionary, so the page gets no error detail for Facebook.
            Bridge.Call(CancelFacebookProfileInfoMethodName, new Dictionary<string, string>());
        }

        async Task HandleLoginWithVelleNia(IDictionary<string, string> obj)
        {
            // This path reuses the Auth0 flow with the "VelleNia" config. Replies go to the
            // PF handler names chosen in SetAuth0Response and CancelAuth0.
            await HandleLoginWithAuth0(obj, "VelleNia");
        }

        async Task HandleLoginWithApple(IDictionary<string, string> obj)
        {
            try
            {
                // A response without a user identifier counts as failure. The response, with
                // whatever Error it holds, is forwarded to the cancel handler.
                var response = await ThirdPartyLoginService.LoginWithApple();

                if (string.IsNullOrWhiteSpace(response?.User))
                {
                    Log.Error(Tag, "Failed to get Apple user identifier: " + (response?.Error ?? "No response error"));
                    CancelLoginWithApple(response);
                    return;
                }

                SetLoginWithAppleResponse(response);
            }
            catch(Exception ex)
            {
                Log.Error(Tag, nameof(HandleLoginWithApple), ex);
                // Exceptions are reported with a fixed message rather than the exception text.
                CancelLoginWithApple("Authorization failed");
            }
        }

        void SetLoginWithAppleResponse(AppleResponse response)
        {
            if(response == null)
            {
                CancelLoginWithApple();
                return;
            }

            // A JSON round trip turns the response's properties into a flat string dictionary
            // keyed by their JSON names, which is what Bridge.Call accepts.
            var cleaned = JsonConvert.SerializeObject(response);
            var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(cleaned);

            Bridge.Call(SetAppleResponseMethodName, dict);
        }

        void CancelLoginWithApple(string error)
        {
            CancelLoginWithApple(new AppleResponse { Error = error });
        }

        /// <summary>
        /// With no response, the page still receives an Error of "Unexpected error".
        /// </summary>
        void CancelLoginWithApple(AppleResponse response = null)
        {
            response ??= new AppleResponse { Error = "Unexpected error" };
            var cleaned = JsonConvert.SerializeObject(response);
            var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(cleaned);

            Bridge.Call(CancelAppleMethodName, dict);
        }

        /// <summary>
        /// If the API environment is not an IWolfEnvironment, the overload gets null and returns
        /// null.
        /// </summary>
        protected virtual Auth0InitializationData Auth0InitializationData(string auth0Config)
        {
            var environment = ApiService.Environment as IWolfEnvironment;
            return Auth0InitializationData(environment, auth0Config);
        }

        /// <summary>
        /// Builds login settings from the named Auth0 config entry. Returns null when there is no
        /// environment or the entry is null.
        /// </summary>
        protected virtual Auth0InitializationData Auth0InitializationData(IWolfEnvironment environment, string auth0Config)
        {
            var config = environment?.Auth0Configs[auth0Config];

            if (config == null)
            {
                return null;
            }

            var initData = new Auth0InitializationData(config.domain, config.clientId, config.scope);
            // ExtraParameters carries only the non-empty fields. With audience set and selectedTab
            // empty, the object holds only audience. With both empty, ExtraParameters is left
            // unassigned.
            if (!string.IsNullOrEmpty(config.audience) && !string.IsNullOrEmpty(config.selectedTab))
                initData.ExtraParameters = new { audience = config.audience, selectedTab = config.selectedTab };
            else if (!string.IsNullOrEmpty(config.audience))
                initData.ExtraParameters = new { audience = config.audience };
            else if (!string.IsNullOrEmpty(config.selectedTab))
                initData.ExtraParameters = new { selectedTab = config.selectedTab };

            return initData;
        }

        async Task HandleLoginWithAuth0(IDictionary<string, string> obj)
        {
            // Only the exact string "true" for signUp selects the sign-up config. Anything else,
            // or no key at all, uses Auth0Login.
            if (obj.ContainsKey("signUp") && obj["signUp"] == "true")
            {
                await HandleLoginWithAuth0(obj, "Auth0SignUp");
            }
            else
            {
                await HandleLoginWithAuth0(obj, "Auth0Login");
            }
        }

        /// <summary>
        /// The dictionary from the page is not read here. The config name alone decides the login
        /// settings and which page handler gets the reply.
        /// </summary>
        async Task HandleLoginWithAuth0(IDictionary<string, string> obj, string auth0Config)
        {
            try
            {
                // The config name also travels with any error, so replies for VelleNia still go to
                // the PF handler.
                var response = await ThirdPartyLoginService.LoginWithAuth0(Auth0InitializationData(auth0Config));

                if (string.IsNullOrWhiteSpace(response?.AccessToken))
                {
                    Log.Error(Tag, $"Failed to get {auth0Config} access token.");
                    CancelAuth0(auth0Config, "Failed to get access token");
                    return;
                }

                SetAuth0Response(auth0Config, response);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, $"{nameof(HandleLoginWithAuth0)}: {auth0Config}", ex);
                CancelAuth0(auth0Config, "Login failed");
            }
        }

        void SetAuth0Response(string auth0Config, Auth0Response response)
        {
            if (response == null)
            {
                CancelAuth0(auth0Config, "Unexpected response");
                return;
            }

            // VelleNia replies go to PFLoginResponse, and every other config goes to
            // Auth0LoginResponse.
            var responseHandler = auth0Config == "VelleNia" ? SetVelleNiaResponseMethodName : SetAuth0ResponseMethodName;

            var cleaned = JsonConvert.SerializeObject(response);
            var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(cleaned);

            Bridge.Call(responseHandler, dict);
        }

        /// <summary>
        /// A null error still serializes an Auth0Response, so the page always receives a
        /// dictionary.
        /// </summary>
        void CancelAuth0(string auth0Config, string error = null)
        {
            CancelAuth0(auth0Config, new Auth0Response { Error = error });
        }

        void CancelAuth0(string auth0Config, Auth0Response response)
        {
            var cleaned = JsonConvert.SerializeObject(response);
            var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(cleaned);

            var responseHandler = auth0Config == "VelleNia" ? CancelVelleNiaMethodName : CancelAuth0MethodName;

            Bridge.Call(responseHandler, dict);
        }

        public virtual Task<string> GetData(Uri uri)
        {
            var key = uri.Host;
            string data;

            switch (key)
            {
                case LoginActiveKeyString:
                    data = LoginActive.WebviewParamValue();
                    break;

                case LoginSuccessfulKeyString:
                    data = LoginSuccessful.WebviewParamValue();
                    break;

                case LoginWithAppleEnabledKeyString:
                    // The null-conditional covers the whole chain. A null login service yields
                    // null, and the expression then falls back to the false value.
                    data = ThirdPartyLoginService?.IsLoginWithAppleEnabled.WebviewParamValue() ?? false.WebviewParamValue();
                    break;

                case IsInDemoModeKeyString:
                    data = (demoModeService?.IsInDemoMode ?? false).WebviewParamValue();
                    break;

                default:
                    throw new KeyNotSupportedException("Onboarding did not recognize key " + uri.OriginalString);
            }

            return Task.FromResult(data);
        }

        public virtual string[] GetAllSupportedKeys()
        {
            return new[] { LoginActiveKeyString, LoginSuccessfulKeyString, LoginWithAppleEnabledKeyString, IsInDemoModeKeyString };
        }

        /// <summary>
        /// Does nothing unless a time zone service is registered. The user profile is fetched
        /// either way, but the device time zone changes only on built-in devices.
        /// </summary>
        async Task SetTimeZoneInfo()
        {
            if(Mvx.TryResolve<ITimeZoneService>(out var timeZoneService))
            {
                var user = await User.GetMe(ApiService);
                if(deviceInfo.IsBuiltIn)
                {
                    // The user's Timezone string fills both the id and the name, with an offset of
                    // 0.
                    await timeZoneService.SetTimeZoneAsync(new AvailableTimeZone(TimeZoneTypes.Custom, user.Timezone, user.Timezone, 0));
                }
            }
        }

        /// <summary>
        /// Clears held webviews except the dashboard URL and the four workout URLs read from
        /// feature flags. Those stay loaded.
        /// </summary>
        protected void FlushNonPreloadedWebviews()
        {
            // The dashboard URL is chosen by GetWallEUrlWhenNeed from the two dashboard flags.
            webviewHolderFactory.WebviewHolderStore.FlushAllExcluding(
                MainToolbarViewModel.GetWallEUrlWhenNeed(featureFlagManager, FeatureFlags.WallEDashboardUrl, FeatureFlags.WolfDashboardWebviewUrl),
                featureFlagManager.GetString(FeatureFlags.WolfWorkoutsWebviewUrl),
                featureFlagManager.GetString(FeatureFlags.WolfWorkoutWebViewDefaultUrl),
                featureFlagManager.GetString(FeatureFlags.WolfWorkoutWebViewDefaultUrlTest),
                featureFlagManager.GetString(FeatureFlags.WolfWorkoutWebViewDefaultUrlDev)
            );
        }

        /// <summary>
        /// Blank arguments fall back to the generic login error title, the try-again message and
        /// OK.
        /// </summary>
        protected void PostLoginFailure(LoginResult loginResult, string title = null, string message = null, string confirmText = null)
        {
            title = string.IsNullOrWhiteSpace(title) ? AppStrings.onboarding_login_error : title;
            message = string.IsNullOrWhiteSpace(message) ? AppStrings.onboarding_try_again : message;
            confirmText = string.IsNullOrWhiteSpace(confirmText) ? AppStrings.ok : confirmText;

            //Need specific message for unsupporteds
            if(loginResult == LoginResult.DeviceTypeNotAuthorized)
            {
                // For an unsupported device type, this text replaces even a title or message the
                // caller passed in.
                title = AppStrings.login_error_subscription_type_not_supported_title;
                message = AppStrings.login_error_subscription_type_not_supported_body;
            }

            // The empty cancel text leaves a single confirm button, which runs OnLoginFailure.
            this.ShowSimpleConfirmationDialog(
                title: title,
                message: message,
                onConfirm: OnLoginFailure,
                cancelButtonText: string.Empty,
                confirmButtonText: confirmText
            );

            // Clearing the flag lets the next SetAuthCredentials call from the page start a new
            // attempt.
            LoginActive = false;
        }
    }
}
