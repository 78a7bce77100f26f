/*
 * Preloads the onboarding join and login web views for the onboarding wall screen, in that order,
 * with no device or login check. Each page gets its own call to the shared onboarding config
 * helper before it is preloaded, and every step is awaited before the next one starts. No
 * exception is caught, so a failure faults the returned task and skips any later preload.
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
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Wolf.Core
{
    [WebviewPreloader(typeof(OnboardingWallViewModel))]
    public class OnboardingWallPreloadManager : BasePreloadManager
    {
        public OnboardingWallPreloadManager(IWebViewStore webViewStore,
                                            IMvxMainThreadDispatcher mainThreadDispatcher,
                                            IFeatureFlagManager ffm,
                                            IFenrevioApiService apiService,
                                            ILocalSettings localSettings,
                                            IDeviceInformation deviceInfo,
                                            IHardwareInfo hardwareInfo,
                                            IPreferenceResolver preferenceResolver,
                                            IConnectivity connectivity,
                                            IWebViewConfigService webViewConfigService) : base(webViewStore, mainThreadDispatcher, ffm,
                                                               apiService, localSettings,
                                                               deviceInfo, hardwareInfo,
                                                               preferenceResolver, connectivity, webViewConfigService)
        {

        }

        public override async Task DoPreload(MvxViewModelRequest request)
        {
            var joinUrl = OnboardingJoinViewModel.WebViewUrl;
            // Configs are fetched once per page, even though both pages use the same helper.
            var joinConfigs = await BaseOnboardingViewModel.GetWebViewConfigs(webViewConfigService);
            PreloadWebView(joinUrl, joinConfigs, 45);

            var loginUrl = OnboardingLoginViewModel.WebViewUrl;
            var loginConfigs = await BaseOnboardingViewModel.GetWebViewConfigs(webViewConfigService);
            // Runs only after the join preload has returned.
            PreloadWebView(loginUrl, loginConfigs, 45);
        }
    }
}
