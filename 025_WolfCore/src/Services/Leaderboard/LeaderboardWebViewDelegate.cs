/*
 * Runs the leaderboard web view during a workout. It builds the page URL from a feature-flag base
 * URL plus workout and user query parameters, sets up the page through a JavaScript bridge after
 * each navigation, and pushes competition moments to it. The expected order is: construct, then
 * Init, which builds the reloader from WebviewUrl, then BuildBridge before the first navigation
 * finishes. On a load error the automatic reloader starts. When it returns to idle the page is set
 * up again, and when retries run out RetryLoadWebView is invoked. Dispose releases the bridge,
 * both subscriptions and the reloader.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api;
using static fenreVio.Api.DataObjects.Workout;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using Shire.Core.WebView;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Services.MainThread;
using Wolf.Core.Services.WebView;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Wolf.Core.WebView;
using WebviewReloader = Wolf.Core.WebView.WebviewReloader;

namespace Wolf.Core.Services.Leaderboard
{
    public class LeaderboardWebViewDelegate : IDisposable
    {
        public string LogTag => "Workout";

        public IWebviewReloader AutomaticWebviewReloader { get; private set; }
        public Action RetryLoadWebView { get; set; }

        public bool ShouldCacheWebPages => false;
        public bool EnableChromeDebugging => false;
        public Func<string> GetViewUrl { get; set; }
        /// <summary>
        /// True only when the preferred right-side widget is the leaderboard; null settings make it
        /// false.
        /// </summary>
        private bool ShouldAutomaticallyShowLeaderboard => workoutSettings?.PreferredRightWorkoutWidget == WidgetType.Leaderboard;
        public string WebviewUrl
        {
            get
            {
                // An empty or whitespace flag value yields an empty URL instead of letting the Uri
                // constructor throw.
                if (featureFlagManager.GetString(FeatureFlags.LiveLeaderboardWebViewUrl).IsNullOrWhitespace())
                {
                    return "";
                }
                var url = new Uri(featureFlagManager.GetString(FeatureFlags.LiveLeaderboardWebViewUrl));
                // Any other non-absolute flag value makes the Uri constructor throw. Otherwise the
                // workout parameters are merged into its query.
                return url.AppendOrReplaceQueryVars(WebviewParameters).ToString();
            }
        }

        /// <summary>
        /// Workouts targeting meters report moments in meters. Every other target, and a missing
        /// workout, uses seconds.
        /// </summary>
        private string MomentField => workoutSettings?.WorkoutContainer?.Workout?.Target == TargetType.Meters ? "meters" : "seconds";
        private Dictionary<string, string> WebviewParameters
        {
            get
            {
                // Video is checked before map: a workout that is both is sent as "video", and one
                // that is neither is sent as "manual".
                var workoutType = (workoutSettings?.WorkoutContainer?.Workout?.IsVideoWorkout() == true) ? "video" : ((workoutSettings?.WorkoutContainer?.Workout?.IsGoogleMap == true) ? "map" : "manual");
                // Missing services leave their values null. The metric preference is read by
                // blocking on its task.
                var parameters = new Dictionary<string, string>()
                    {
                        { "userId", fenrevioApi?.CurrentlyAuthenticatedUserId},
                        { "workoutId", workoutId},
                        { "activityLogId", competitionsService?.ActivityLogId },
                        { "equipmentType", currentConsoleService?.GetCurrentConsoleType(ConsoleType.particle).ToString() },
                        { "momentField", MomentField },
                        { "useMetricUnits", preferenceResolver?.IsMetric().Result.ToString().ToLower() },
                        { "workoutType", workoutType},
                        { "isLiveWorkout", isLiveWorkout.ToString().ToLowerInvariant() }
                    };
                if (webviewSettings?.IsWebviewVerboseMode == true)
                {
                    parameters["verbose"] = null;
                }
                return parameters;
            }
        }

        IJavascriptBridge bridge;
        Action webViewRenderProcessGone;

        private Func<bool> isInFullscreenMode;
        private Func<ConsoleState> workoutMode;
        WidgetManager widgetManager;
        string workoutId;
        bool isLiveWorkout;
        ILeaderboardAnalyticTracker leaderboardAnalytics;

        private readonly IFenrevioApiService fenrevioApi;
        private readonly IMainThreadService mainThreadService;
        private readonly IWebViewConfigService webViewConfigService;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IWorkoutSettings workoutSettings;
        private readonly ICompetitionService competitionsService;
        private readonly IAppLifecycleService appLifecycleService;
        private readonly IConnectivity connectivity;
        private readonly IWebviewHolderFactory webviewHolderFactory;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IPreferenceResolver preferenceResolver;
        private readonly IWebviewSettings webviewSettings;

        private IDisposable competitionNextMomentSub;
        private IDisposable webviewReloaderSub;

        private const string UpdateMomentMethod = "updateMoment";
        private const string MomentProperty = "moment";
        private const string DelayProperty = "delay";

        public LeaderboardWebViewDelegate(IFenrevioApiService fenrevioApi, IMainThreadService mainThreadService,
            IWebViewConfigService webViewConfigService, IFeatureFlagManager featureFlagManager,
            ICompetitionService competitionsService, IAppLifecycleService appLifecycleService,
            IConnectivity connectivity, IWebviewHolderFactory webViewStore, ICurrentConsoleService currentConsoleService,
            IPreferenceResolver preferenceResolver, IWebviewSettings webviewSettings, IWorkoutSettings workoutSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.mainThreadService = mainThreadService;
            this.webViewConfigService = webViewConfigService;
            this.featureFlagManager = featureFlagManager;
            this.competitionsService = competitionsService;
            this.appLifecycleService = appLifecycleService;
            this.connectivity = connectivity;
            this.webviewHolderFactory = webViewStore;
            this.currentConsoleService = currentConsoleService;
            this.preferenceResolver = preferenceResolver;
            this.webviewSettings = webviewSettings;
            this.workoutSettings = workoutSettings;
        }

        public void Init(WidgetManager widgetManager, string workoutId, bool isLiveWorkout, Action webViewRenderProcessGone, Func<bool> isInFullscreenMode, Func<ConsoleState> workoutMode, ILeaderboardAnalyticTracker leaderboardAnalytics)
        {
            this.widgetManager = widgetManager;
            this.workoutId = workoutId;
            this.isLiveWorkout = isLiveWorkout;
            this.webViewRenderProcessGone = webViewRenderProcessGone;
            this.isInFullscreenMode = isInFullscreenMode;
            this.workoutMode = workoutMode;
            this.leaderboardAnalytics = leaderboardAnalytics;

            // The URL string is computed once here, so the reloader keeps the parameter values as
            // they stood at Init time.
            AutomaticWebviewReloader = new WebviewReloader(connectivity, webviewHolderFactory, new WebviewReloaderProperties(WebviewUrl));
            webviewReloaderSub = AutomaticWebviewReloader.ReloadStatusChanged.SubscribeWithErrorLogging(OnWebviewReloaderStatusChanged);
        }

        private void OnWebviewReloaderStatusChanged(WebviewReloaderStatus status)
        {
            switch (status)
            {
                // Going idle after a reload reruns the page setup as if navigation had just
                // finished; sender and args are not used there.
                case WebviewReloaderStatus.Idle:
                    OnWebviewFinishedNavigating(null, null);
                    break;
                case WebviewReloaderStatus.MaximumRetriesExceeded:
                    // RetryLoadWebView must have been assigned by now, since a null delegate would
                    // throw here.
                    RetryLoadWebView();
                    break;
                default:
                    break;
            }
        }

        public void BuildBridge(IJavascriptBridge bridge)
        {
            this.bridge = bridge;
        }

        public void OnWebviewFinishedNavigating(object sender, EventArgs e)
        {
            var env = fenrevioApi.Environment;
            mainThreadService.InvokeOnMainThreadAsync(async () =>
            {
                // A null result from the config service falls back to an empty dictionary. The
                // auth, environment and ranking keys below are then added or overwritten.
                var info = await webViewConfigService?.GetBaseConfigsExcluding(OptionalConfigs.UserId) ?? new Dictionary<string, string>();

                info["bearerToken"] = "Bearer " + await fenrevioApi.GetToken();
                info["baseFenrevioAPIUrl"] = env.BaseSite;
                info["fenrevioAPIUrlVersion"] = "v1";
                info["clientId"] = env.ClientId;
                info["clientSecret"] = env.ClientSecret;
                // The rank interval is passed through as the flag's raw string.
                info["rankEveryXms"] = featureFlagManager.GetString(FeatureFlags.LeaderboardRankEveryX);

                bridge.Call("setupApp", info);
                var context = workoutSettings.WorkoutContainer.WorkoutRunner.RunContext.Context;
                // Live runs use the live delay flag and every other context uses the regular one.
                // The value is read once per setup and reused for every moment this subscription
                // sends.
                var leaderboardDelayMillis = context == WorkoutContext.Live ?
                    featureFlagManager.GetInt(FeatureFlags.LiveLeaderboardDelayMillis).ToString() :
                    featureFlagManager.GetInt(FeatureFlags.LeaderboardDelayMillis).ToString();

                // Dropping the previous subscription first means a repeated setup, such as after a
                // reload goes idle, does not send each moment twice.
                competitionNextMomentSub?.Dispose();
                competitionNextMomentSub = null;
                competitionNextMomentSub = competitionsService.SendNextMoment.Subscribe((int m) =>
                {
                    // Moments are dropped, not buffered, while the app is in the background or the
                    // leaderboard is hidden. Example: moment 42 is sent as moment "42" with the
                    // chosen delay string.
                    if (appLifecycleService.IsAppInBackground || !widgetManager.IsLeaderboardVisible.Value)
                    {
                        return;
                    }
                    bridge.Call(UpdateMomentMethod, new Dictionary<string, string>()
                    {
                        {MomentProperty, m.ToString()},
                        {DelayProperty, leaderboardDelayMillis}
                    });
                });

                // The leaderboard is shown automatically only outside fullscreen, while running,
                // when it is the preferred widget, and when it is not already visible. The
                // visibility check keeps the toggle from closing it.
                if (!isInFullscreenMode() && workoutMode() == ConsoleState.Running &&
                    ShouldAutomaticallyShowLeaderboard && !widgetManager.IsLeaderboardVisible.Value)
                {
                    widgetManager.ToggleLeaderboardWidget();
                }
            });

        }

        public void OnWebViewErrorLoading(object sender, EventArgs e)
        {
            // Before Init the reloader is null and the error is ignored. Otherwise the reloader
            // reloads using the URL provider in GetViewUrl.
            AutomaticWebviewReloader?.StartReload(GetViewUrl);
        }


        /// <summary>
        /// Called when the Webview renderer process crashes. It is important to note that this event is not triggered when the webpage itself has crashed. It is triggered when the webview renderer process (not the actual renderer in your application code) crashes
        /// </summary>
        public void OnWebViewRenderProcessGone()
        {
            // Invokes the delegate passed to Init, which must have been called first.
            webViewRenderProcessGone();
        }

        public void Dispose()
        {
            // The bridge is disposed here, so it belongs to this object once BuildBridge has been
            // called. Nulling each field makes a second Dispose do nothing.
            bridge?.Dispose();
            bridge = null;
            competitionNextMomentSub?.Dispose();
            competitionNextMomentSub = null;
            webviewReloaderSub?.Dispose();
            webviewReloaderSub = null;
            AutomaticWebviewReloader?.Dispose();
            AutomaticWebviewReloader = null;
        }
    }
}
