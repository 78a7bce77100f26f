/*
 * Drives a workout web view. It builds the page URL from a feature-flag base plus a subclass
 * route, registers the native methods the page may call, and gives the page an initialization
 * config for one workout record. Subclasses supply Route, RecordLogId, ShouldDisplayRepeat and
 * trainer handling. The constructor registers a data provider with the shared web view data
 * service and Dispose unregisters it, so the two must stay paired. Once the page calls
 * AppIsInitialized, IsAppInitialized becomes true and GetAdditionalConfig returns an empty
 * dictionary instead of record config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Api.Environments;
using fenreVio.Extensions;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;
using Shire.Core.Competitions;
using Shire.Core.Services;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Util;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.ViewModels.Settings.MyProfile;
using Wolf.Core.Webview;

namespace Wolf.Core.ViewModels
{
    public abstract class BaseWorkoutWebviewViewModel : BaseWebViewViewModel
    {
        public const string WebViewMethodInitializeApp = "InitializeApp";
        public const string WebViewMethodCloseView = "CloseView";

        /// <summary>
        /// NativeMethod names are the calls the page may make into native code, and BuildBridge
        /// exposes them; WebViewParam keys name entries in the dictionary that
        /// GetInitializeAppConfig returns.
        /// </summary>
        public const string NativeMethodStartWorkout = "WorkoutSelected";
        public const string NativeMethodTrainerSelected = "TrainerSelected";
        public const string WebViewMethodResetState = "ResetState";
        public const string NativeMethodAppFailed = "AppFailed";
        public const string NativeMethodAppIsInitialized = "AppIsInitialized";

        public const string WebViewParamRecordId = "recordId";
        public const string WebViewParamMediaType = "mediaType";
        public const string WebViewParamShouldDisplayRepeat = "shouldDisplayRepeat";
        public const string WebViewParamShouldDisableBackdrop = "shouldDisableBackdrop";
        public const string WebViewParamIsGuest = "isGuest";
        public const string WebViewParamLeaderboardEnabled = "leaderboardEnabled";
        public const string WebViewParamReferralSource = "referralSource";
        public const string NativeMethodManageMembership = "ManageMembership";

        protected abstract string Route { get; }
        protected abstract string RecordLogId { get; }
        protected abstract bool ShouldDisplayRepeat { get; }

        /// <summary>
        /// Recomputed on each read, so a changed feature flag or route takes effect on the next
        /// access.
        /// </summary>
        protected override string Url => GenerateUrl(FeatureFlagManager, Route);
        protected BaseWorkoutDataProvider dataProvider;
        protected abstract void OnTrainerSelected(IDictionary<string, string> args);
        protected bool IsAppInitialized { get; set; }
        protected WorkoutContext RecordContext { get; set; }
        protected const string MethodTrackingEvent = "TrackingEvent";
        public const string WebViewParamRecordContext = "recordContext";
        public static string GenerateUrl(IFeatureFlagManager featureFlagManager, string route)
        {
            return DetermineUrl(featureFlagManager, route);
        }

        protected BaseWorkoutWebviewViewModel(
            IWebViewDataService webViewDataService, 
            ILocalSettings localSettings, 
            fenreVio.Api.IFenrevioApiService fenrevioApi,
            IFeatureFlagManager featureFlagManager, 
            IFailedUploadMonitor failedUploadMonitor, 
            IWolfAnalytics wolfAnalytics, INeedsRefreshService refreshService, 
            IWorkoutApiService workoutApiService,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings
            ) 
            :
            base(localSettings, featureFlagManager, failedUploadMonitor, webViewUrlParameterService, webviewSettings)
        {
            try
            {
                FenrevioApi = fenrevioApi;
                this.wolfAnalytics = wolfAnalytics;
                needsRefreshService = refreshService;
                this.workoutApiService = workoutApiService;
                this.webViewDataService = webViewDataService;

                // The lambdas are evaluated when the provider is queried, not here, so the
                // provider sees current state; for example, after OnAppInitialized runs, the
                // fourth one yields "True" instead of "False".
                dataProvider = new BaseWorkoutDataProvider(
                    () => RecordLogId,
                    () => ShouldDisplayRepeat.ToString(),
                    () => referralSource,
                    () => IsAppInitialized.ToString()
                );
                webViewDataService.RegisterProvider(dataProvider);
            }
            finally
            {
                // Runs in finally so change handlers are registered whether or not the setup above
                // throws.
                RegisterChangeHandlers();
            }
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            // Base registrations come first, and the exposures below add the workout-specific
            // entry points.
            base.BuildBridge(bridge);
            bridge.Expose(NativeMethodAppIsInitialized, OnAppInitialized);
            bridge.Expose(NativeMethodTrainerSelected, (Action<IDictionary<string, string>>) OnTrainerSelected);
            bridge.Expose(NativeMethodManageMembership, OpenManageMembership);
            bridge.Expose(MethodTrackingEvent, (Action<IDictionary<string, string>>) OnTrackingEvent);
            // StartWorkout returns a Task, so it is registered through ExposeTask rather than
            // Expose.
            bridge.ExposeTask(NativeMethodStartWorkout, StartWorkout);
        }

        private void OpenManageMembership()
        {
            ShowViewModel<MyMembershipViewModel>();
        }


        private Task StartWorkout(IDictionary<string, string> args)
        {
            // A new provider is built through the IoC container on each call, so its dependencies
            // are resolved at call time; it runs the "StartWorkout" behavior with the page's
            // arguments and this view model.
            var behaviorProvider = Mvx.IocConstruct<StartWorkoutBehaviorProvider>();
            return behaviorProvider.RunBehavior("StartWorkout", args, this);
        }
        public override async Task<IDictionary<string, string>> GetAdditionalConfig()
        {
            try
            {
                // Returns an empty dictionary when there is no record to describe or the page has
                // already reported that it is initialized, so no record config is sent.
                if (string.IsNullOrWhiteSpace(RecordLogId) || IsAppInitialized == true)
                {
                    return new Dictionary<string, string>();
                }
                // With no feature flag manager, the leaderboard is treated as off.
                var leaderBoardEnabled = FeatureFlagManager?.IsLeaderboardFeatureEnabledForWorkout(RecordContext) ?? false;
                // The config is built on the main thread, and the awaited result is the dictionary
                // from GetInitializeAppConfig.
                return
                    await this.InvokeOnMainThreadAsync(() =>
                            GetInitializeAppConfig(localSettings,
                            FenrevioApi,
                            WebViewConfigService,
                            RecordLogId,
                            RecordContext,
                            IsTablet,
                            ShouldDisplayRepeat,
                            leaderBoardEnabled,
                            referralSource));
            }

            catch (Exception ex)
            {
                Log.Error(LogTag,
                        "BasePrePostWorkoutWebviewViewModel - Could not navigate - RecordLogId:($" + RecordLogId + ")",
                        ex);
            }

            // Reached only after a logged exception, so callers get null rather than an empty
            // dictionary on failure.
            return null;
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // Removes the provider added in the constructor before the base tears down; the
            // isDisposed check above returns early when it is already set.
            webViewDataService.UnregisterProvider(dataProvider);

            base.Dispose();
        }

        protected virtual void OnAppInitialized()
        {
            // Set when the page calls AppIsInitialized; from then on GetAdditionalConfig returns
            // an empty dictionary and the data provider reports "True".
            IsAppInitialized = true;
        }

        private void OnTrackingEvent(IDictionary<string, string> args)
        {
            // Tracking events from the page are forwarded unchanged to analytics.
            wolfAnalytics.WebviewEvent(args);
        }

        /// <summary>
        /// Builds the config in layers: base configs without the user id, then any
        /// additionalConfigs, then guest credentials, then the record keys, which overwrite earlier
        /// entries that have the same key.
        /// </summary>
        protected static async Task<IDictionary<string, string>> GetInitializeAppConfig(
            ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi,
            IWebViewConfigService webViewConfigService, 
            string recordLogId, 
            WorkoutContext recordContext, 
            bool isTablet, 
            bool shouldDisplayRepeat,
            bool leaderboardEnabled, 
            string referralSource,
            IDictionary<string, string> additionalConfigs = null 
        )
        {
            var ret = await webViewConfigService.GetBaseConfigsExcluding(OptionalConfigs.UserId);

            if (additionalConfigs != null)
            {
                // Union drops only identical key/value pairs, so a key present in both sources
                // with different values makes ToDictionary throw.
                ret = ret.Union(additionalConfigs).ToDictionary(k => k.Key, v => v.Value);
            }

            if (!fenrevioApi.HasLoggedInUser)
            {
                // Guest sessions get a token that is the Base64 form of "ClientId:ClientSecret";
                // for example, id "a" and secret "b" encode the string "a:b".
                ret["token"] = (fenrevioApi.Environment.ClientId + ":" + fenrevioApi.Environment.ClientSecret).Base64Encode();
                ret[WebViewParamIsGuest] = WebviewParamValues.WebviewParamValue(true);
            }

            ret[WebViewParamRecordId] = recordLogId;
            ret[WebViewParamRecordContext] = recordContext.ToString();
            ret[WebViewParamMediaType] = isTablet ? "tablet" : "phone";
            ret[WebViewParamShouldDisplayRepeat] = WebviewParamValues.WebviewParamValue(shouldDisplayRepeat);
            ret[WebViewParamShouldDisableBackdrop] = WebviewParamValues.WebviewParamValue(true);
            ret[WebViewParamReferralSource] = referralSource;
            
            // Library credentials are added only when the environment also implements
            // IWolfEnvironment.
            if (fenrevioApi.Environment is IWolfEnvironment wolfEnvironment)
            {
                ret["clientId"] = wolfEnvironment.LibraryClientId;
                ret["clientSecret"] = wolfEnvironment.LibraryClientSecret;
            }
            // The leaderboard key is added only when the leaderboard is enabled; when it is off,
            // the key is absent rather than set to false.
            if (leaderboardEnabled)
            {
                ret[WebViewParamLeaderboardEnabled] = WebviewParamValues.WebviewParamValue(true);
            }

            return ret;
        }


        public const string NativeMethodJoinLiveWorkout = "JoinLiveWorkout";
        public const string WebviewMethodWebviewBackClicked = "BackClicked";

        protected readonly fenreVio.Api.IFenrevioApiService FenrevioApi;

        /// <summary>
        /// A non-null WolfWorkoutsWebviewUrl flag overrides the per-environment default base URLs.
        /// </summary>
        private static string DetermineUrl(IFeatureFlagManager featureFlagManager, string route)
        {
            var localSettings = Mvx.Resolve<ILocalSettings>();
            var env = featureFlagManager.GetString(FeatureFlags.WolfWorkoutsWebviewUrl);
            if (env == null)
            {
                // Without the override, the base comes from the flag for the selected environment:
                // Alpha uses the test URL, Beta the dev URL, and any other value the default;
                // these results skip the URL parameter service.
                switch (localSettings.EnvironmentToUse)
                {
                    case Environments.Alpha:
                        return featureFlagManager.GetString(FeatureFlags.WolfWorkoutWebViewDefaultUrlTest) + route;
                    case Environments.Beta:
                        return featureFlagManager.GetString(FeatureFlags.WolfWorkoutWebViewDefaultUrlDev) + route;
                    default:
                        return featureFlagManager.GetString(FeatureFlags.WolfWorkoutWebViewDefaultUrl) + route;
                }
            }
            
            // For example, an override base "B/" and route "r" give "B/r", which is then passed to
            // the parameter service when one is registered.
            env += route;
            if (Mvx.TryResolve<IWebViewUrlParameterService>(out var parameterService))
            {
                env = parameterService.GenerateWebViewUrlWithParameters(env);
            }

            return env;
        }

        private readonly Wolf.Core.Services.Refreshing.INeedsRefreshService needsRefreshService;
        /// <summary>
        /// Read at request time by both the data provider lambda and GetAdditionalConfig.
        /// </summary>
        protected string referralSource;
        protected IWolfAnalytics wolfAnalytics;
        protected IWorkoutApiService workoutApiService;
        private readonly Wolf.Core.Services.WebView.IWebViewDataService webViewDataService;
    }
}
