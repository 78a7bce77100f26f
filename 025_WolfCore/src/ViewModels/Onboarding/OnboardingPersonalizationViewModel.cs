/*
 * Shows the profile page that ends onboarding. While the page is open, the dashboard web view is
 * preloaded, and the page receives the user's bearer token when one exists. When the page reports
 * OnboardingCompleted, the flag is recorded for the current user. The user then goes to the
 * dashboard if the console is connected, or to the BLE scanning view otherwise.
 */
using PCLStorage;
using Shire.Core.Services;
using Wolf.Core.Services;
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using Wolf.Core.ViewModels.Dashboard;
using System.Collections.Generic;
using Wolf.Core.Util;
using System.Collections;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform;

namespace Wolf.Core.ViewModels.Onboarding
{
	public class OnboardingPersonalizationViewModel : BaseOnboardingViewModel
	{
        static public string PageProfile = "wolf-user-profile";
        /// <summary>
        /// Optional in the constructor, but HandleOnboardingCompleted reads ConnectionState from
        /// it, so it must be non-null by the time the page reports completion.
        /// </summary>
        private readonly IBleConsoleService bleConsoleService;
        public static string WebViewUrl => BaseUrl + "?page=" + PageProfile;
        protected override string Url => WebViewUrl;

		public OnboardingPersonalizationViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService,
            IBleConsoleService bleConsoleService = null) : base(localSettings, featureFlagManager, apiService)
		{
            this.bleConsoleService = bleConsoleService;
		}

        public override Task OnViewShown()
        {
            // Preloading while the user fills in the profile readies the dashboard page for the
            // navigation that follows.
            DashboardViewModel.PreloadWebview(ApiService, localSettings, IsTablet);
            return base.OnViewShown();
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);

            // The handler takes no arguments from the page.
            bridge.Expose("OnboardingCompleted", HandleOnboardingCompleted);
        }

		public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
		{
            if (additionalConfigs == null)
            {
                additionalConfigs = new Dictionary<string, string>();
            }

            // If there is no token, the page gets its other configs without bearerToken and an
            // error is logged.
            var accessToken = ApiService.Token?.AccessToken;
            if (accessToken != null)
            {
                additionalConfigs["bearerToken"] = accessToken;
            }
            else
            {
                Log.Error(Tag, "ERROR: Attempting to show user Profile view when no AccessToken exists in apiService.");
            }

            base.WebViewFinishedNavigating(additionalConfigs);
		}

        private void HandleOnboardingCompleted()
        {
            // Show Dashboard/Build/Scanning
            localSettings.SetCompletedOnboarding(ApiService.CurrentlyAuthenticatedUserId);
            // Only the Connected state skips scanning; every other state goes to the BLE scanning
            // view.
            if (bleConsoleService.ConnectionState == ConsoleConnectionState.Connected)
            {
                NavigateToDashboardViewModel();
            }
            else
            {
                ShowBleScanningView();
            }
        }
	}
}
