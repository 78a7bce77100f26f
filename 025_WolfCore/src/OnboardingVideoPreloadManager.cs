/*
 * Preloads the onboarding wall web view, with no configs, whenever the video onboarding screen is
 * shown. It is a synchronous override that returns an already completed task. Unlike the launch
 * screen manager, it applies no device or login check and catches nothing.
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
    [WebviewPreloader(typeof(OnboardingVideoViewModel))]
    public class OnboardingVideoPreloadManager : BasePreloadManager
    {
        public OnboardingVideoPreloadManager(IWebViewStore webViewStore,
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
                                                                  preferenceResolver, connectivity, webViewConfigService)
        {

        }

        public override Task DoPreload(MvxViewModelRequest request)
        {
            // The method is not async, so an exception here is thrown straight to the caller
            // instead of arriving as a faulted task.
            PreloadWebView(OnboardingWallViewModel.WebViewUrl, null, 45);
            return Task.CompletedTask;
        }
    }
}
