/*
 * Web-page onboarding step that shows the activation-steps page of BaseUrl. It closes itself when
 * the page calls the ManualActivationCompleted function that is exposed on the JavaScript bridge.
 */
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Onboarding;
using Shire.Core.Services;
using fenreVio.Api;

namespace Wolf.Core.ViewModels.Ble
{
	public class BleActivateInstructionStepsViewModel : BaseOnboardingViewModel
	{
		public static string WebViewUrl => $"{BaseUrl}?page={PageActivate}";
		protected override string Url => WebViewUrl;
        public override string LogTag => "Ble";

        private static string PageActivate = "activation-steps";
        
        public BleActivateInstructionStepsViewModel(
            ILocalSettings localSettings,
            IFeatureFlagManager featureFlagManager,
            IFenrevioApiService apiService
        )
            : base(localSettings, featureFlagManager, apiService) { }
        
        public override void BuildBridge(IJavascriptBridge bridge)
        {
	        base.BuildBridge(bridge);
	        
            // This runs after the base registrations, so it adds to the bridge and leaves the base
            // functions in place.
            bridge.Expose("ManualActivationCompleted", DoClose);
        }
    }
}
