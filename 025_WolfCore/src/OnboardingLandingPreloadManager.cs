/*
 * Preloads the onboarding activate and login web views when the landing screen is shown, each with
 * configs from the shared onboarding helper. It calls the web view store directly rather than the
 * base class's PreloadWebView. There is no try/catch, so an exception from a config lookup or a
 * preload faults the task that DoPreload returns.
 */
using System.Threading.Tasks;
using fenreVio.Api;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Hardware;
using Shire.Core.Services;
using Shire.Core.WebView;
using Wolf.Core.Services;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.Webview;
using NodaTime;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Wolf.Core
{
    [WebviewPreloader(typeof(OnboardingLandingViewModel))]
    public class OnboardingLandingPreloadManager : BasePreloadManager
    {
        public OnboardingLandingPreloadManager(IWebViewStore webViewStore,
            IMvxMainThreadDispatcher mainThreadDispatcher,
            IFeatureFlagManager ffm,
            IFenrevioApiService apiService,
            ILocalSettings localSettings,
            IDeviceInformation deviceInfo,
            IHardwareInfo hardwareInfo,
            IPreferenceResolver preferenceResolver,
            IConnectivity connectivity,
            IWebViewConfigService webViewConfigService) : base(webViewStore, mainThreadDispatcher,
                                                               ffm, apiService, localSettings,
                                                               deviceInfo, hardwareInfo,
                                                               preferenceResolver, connectivity,
                                                               webViewConfigService)
        {

        }

        public override async Task DoPreload(MvxViewModelRequest request)
        {
            // The activate lookup and preload finish before the login lookup starts, so a throw
            // here also skips the login preload.
            webViewStore.PreloadWebView(OnboardingActivateViewModel.WebViewUrl, await BaseOnboardingViewModel.GetWebViewConfigs(webViewConfigService), 45);
            webViewStore.PreloadWebView(OnboardingLoginViewModel.WebViewUrl, await BaseOnboardingViewModel.GetWebViewConfigs(webViewConfigService), 45);
            // Note(WF-19541): No need to preload the payments forms for landing page. It'll happen on next page.
        }
    }
}
