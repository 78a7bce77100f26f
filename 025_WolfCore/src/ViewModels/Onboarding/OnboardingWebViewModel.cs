/*
 * Hosts the onboarding web page in a webview and connects it to native navigation, settings and
 * login state. A NavObject passed to Init carries a dictionary of page data and a few flags.
 * GetConfigs merges these into the configuration sent to the page, and GetData answers the same
 * flags when they are requested by URI host. The page calls back through methods exposed in
 * BuildBridge, which open another onboarding page, the payment page, legal pages or secret
 * settings, or finish onboarding and reset navigation. When there is no network, a dialog is shown
 * and the page is rebuilt through Reload once connectivity returns.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using System.Collections.Generic;
using Shire.Core.PropertyDependency.Attributes;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Shire.Core;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Shire.Core.Wifi;
using Shire.Core.Extensions;
using Wolf.Core.Analytics;
using Wolf.Core.DemoMode;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using Wolf.Core.Webview;
using MoreLinq;
using Shire.Core.ShireMvx;

namespace Wolf.Core.ViewModels.Onboarding
{
    [DependsOn(nameof(OnboardingWebViewModel.localSettings))]
    [DependsOn(nameof(OnboardingWebViewModel.BaseUrl))]
    public class OnboardingWebViewModel : OnboardingAuthViewModel
    {
        /// <summary>
        /// These strings must match the names the page's script calls; the cancel and login names
        /// are lower camel case, unlike the rest.
        /// </summary>
        public const string NavigateToPageMethodName = "NavigateToPage";
        public const string NavigateToPaymentMethodName = "NavigateToPayment";
        public const string OnboardingCompletedMethodName = "OnboardingCompleted";
        public const string ShowPrivacyPolicyMethodName = "ShowPrivacyPolicy";
        public const string ShowSecretSettingsMethodName = "ShowSecretSettings";
        public const string ShowTermsOfUseMethodName = "ShowTermsOfUse";
        public const string CancelLoginMethodName = "cancelLogin";
        public const string GoToLoginMethodName = "goToLogin";

        /// <summary>
        /// Keys written into the configuration by GetConfigs; the ShowLogin flag is sent under the
        /// isSecondaryUser key.
        /// </summary>
        public const string IsSecondaryLoginConfigName = "isSecondaryUser";
        public const string GoToPaymentConfigName = "goToPayment";
        public const string GoToSummaryConfigName = "goToSummary";
        public const string NavigatedFromName = "navigatedFrom";

        /// <summary>
        /// URI hosts answered by GetData when the base lookup does not support them; the same four
        /// are listed by GetAllSupportedKeys.
        /// </summary>
        public const string GoToPaymentKeyString = "go-to-payment";
        public const string GoToSummaryKeyString = "go-to-summary";
        public const string ShowLoginKeyString = "show-login";
        public const string NavigatedFromKeyString = "navigated-from";

        /// <summary>
        /// Data comes from the page that opened this one, and its non-null entries become config
        /// values; the flags add fixed config entries and data-key answers.
        /// </summary>
        public class NavObject : BaseWebViewViewModel.NavObject
        {
            public IDictionary<string, string> Data { get; set; }

            public bool GoToPayment { get; set; }
            public bool GoToSummary { get; set; }
            public bool ShowLogin { get; set; }
            public string NavigatedFrom { get; set; }
        }

        private IDictionary<string, string> data;

        public override int WebviewTTL => 0;

        /// <summary>
        /// Resolved from the Mvx container on every read, so a changed feature flag value is picked
        /// up the next time Url is read.
        /// </summary>
        public static string BaseUrl => Mvx.Resolve<IFeatureFlagManager>().GetString(FeatureFlags.CommonOnboardingWebViewUrl);

        /// <summary>
        /// A failed login rebuilds the page through Reload instead of leaving it in place.
        /// </summary>
        protected override Action OnLoginFailure => Reload;

        protected override string Url => !ShouldHermesOverride ? BaseUrl : HermesUrl;

        private OnboardingWebViewModel.NavObject nav;

        private readonly IBranchService branchService;
	    private readonly ISecondaryUsersService secondaryUsersService;
        private readonly IWolfAnalytics analytics;
	    private readonly IDemoModeService demoModeService;


        /// <summary>
        /// A new command is created on each read; the demo-mode task it starts is not awaited, and
        /// nothing happens when no demo service was supplied.
        /// </summary>
        public MvxCommand DoEnableDemoMode => new MvxCommand(() => demoModeService?.EnterDemoModeAsync());

        /// <summary>
        /// All four tests must pass. If ApiService is null, HasLoggedInUser compares as null, which
        /// is not equal to false, so the button stays hidden. If nav is null, the summary test
        /// passes.
        /// </summary>
        public bool ShouldShowDemoModeEntryButton =>
            (IsStrengthMirror || IsBuiltIn)
            && (demoModeService?.CanEnterDemoMode() == true)
            && ApiService?.HasLoggedInUser == false
            && nav?.GoToSummary != true;


        public OnboardingWebViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService,
            IThirdPartyLoginService thirdPartyLoginService,
            IDashboardWebviewCalls dashboardWebviewCalls,
            IFailedUploadMonitor failedUploadMonitor,
            IWolfAnalytics analytics,
            ISecondaryUsersService secondaryUsersService,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings,
	        IWebViewDataService webViewDataService,
            IDemoModeService demoModeService = null,
            IBranchService branchService = null)
            : base(localSettings, featureFlagManager, apiService, thirdPartyLoginService,
                    dashboardWebviewCalls, failedUploadMonitor, analytics, webViewUrlParameterService,webviewSettings,
                webViewDataService,demoModeService)

        {
            // RegisterChangeHandlers sits in finally so it runs once the fields are assigned;
            // Dispose undoes it with UnregisterChangeHandlers.
            try
            {
                this.branchService = branchService;
                this.secondaryUsersService = secondaryUsersService;
                this.analytics = analytics;
	            this.demoModeService = demoModeService;
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        

        public override void Dispose()
        {
            // CrossConnectivity.Current is static, so the handler added in CheckForConnection must
            // be removed here or the event would keep this instance reachable.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;

            base.Dispose();
            UnregisterChangeHandlers();
        }

        public void Init(OnboardingWebViewModel.NavObject nav)
        {
            base.Init(nav);
            // Data is copied out separately because GetConfigs merges it entry by entry, while nav
            // is kept whole for the flags and for Reload.
            data = nav?.Data;
            this.nav = nav;
        }

        
        public override Task OnViewShown()
        {
            // Connectivity is checked before the base work so the dialog and the reconnect
            // subscription are in place each time the view appears.
            CheckForConnection();

            return base.OnViewShown();
        }

        private void CheckForConnection()
        {
            // Refreshing first keeps NetworkState from reporting a stale value.
            wifiService.RefreshConnectivityState();

            if (wifiService.NetworkState != WifiNetworkState.Connected)
            {
                // Only a strength mirror that has not yet logged in gets a dialog that cannot be
                // dismissed; for example, IsStrengthMirror true with LoginSuccessful false gives
                // false.
                bool dismissable = LoginSuccessful || !IsStrengthMirror;
                ShowNoInternetConnectionDialog(new NoWifiDialogViewModel.DisplayData
                {
                    Title = AppStrings.default_no_wifi_title,
                    Description = AppStrings.default_no_wifi_description,
                    CancelButtonText = AppStrings.default_no_wifi_cancel,
                    OkButtonText = AppStrings.default_no_wifi_turn_on,
                    ShowCentered = true,
                    Dismissible = dismissable
                });

                //subscribe to connectivity changes
                Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnectivityChanged;
                // Removing before adding keeps exactly one subscription even when the view is
                // shown several times while offline.
                Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnectivityChanged;
            }
        }

        protected void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The event also fires on disconnects, so only a change to connected triggers a
            // reload.
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                Reload();
            }
        }
      

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            // Base methods are registered first; the onboarding names are then added to the same
            // bridge.
            base.BuildBridge(bridge);

            bridge.Expose(NavigateToPageMethodName, new Action<IDictionary<string,string>>(NavigateToPage));
            bridge.Expose(NavigateToPaymentMethodName, new Action<IDictionary<string,string>>(NavigateToPayment));
            bridge.Expose(OnboardingCompletedMethodName, new Action<IDictionary<string,string>>(OnboardingCompleted));
            bridge.Expose(ShowPrivacyPolicyMethodName, new Action<IDictionary<string,string>>(ShowPrivacyPolicy));
            bridge.Expose(ShowSecretSettingsMethodName, new Action<IDictionary<string,string>>(ShowSecretSettings));
            bridge.Expose(ShowTermsOfUseMethodName, new Action<IDictionary<string,string>>(ShowTermsOfUse));
            bridge.Expose(CancelLoginMethodName, new Action<IDictionary<string,string>>(CancelLogin));
        }

        public override async Task<IDictionary<string,string>> GetConfigs()
        {
            var configs = await base.GetConfigs();

            // Order decides which value wins: base configs come first, then data entries, then the
            // flags. For example, data holding goToPayment set to any text is replaced by the true
            // value when nav.GoToPayment is true.
            data?.ForEach(x=>
            {
                // Null values are skipped so they never replace a base value with null.
                if(x.Value!=null)
                    configs[x.Key] = x.Value;
            });
            if (nav?.GoToPayment == true)
            {
                configs[GoToPaymentConfigName] = WebviewParamValues.WebviewParamValue(true);
            }

            if (nav?.GoToSummary == true)
            {
                configs[GoToSummaryConfigName] = WebviewParamValues.WebviewParamValue(true);
            }

            if (nav?.ShowLogin == true)
            {
                configs[IsSecondaryLoginConfigName] = WebviewParamValues.WebviewParamValue(true);
            }

            // Sent as given here, while GetData returns the same value in lower case.
            if (!string.IsNullOrEmpty(nav?.NavigatedFrom))
            {
                configs[NavigatedFromName] = nav.NavigatedFrom;
            }

            // A null ApiService also counts as not logged in, so the token entry is removed.
            if (ApiService?.HasLoggedInUser != true)
            {
                configs.Remove("token");
            }
            else
            {
                // Overwrites any "bearerToken" already present, for example one that arrived
                // through the data dictionary.
                configs["bearerToken"] = await ApiService.GetToken();
            }

            return configs;
        }



        private void ShowPrivacyPolicy(IDictionary<string, string> obj)
        {
            // Called with false and 0 before the legal page opens, and the same is done for the
            // terms page.
            UpdateKeyboardState(false, 0);
            var privacyPolicyParams = new CloseableWebViewViewModel.NavObject
            {
                LogTag = "Settings",
                Url = featureFlagManager.GetString(FeatureFlags.WolfPrivacyPolicyWebViewUrl)
            };

            ShowViewModel<CloseableWebViewViewModel>(privacyPolicyParams);
        }

        private void ShowSecretSettings(IDictionary<string, string> obj)
        {
            ShowViewModel<SecretSettingsViewModel>();
        }

        private void ShowTermsOfUse(IDictionary<string, string> obj)
        {
            UpdateKeyboardState(false, 0);
            var termsOfUseParams = new CloseableWebViewViewModel.NavObject
            {
                LogTag = "Settings",
                Url = featureFlagManager.GetString(FeatureFlags.WolfTermsOfUseWebViewUrl)
            };

            ShowViewModel<CloseableWebViewViewModel>(termsOfUseParams);
        }

        private void NavigateToPayment(IDictionary<string, string> obj)
        {
            // The dictionary the script sent becomes the new screen's Data, so its non-null
            // entries come back as that screen's configs.
            ShowViewModel<OnboardingEmbeddedPaymentViewModel>(BuildNavObjectForPage(obj));
        }

        private void NavigateToPage(IDictionary<string, string> obj)
        {
            // Opens a fresh instance of this same view model, not a navigation inside the current
            // webview.
            ShowViewModel<OnboardingWebViewModel>(BuildNavObjectForPage(obj));
        }

        private void CancelLogin(IDictionary<string, string> obj)
        {
            DoClose();
        }

        /// <summary>
        /// Only Data is set, so the new page starts with every flag false and NavigatedFrom null;
        /// flags from the current nav are not carried over.
        /// </summary>
        private static OnboardingWebViewModel.NavObject BuildNavObjectForPage(IDictionary<string, string> obj)
        {
            var navObj = new OnboardingWebViewModel.NavObject
            {
                Data = obj,
            };
            
            return navObj;

        }

        protected void Reload()
        {
            // The new instance is shown with the same nav before this one closes, so its data and
            // flags survive the rebuild.
            ShowViewModel<OnboardingWebViewModel>(nav);
            Close(this);
        }

        /// <summary>
        /// Completion is recorded for the current user and sent to analytics before the webview
        /// cache is touched.
        /// </summary>
        protected virtual void OnboardingCompleted(IDictionary<string, string> obj)
        {
            trackingService.SetCompletedOnboarding(ApiService.CurrentlyAuthenticatedUserId);
            analytics?.TutorialCompleted();

            // Clearing and flushing the webview store run on the main thread; the navigation work
            // then starts on a worker without being awaited.
            InvokeOnMainThread(() =>
            {
                webviewHolderFactory.WebviewHolderStore.ClearWebViewCache();
                webviewHolderFactory.WebviewHolderStore.FlushAll();
            });
            _ = Task.Run(CheckSecondaryUsersAndNavigate);
        }

        /// <summary>
        /// For built-in devices outside a club console, the linkage result is stored in local
        /// settings before navigation is reset, so the reset happens after that value is saved.
        /// </summary>
        protected async Task CheckSecondaryUsersAndNavigate()
        {
            if (deviceInfo.IsBuiltIn && !currentConsoleService.IsBuiltinClub)
	        {
                localSettings.IsAllAuthenticatedUsersLinked = await secondaryUsersService.IsAllAuthenticatedUsersLinked();
            }

            HardResetNavigation();
        }

        protected override Task PostLoginSuccess()
        {
            // After login every stored webview holder is flushed; the embedded payment subclass
            // leaves this out.
            webviewHolderFactory.WebviewHolderStore.FlushAll();
            return Task.CompletedTask;
        }

        public override Task<string> GetData(Uri uri)
        {
            string returnValue;

            // The base lookup is waited on synchronously; the result is always wrapped in an
            // already completed task.
            try
            {
                var task = base.GetData(uri);
                task.Wait();

                returnValue = task.Result;
            }
            catch (KeyNotSupportedException ex)
            {
                // When the base call raises KeyNotSupportedException, the URI host is matched
                // against this class's four keys; any other host raises the exception again.
                switch (uri.Host)
                {
                    case GoToPaymentKeyString:
                        // With nav null or the flag unset, the false parameter value is returned
                        // rather than an error.
                        returnValue = WebviewParamValues.WebviewParamValue(nav?.GoToPayment == true);
                        break;
                    case GoToSummaryKeyString:
                        returnValue = WebviewParamValues.WebviewParamValue(nav?.GoToSummary == true);
                        break;
                    case ShowLoginKeyString:
                        returnValue = WebviewParamValues.WebviewParamValue(nav?.ShowLogin == true);
                        break;
                    case NavigatedFromKeyString:
                        // Returns null when NavigatedFrom is unset; otherwise the value is
                        // lowercased.
                        returnValue = nav?.NavigatedFrom?.ToLowerInvariant();
                        break;
                    default:
                        throw ex;
                }
            }

            return Task.FromResult(returnValue);
        }

        public override string[] GetAllSupportedKeys()
        {
            var baseKeys = base.GetAllSupportedKeys();
            // Adds this class's four data keys after the base keys; the list must match the cases
            // handled in GetData.
            return baseKeys.Concat(new []
            {
                GoToPaymentKeyString,
                GoToSummaryKeyString,
                ShowLoginKeyString,
                NavigatedFromKeyString,
            }).ToArray();
        }

    }

}
