/*
 * A webview screen that inherits the onboarding page's URL, bridge methods, configs and data keys,
 * and adds one JavaScript-callable entry for a successful payment. It is opened by the parent's
 * NavigateToPayment with the page's dictionary as its Data.
 */
using fenreVio.Api;
using Shire.Core.Services;
using Shire.Core.Services.Login;
using Wolf.Core.Analytics;
using Wolf.Core.DemoMode;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.ViewModels.Dashboard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core;

namespace Wolf.Core.ViewModels.Onboarding
{
    public partial class OnboardingEmbeddedPaymentViewModel:OnboardingWebViewModel
    {
        public OnboardingEmbeddedPaymentViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager, IFenrevioApiService apiService, IThirdPartyLoginService thirdPartyLoginService, IDashboardWebviewCalls dashboardWebviewCalls, IFailedUploadMonitor failedUploadMonitor, IWolfAnalytics analytics, ISecondaryUsersService secondaryUsersService, IWebViewUrlParameterService webViewUrlParameterService, IWebviewSettings webviewSettings, IWebViewDataService webViewDataService, IDemoModeService demoModeService = null, IBranchService branchService = null)
            : base(localSettings, featureFlagManager, apiService, thirdPartyLoginService, dashboardWebviewCalls, failedUploadMonitor, analytics, secondaryUsersService, webViewUrlParameterService, webviewSettings, webViewDataService, demoModeService, branchService)
        {
        }

        /// <summary>
        /// The page's script must call this exact name for the bridge to reach
        /// ContinueFromSuccessfulPayment.
        /// </summary>
        private const string PaymentSuccessfulMethodName = "PaymentSuccessful";
        public override void BuildBridge(Shire.Core.Services.IJavascriptBridge bridge)
        {
            // The base registers all onboarding methods first, so this screen answers those calls
            // as well as its own.
            base.BuildBridge(bridge);
            Bridge.Expose(PaymentSuccessfulMethodName, new Action<IDictionary<string,string>>(ContinueFromSuccessfulPayment));
        }

        private void ContinueFromSuccessfulPayment(IDictionary<string, string> obj)
        {
        }

        /// <summary>
        /// Unlike the parent, which flushes every stored webview holder after login, this override
        /// does nothing and completes at once.
        /// </summary>
        protected override Task PostLoginSuccess()
        {
            return Task.CompletedTask;
        }

    }
}
