/*
 * Hosts a web-based feed page in a web view and connects it to native screens through a JavaScript
 * bridge. Each time the view is shown, the page is preloaded in a web view store with the login
 * token, user id, platform and gateway URL. After the first finished navigation, the same values
 * are sent to the page's setup function. The page calls back with month changes, which set the
 * toolbar title, and with selected items, which lead to the pre-workout screen, a log screen or an
 * app link. A flag lets one selection through at a time; it is cleared when the view is shown
 * again and on some dispatch failures.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Shire.Core.Services;
using Shire.Core.WebView;
using fenreVio.Api;
using System.Text;
using System;
using Wolf.Core.ViewModels.LogScreen;
using Shire.Core.Wifi;
using Shire.Core.Extensions;
using Shire.Core.Util.Hardware;
using MoreLinq;
using MvvmCross.Platform;
using System.Linq;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.Analytics;
using fenreVio.Logger;

namespace Wolf.Core.ViewModels.Feed
{
    public class FeedViewModel : MainToolbarViewModel, IWebViewDelegate, IWebViewNavigationDelegate
    {
        private const string Tag = "Feed";
        /// <summary>
        /// The feed address is read from a feature flag each time the property is used, not fixed
        /// in code.
        /// </summary>
        protected override string Url => featureFlagManager.GetString(FeatureFlags.SSOFeed);
        /// <summary>
        /// Name of the page function that receives the setup configs; the same name is also placed
        /// in the configs under the bridge's configs key.
        /// </summary>
        private const string WebViewSetupFunc = "InitializeApp";
        private const string WebMethodGetDateInView = "getDateInView";
        private const string WebMethodRefreshFeed = "refreshFeed";
        private const string WebSetupMethodTokenKey = "token";
        private const string WebSetupMeethodUserIdKey = "userId";
        private const string WebSetupMethodPlatformKey = "platform";
        private const string WebSetupMethodWhichAppKey = "whichApp";
        private const string WebSetupMethodBaseGatewayUrlKey = "baseGatewayAPIUrl";
        /// <summary>
        /// Names the page uses to call into native code; BuildBridge registers a handler under
        /// each.
        /// </summary>
        private const string NativeMethodMonthUpdate = "MonthUpdate";
        private const string NativeMethodFeedItemSelected = "FeedItemSelected";
        private const string MonthUpdateMonthKey = "month";
        private const string OnFeedItemSelectedAppDeepLinkKey = "appDeepLink";
        private const string OnFeedItemSelectedAppNameKey = "appName";
        private const string OnFeedItemSelectedStoreLinkKey = "storeLink";
        private const string OnFeedItemSelectedFeedItemIdKey = "feedItemId";
        private const string OnFeedItemSelectedIsHistoricalKey = "isHistorical";

        public override string LogTag { get { return Tag; } }

        /// <summary>
        /// Stays true until the setup call has been made once; it is set back to true when building
        /// or sending the configs throws, so the next finished navigation tries again.
        /// </summary>
        private bool initialLoad = true;
        /// <summary>
        /// Blocks further item selections while one is being handled; OnViewShown clears it, and so
        /// do DispatchDeepLink and the log-screen failure path.
        /// </summary>
        private bool feedItemSelected = false;
        private IHardwareInfo hardwareInfo;
        private IFenrevioApiService apiService;
        private ILocalSettings settings;
        private IFeatureFlagManager featureFlagManager;
        /// <summary>
        /// Passed to the web view store as the preload lifetime: 4 × 3600 = 14400.
        /// </summary>
        private const int FeedWebviewTTL = 14400; //In seconds (4 hours)

        public FeedViewModel(
            ILocalSettings localSettings,
            IHardwareInfo deviceInfo,
            IFenrevioApiService fenrevioApi,
            IWifiIconService iconService,
            IFeatureFlagManager featureFlagManager,
            IBleConsoleService bleConsoleService = null)
            : base(localSettings, featureFlagManager, ToolbarMode.Calendar, fenrevioApi, iconService, bleConsoleService)
        {
            this.apiService = fenrevioApi;
            this.settings = localSettings;
            this.hardwareInfo = deviceInfo;
            this.featureFlagManager = featureFlagManager;
            HeaderToolbarText.Value = AppStrings.Calendar;
        }

        public override async Task OnViewShown()
        {
            // The preload runs before the base handler and reads the token synchronously on the
            // calling thread; only the store call is queued to the main thread.
            PreloadWebview(fenrevioApi, hardwareInfo);
            await base.OnViewShown();

            // The page answers through MonthUpdate, which keeps the title in step with the month
            // the page shows.
            Bridge.Call(WebMethodGetDateInView, new Dictionary<string, string>());
            if (localSettings.ReloadFeedData)
            {
                // The setting is reset before the refresh call, so one request leads to one
                // refresh.
                localSettings.ReloadFeedData = false;
                Bridge.Call(WebMethodRefreshFeed, new Dictionary<string, string>());
            }
            // Coming back to this view allows selection again, after a tap that navigated away.
            feedItemSelected = false;
        }

        private void MonthUpdate(IDictionary<string, string> parameters)
        {
            // With {"month": "March"} the title becomes March; with no month key it falls back to
            // the calendar text.
            HeaderToolbarText.Value = parameters.ContainsKey(MonthUpdateMonthKey) ?
                parameters[MonthUpdateMonthKey] : AppStrings.Calendar;
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            // These names must match what the page calls; the base handlers are registered first.
            bridge.Expose(NativeMethodFeedItemSelected, OnFeedItemSelected);
            bridge.Expose(NativeMethodMonthUpdate, MonthUpdate);
        }

        // Legacy feed
        private void OnFeedItemSelected(IDictionary<string, string> methodParams)
        {
            // A second tap that arrives before the flag is cleared is ignored, so a double tap
            // opens one screen.
            if (feedItemSelected)
            {
                return;
            }
            feedItemSelected = true;

            // The isHistorical key is checked before it is read.
            // Non-historical "ifitcardio" links open pre-workout with the feed item id.
            if(methodParams.ContainsKey(OnFeedItemSelectedIsHistoricalKey) &&
               methodParams[OnFeedItemSelectedIsHistoricalKey] == "false" && 
               methodParams.ContainsKey(OnFeedItemSelectedAppDeepLinkKey) &&
               methodParams[OnFeedItemSelectedAppDeepLinkKey].StartsWith("ifitcardio"))
            {
                // This branch passes on only the feed item id; the deep link is not parsed here.
                OpenPreWorkoutViewModel(methodParams[OnFeedItemSelectedFeedItemIdKey]);

                return;
            }

            IAppLinking appLinking;
            // Without a registered link service the selection is only traced. Both paths below
            // need this lookup to succeed, although only DispatchLocalLink uses the service.
            if (!Mvx.TryResolve(out appLinking))
            {
                OnIAppLinkingFailedToResolve(methodParams);

                return;
            }

            // Any selection that carries a deep link goes to the log-screen path; only selections
            // without one reach the local link handling.
            if (methodParams.ContainsKey(OnFeedItemSelectedAppDeepLinkKey))
            {
                DispatchDeepLink(methodParams);

                return;
            }

            DispatchLocalLink(methodParams, appLinking);
        }

        private void OpenPreWorkoutViewModel(string id)
        {
            // Marks the calendar as the workout's origin for the pre-workout screen.
            var navObject = new PreWorkoutViewModel.NavObject
            {
                WorkoutId = id,
                WorkoutSource = WorkoutSource.Calendar,
                DashboardIndex = -1
            };
            ShowViewModel<PreWorkoutViewModel>(navObject);
        }

        private void OnIAppLinkingFailedToResolve(IDictionary<string,string> methodParams)
        {
            var sb = new StringBuilder();
            // Each pair becomes one tab-indented trace line, e.g. "\tKey - appName: Value - Cardio
            // App".
            methodParams.ForEach(x => sb.AppendLine($"\tKey - {x.Key}: Value - {x.Value}"));
            Log.Trace("MvxTrace",
                      $"Failed to resolve {nameof(IAppLinking)} when processing {nameof(NativeMethodFeedItemSelected)}" +
                      $" for method parameters:\n{sb}");
        }

        private void DispatchDeepLink(IDictionary<string, string> methodParams)
        {
            string appDeepLinking = string.Empty;
            appDeepLinking = methodParams[OnFeedItemSelectedAppDeepLinkKey];

            var nvp = appDeepLinking.Substring(appDeepLinking.IndexOf('?') + 1).Split('&').Select(o => o.Split('='))
                              .Where(items => items.Count() == 2)
                              .ToDictionary(pair => Uri.UnescapeDataString(pair[0]),pair => Uri.UnescapeDataString(pair[1]));
            // Lower-casing makes the prefix test case-insensitive; the string result is turned
            // back into a bool for FromWolf below.
            string isWolf = appDeepLinking.ToLowerInvariant().StartsWith("ifitcardio", StringComparison.Ordinal) ? "true" : "false";

            string activityLogId;
            // Without an id nothing opens, and the flag is cleared so the user can tap again.
            if (!nvp.TryGetValue("id", out activityLogId))
            {
                Log.Trace("MvxTrace", $"Feed WebView selected an item with no id via \"{appDeepLinking}\".");
                feedItemSelected = false;
                return;
            }

            // Hooray legacy flags!
            var navObject = new BaseLogScreenViewModel.LogScreenNavObject() 
            {
                ActivityLogId = activityLogId,
                FromFeed = true,
                FromWolf = isWolf == "true"
            };

            Log.Trace("MvxTrace", $"Feed WebView selected an item to open via \"{appDeepLinking}\".");

            // When the log screen cannot be shown, the user sees an internet error, and a later tap counts again.
            if (!ShowLogScreen(navObject))
            {
                feedItemSelected = false;
                ShowSimpleInternetErrorDialog();
            }
        }

        private void DispatchLocalLink(IDictionary<string,string> methodParams, IAppLinking linkService)
        {
            try
            {
                // The store link starts empty, but TryGetValue sets it to null when the key is
                // missing; the IsNullOrEmpty test below covers both.
                string feedLink = string.Empty;
                string storeLink = string.Empty;

                string itemId;

                // Legacy feeds - MobileWrapper features only
                if(methodParams.TryGetValue(OnFeedItemSelectedFeedItemIdKey, out itemId))
                {
                    // The app name is read with the indexer, so a missing key throws here and goes
                    // to the catch below.
                    string appName = methodParams[OnFeedItemSelectedAppNameKey];
                    methodParams.TryGetValue(OnFeedItemSelectedStoreLinkKey, out storeLink);
                    Log.Trace("MvxTrace", $"Feed WebView selected legacy version feed item {itemId}.");

                    // For the URL, converted as true or as false.
                    bool isWolf = appName == "Cardio App";

                    feedLink = $"{"ifitcardio"}://{"applink"}?id={itemId}&isFeed=true&isWolf={isWolf.ToString().ToLowerInvariant()}";

                    if (linkService != null)
                    {
                        // When the page sends no store link, the fixed store URL is the
                        // fallback.
                        linkService.OpenLinkUrl(feedLink, string.IsNullOrEmpty(storeLink) ?
                                                           "https://www.vendor.example" : storeLink);
                    }
                }
            }
            catch (Exception)
            {
                Log.Error("WebView", "Feed WebView error when tapping a feed item. Likely bad parameters.");
            }
        }

        protected override void SetupHeaderToolbar()
        {
            //don't want to override this value if it's coming fron the webview
            if (viewShownCount < 1)
            {
                HeaderToolbarText.Value = AppStrings.Calendar;
            }
        }

        public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
        {
            // The setup call is made once per instance; later navigations in the same web view are
            // ignored.
            if (!initialLoad)
            {
                return;
            }
            initialLoad = false;
            try
            {
                var configs = ConfigsForWebView(fenrevioApi, hardwareInfo);
                Bridge.Call(WebViewSetupFunc, configs);
            }
            catch (Exception)
            {
                // only want to load the webview once, set here for try catch and bail out
                initialLoad = true;
                Log.Error("WebView", "Feed WebView could not navigate. Possibly user is not logged in.");
            }
        }

        private static Dictionary<string, string> ConfigsForWebView(IFenrevioApiService fenrevioApi, IHardwareInfo hardwareInfo)
        {
            // Runs synchronously. An exception thrown here or below reaches the caller:
            // WebViewFinishedNavigating catches it, while PreloadWebview has no catch.
            var token = fenrevioApi.GetTokenSynchronously();
            var platform = hardwareInfo.OS.ToString().ToLowerInvariant();
            var configs = new Dictionary<string, string>
                {
                    { WebSetupMethodTokenKey, token },
                    { WebSetupMeethodUserIdKey, fenrevioApi.CurrentlyAuthenticatedUserId },
                    { WebSetupMethodPlatformKey, platform },
                    { WebSetupMethodWhichAppKey, "ifitcardio" },
                    { WebSetupMethodBaseGatewayUrlKey, fenrevioApi.Environment.BaseGatewayAPIUrl },
                    { JavascriptBridge.MethodToSetConfigs, WebViewSetupFunc }
                };
            return configs;
        }

        public static void PreloadWebview(IFenrevioApiService fenrevioApi, IHardwareInfo hardwareInfo)
        {
            // Static, so it can run without an instance; its dependencies come from the Mvx
            // container, apart from the two it is passed.
            IWebViewStore store = Mvx.Resolve<IWebViewStore>();
            var dispatcher = Mvx.Resolve<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>();
            var flags = Mvx.Resolve<IFeatureFlagManager>();
            string webviewUrl = flags.GetString(FeatureFlags.SSOFeed);
            var configs = ConfigsForWebView(fenrevioApi, hardwareInfo);
            dispatcher.RequestMainThreadAction(() =>
            {
                store.PreloadWebView(webviewUrl, configs, FeedWebviewTTL);
            });
        }
    }
}
