/*
 * View model for the pre-workout web page, built on the shared pre/post webview base. Init keeps
 * the navigation object, starts a load timeout and then initializes the base with the workout,
 * schedule and program ids. The timeout exists only while the page's app has not yet reported
 * itself initialized. It is cancelled by OnAppInitialized, when the view is hidden, and on
 * Dispose, and restarted when the view is shown again. When the timer fires, when the page calls
 * the app-failed bridge method, or when the webview fails to load and the feature check allows it,
 * Timeout shows a retry/close dialog. Both choices flush the cached webview for Url, and retry
 * reopens this screen with the same navigation object.
 */
using Wolf.Core.Services.UploadWorkoutLogs;
using fenreVio.Api;
using Wolf.Core.Services;
using MvvmCross.Plugins.Messenger;
using Wolf.Core.Services.Refreshing;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Analytics;
using Wolf.Core.Services.Api;
using Wolf.Core.WebView;
namespace Wolf.Core.ViewModels.PreWorkout
{
    using fenreVio.Api.DataObjects;
    using MvvmCross.Binding.Bindings;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.FieldBinding;
    using MvvmCross.Platform;
    using MvvmCross.Platform.Exceptions;
    using Plugin.InAppBilling;
    using Shire.Core;
    using Shire.Core.Services;
    using Pelrenia.Core.Console;
    using System;
    using System.Collections.Generic;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using System.Web;
    using Wolf.Core.Models;
    using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
    using Wolf.Core.Resources;
    using Wolf.Core.Services.PreWorkout;
    using System.Collections.Concurrent;
    using DependsOn = Shire.Core.PropertyDependency.Attributes.DependsOnAttribute;

    public class PreWorkoutWebviewViewModel : BasePrePostWorkoutWebviewViewModel
    {
        public PreWorkoutWebviewViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IFeatureFlagManager featureFlagManager, IFailedUploadMonitor failedUploadMonitor, IWolfAnalytics wolfAnalytics, IMvxMessenger messenger, IVelleNiaService velleNiaService, INeedsRefreshService refreshService, IWorkoutApiService workoutApiService, IWebViewDataService webViewDataService, IWebViewUrlParameterService webViewUrlParameterService, IWebviewSettings webviewSettings, IWorkoutFeatureService workoutFeatureService, ICurrentConsoleService currentConsoleService)
            : base(localSettings, fenrevioApi, featureFlagManager, failedUploadMonitor, wolfAnalytics, messenger, velleNiaService, refreshService, workoutApiService, webViewDataService, webViewUrlParameterService, webviewSettings, workoutFeatureService, currentConsoleService)
        {
        }

        /// <summary>
        /// 4 × 60 × 60 = 14400 seconds. The static preload also passes this value as the cached
        /// webview's TTL.
        /// </summary>
        public const int PreWorkoutWebviewTTL = 4 * 60 * 60; // 4 hours
        public const string PreWorkoutRoute = "pre";

        public override int WebviewTTL => PreWorkoutWebviewTTL;
        public override string WebviewName => "PreWorkoutWebView";
        public override string LogTag => "PreWorkoutWebView";
        protected override string Route => PreWorkoutRoute;
        /// <summary>
        /// The schedule id is preferred, and the workout id is used when there is none.
        /// </summary>
        protected override string RecordLogId => ScheduleId ?? WorkoutId;
        protected override bool ShouldDisplayRepeat => false;
        protected override bool IsPreWorkout => true;
        public const string WebViewParamProgramId = "programId";

        /// <summary>
        /// The running timeout timer, or null when none is active. It is always disposed through
        /// CleanUpTimeout.
        /// </summary>
        IDisposable timeoutSub;
        // The page has the web views' loading time (WebviewReloaderProperties.LoadingTimeout) to say it is up; unset, the error came at once.
        TimeSpan timeoutLength { get; set; } = new Shire.Core.WebView.WebviewReloaderProperties(null).LoadingTimeout;
        /// <summary>
        /// Kept so that ReloadWebView can reopen the screen with identical arguments.
        /// </summary>
        PreWorkoutViewModel.NavObject navObject;

        public async Task Init(PreWorkoutViewModel.NavObject nav)
        {
            // The timer starts before Initialize, so slow initialization counts against the
            // loading timeout.
            SubscribeTimeout();
            navObject = nav;
            referralSource = nav.ReferralSource;
            DeepLink = nav.DeepLink;
            await Initialize(nav.WorkoutId, nav.WorkoutSource, nav.ScheduleId, nav.ProgramId, nav.WorkoutContext, nav.DashboardIndex);
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // If initialization failed, the screen is closed instead of loading the page.
            if (SuccessfulInitialization)
            {
                PreloadWebview();
                // On the first show, the timer from Init is still running. On later shows,
                // OnViewHidden has cancelled it, so it is started again.
                if (viewShownCount > 1) SubscribeTimeout();
                // A preloaded webview already holds a page, so it is sent fresh configs, including
                // programId from GetAdditionalConfig.
                if (WebViewIsPreloaded) WebviewHolder.InitializeWithUpdatedConfigs(GetAdditionalConfig);
            }
            else ClosePrePostWebView();
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            CleanUpTimeout();
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);

            // A failure reported by the page skips the wait and shows the same dialog the timer
            // would.
            bridge.Expose(NativeMethodAppFailed, () => Timeout(0));
        }

        void SubscribeTimeout()
        {
            CleanUpTimeout();
            // Once the page's app has reported itself initialized, no timer is started.
            if (!IsAppInitialized)
                timeoutSub = Observable.Timer(timeoutLength).Subscribe(Timeout);
        }

        protected override void OnTimeToInteractive(IDictionary<string, string> obj)
        {
            base.OnTimeToInteractive(obj);
            // The screen-time event is logged on a background task that is not awaited.
            Task.Run(async () => await LogEventKey("PreWorkout WebView Screen Time"));
        }

        /// <summary>
        /// The long matches the tick value Observable.Timer passes to its subscriber, and it is
        /// ignored.
        /// </summary>
        void Timeout(long time = 0)
        {
            // The timer is disposed first, so the same subscription cannot raise the dialog a
            // second time.
            CleanUpTimeout();
            ShowWorkoutLoadError();
        }

        /// <summary>
        /// The dialog is not dismissible, so the user must pick RETRY (reload) or CLOSE (flush and
        /// close).
        /// </summary>
        void ShowWorkoutLoadError() => ShowSimpleConfirmationDialog(
                                     title: AppStrings.error,
                                     message: AppStrings.load_workout_details_error,
                                     onConfirm: ReloadWebView,
                                     cancelButtonText: AppStrings.close.ToUpper(),
                                     confirmButtonText: AppStrings.retry.ToUpper(),
                                     onCancel: FlushAndClose,
                                     dismissible: false);

        void FlushAndClose()
        {
            // Flushing the cached holder for this Url stops a failed page from being reused the
            // next time the screen opens.
            WebviewHolderFactory.WebviewHolderStore.Flush(Url);
            ClosePrePostWebView();
        }

        void ReloadWebView()
        {
            WebviewHolderFactory.WebviewHolderStore.Flush(Url);
            ClosePrePostWebView();
            // After this screen closes, a new instance opens with the saved navObject, which loads
            // a fresh page.
            ShowViewModel<PreWorkoutWebviewViewModel>(navObject);
        }

        public override async Task<IDictionary<string, string>> GetAdditionalConfig() {
            // The base config may be null, and an empty dictionary is used in that case.
            var config = await base.GetAdditionalConfig() ?? new Dictionary<string, string>();
            // Any programId from the base config is overwritten, even when ProgramId is null.
            config[WebViewParamProgramId] = ProgramId;
            return config; 
        }


        /// <summary>
        /// Static, so it can warm the cache before this view model exists. It returns without doing
        /// anything when the navigator is missing or the pre-workout webview is disabled, when
        /// there is no connection, or when no feature flag manager is registered.
        /// </summary>
        public static void PreloadWebview()
        {
            if (!Mvx.TryResolve<IPreWorkoutNavigator>(out var navigator) || !navigator.IsPreWorkoutWebviewEnabled) return;

            if (!Mvx.TryResolve<Plugin.Connectivity.Abstractions.IConnectivity>(out var connectivity) || !connectivity.IsConnected) return;

            if (!Mvx.TryResolve<IFeatureFlagManager>(out var featureFlagManager)) return;
            // The URL is built from the feature flags and the "pre" route, the same route this
            // view model loads.
            var url = GenerateUrl(featureFlagManager, PreWorkoutRoute);

            // Without a holder factory, the preload is skipped.
            if (Mvx.TryResolve<Wolf.Core.WebView.IWebviewHolderFactory>(out var factory))
            {
                factory.WebviewHolderStore.PreloadWebView(url, PreWorkoutWebviewTTL, Wolf.Core.WebView.WebviewHolderType.Default);
            }
        }
        public override void Dispose()
        {
            // A second Dispose returns at once.
            if (isDisposed) return;

            WebviewHolderFactory.WebviewHolderStore.Flush(Url);
            CleanUpTimeout();
            base.Dispose();
            this.UnregisterChangeHandlers();
        }

        void CleanUpTimeout()
        {
            // Safe to call repeatedly; after the first call timeoutSub is null.
            timeoutSub?.Dispose();
            timeoutSub = null;
        }

        public override void OnWebviewErrorLoading(object sender, EventArgs e)
        {
            // When the check is false, load errors are ignored here, and the timeout or the bridge
            // still reports failure.
            if (ShouldShowDialogOnWorkoutPreloadFailure)
            {
                Timeout(0);
            }
        }

        protected override void OnAppInitialized()
        {
            base.OnAppInitialized();
            // The page's app is up, so a pending timeout must not fire.
            CleanUpTimeout();
        }

        protected override void DoClose()
        {
            // Closing always goes through ClosePrePostWebView.
            ClosePrePostWebView();
        }
    }
}
