/*
 * Warms the onboarding login and payment web views ahead of the join screen, but only on devices
 * known not to be built in. Configs are fetched for each page before its preload, and every step
 * is awaited in turn. The login configs come from the shared onboarding helper and the payment
 * configs from the payment view model's own helper. Any exception is logged, and the returned task
 * still completes normally.
 */
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Logger;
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
    [WebviewPreloader(typeof(OnboardingJoinViewModel))]
    public class OnboardingJoinPreloadManager : BasePreloadManager
    {
        public OnboardingJoinPreloadManager(IWebViewStore webViewStore,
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
            try
            {
                // A null deviceInfo makes this comparison false, so nothing is preloaded.
                if (deviceInfo?.IsBuiltIn == false)
                {
                    var loginUrl = OnboardingLoginViewModel.WebViewUrl;
                    // If this lookup or the login preload throws, control jumps to the catch and
                    // the payment page is never preloaded.
                    var loginConfigs = await BaseOnboardingViewModel.GetWebViewConfigs(webViewConfigService);
                    PreloadWebView(loginUrl, loginConfigs, 45);

                    var paymentUrl = OnboardingPaymentViewModel.WebViewUrl;
                    // Payment pages take their configs from their own source rather than from the
                    // shared onboarding helper.
                    var paymentConfigs = await OnboardingPaymentViewModel.GetWebViewConfigs(webViewConfigService);
                    PreloadWebView(paymentUrl, paymentConfigs, 45);
                }
            }
            catch (System.Exception e)
            {
                Log.Error("WebView", "Could not preload DashboardViewModel webview because of an exception", e);
            }
        }
    }
}
