/*
 * An upgrade screen shown in a webview whose address comes from a feature flag, built on the
 * in-app purchase wall base class. The page controls it through four bridge actions: close, go to
 * the dashboard, start the upgrade, and force a fresh free-trial check. The upgrade action opens
 * the payment view model with the current HasFreeTrial value. When the base class turns the free
 * trial off, the page is told to change its button text.
 */
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.InAppPurchase;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Shire.Core;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using fenreVio.Api;
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;

namespace Wolf.Core.ViewModels.Onboarding
{
    [DependsOn(nameof(BaseWebViewViewModel.HasFreeTrial),
        nameof(BaseWebViewViewModel.HasFreeTrialOverride), nameof(BaseWebViewViewModel.HasFreeTrialSettingOverride),
        nameof(BaseWebViewViewModel.UseCommonCheckoutWindow),
        nameof(BaseWebViewViewModel.UseCommonCheckoutWindowOverride),
        nameof(BaseWebViewViewModel.UseCommonCheckoutWindowSettingOverride))]
    public partial class PFUpgradeSelectViewModel : BaseIapWallViewModel
    {
        public PFUpgradeSelectViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService apiService, IInAppPurchaseService iapService, IDashboardWebviewCalls dashboardWebviewCalls, IFailedUploadMonitor failedUploadMonitor, IWolfAnalytics wolfAnalytics, IWebViewUrlParameterService webViewUrlParameterService, IWebviewSettings webviewSettings)
            : base(localSettings, featureFlagManager, apiService, iapService, dashboardWebviewCalls, failedUploadMonitor, wolfAnalytics, webViewUrlParameterService, webviewSettings)
        {
        }

        /// <summary>
        /// Returned as LogTag for this screen.
        /// </summary>
        private const string Tag = "PFUpgrade";
        private const string CancelJSMethod = "CloseWebview";
        private const string ChangeButtonCopyJSMethod = "changeButtonCopy";
        private const string GoToDashboardMethod = "GoToDashboard";
        private const string UpgradeiFitJSMethod = "handleCallToAction";
        private const string ForceFreeTrialCheckJSMethod = "forceFreeTrialCheck";

        public override string LogTag => Tag;

        /// <summary>
        /// Resolved from the Mvx container on each read, and read again each time Url is accessed.
        /// </summary>
        public static string WebViewUrl => Mvx.Resolve<IFeatureFlagManager>()
            .GetString(FeatureFlags.VelleNiaMarketingWebViewUrl);

        protected override string Url
        {
            get { return WebViewUrl; }
        }

        /// <summary>
        /// Trial availability is not refreshed on load here; DoForceFreeTrialCheck still lets the
        /// page ask for it.
        /// </summary>
        protected override bool ShouldUpdateFreeTrialAvailabilityOnLoad => false;


        /// <summary>
        /// The native cancel command and the page's CloseWebview call both end in DoCancel.
        /// </summary>
        public ICommand CancelCommand => new MvxCommand(DoCancel);

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            // These actions take no arguments, unlike the dictionary handlers on the onboarding
            // screens.
            bridge.Expose(CancelJSMethod, new Action(DoCancel));
            bridge.Expose(GoToDashboardMethod, new Action(DoGoToDashboard));
            bridge.Expose(UpgradeiFitJSMethod, new Action(DoiFitUpgrade));
            bridge.Expose(ForceFreeTrialCheckJSMethod, new Action(DoForceFreeTrialCheck));
        }

        protected override void DisableFreeTrial()
        {
            base.DisableFreeTrial();
            // Runs after the base has disabled the trial, so the page changes its copy only once
            // that state is set.
            Bridge.Call(ChangeButtonCopyJSMethod); // Tell webview to change the button copy.
        }

        private void DoCancel()
        {
            DoClose();
        }

        protected void DoGoToDashboard()
        {
            // Passes the deeplink on to the dashboard instead of dropping it.
            NavigateToDashboardViewModel(passThroughDeeplink: true);
        }

        private void DoiFitUpgrade()
        {
            // HasFreeTrial is copied as it is at tap time, and the payment screen is told not to
            // open the wall when it closes.
            ShowViewModel<OnboardingPaymentViewModel>(new OnboardingPaymentViewModel.NavObject
            {
                HasFreeTrial = HasFreeTrial,
                GoToWallOnClose = false
            });
        }

        protected void DoForceFreeTrialCheck()
        {
            // Pricing is fetched on a worker thread and the task is not awaited, so the bridge
            // call returns right away.
            Task.Run(PreFetchPricingAndUpdateTrialAvailability);
        }

    }
}
