/*
 * Preloads the onboarding wall web view while the launch screen is up, and flushes it again when
 * that screen closes. DoPreload asks the base class to preload only when the device is known not
 * to be built in and no user is logged in. DoClose flushes the same URL whatever view model it is
 * given. The dependencies are only forwarded to BasePreloadManager, whose deviceInfo, apiService
 * and webViewStore members are used here.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.ViewModels.Onboarding;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Hardware;
using Shire.Core.Services;
using Shire.Core.WebView;
using Wolf.Core.Services;
using Wolf.Core.Services.WebView;
using Wolf.Core.Webview;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Wolf.Core
{
    [WebviewPreloader(typeof(LaunchScreenViewModel))]
    public class LaunchScreenPreloadManager : BasePreloadManager
    {
        public LaunchScreenPreloadManager(IWebViewStore webViewStore,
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
                                                             deviceInfo, hardwareInfo, preferenceResolver, connectivity, webViewConfigService)
        {
        }

        public override Task DoPreload(MvxViewModelRequest request)
        {
            try
            {
                // The lifted comparison is false when deviceInfo is null, so an unknown device
                // skips the preload just as a built-in one does.
                if (deviceInfo?.IsBuiltIn == false && !apiService.HasLoggedInUser)
                {
                    // No configs are passed for this URL, unlike the onboarding managers that
                    // fetch configs before preloading.
                    PreloadWebView(OnboardingWallViewModel.WebViewUrl, null, 45);
                }
            }
            catch (Exception e)
            {
                // The failure is logged and swallowed, so the launch screen still gets a completed
                // task.
                Log.Error("WebView", "Could not preload OnboardingWallViewModel because of an exception", e);
            }
            return Task.CompletedTask;
        }

        public override Task DoClose(ShireBaseViewModel whichViewModel)
        {
            // Runs even when DoPreload skipped the preload, so it must cope with a URL that was
            // never preloaded.
            webViewStore.Flush(OnboardingWallViewModel.WebViewUrl);
            return Task.FromResult(0);
        }
    }
}
