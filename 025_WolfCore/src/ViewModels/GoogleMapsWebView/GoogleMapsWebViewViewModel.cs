/*
 * Hosts the web map page, whose URL comes from the AtlasWebViewUrl feature flag, and wires it to
 * IGoogleMapsWebViewBridgeService. Construction queues a main-thread preload of that URL in the
 * shared webview holder store. When the page first finishes navigating, the bridge service is
 * marked loaded and the page's setupApp function is called with the config dictionary.
 * WhenWebViewPreLoadFinished then emits once, and later navigations do nothing unless that setup
 * threw.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using System.CodeDom.Compiler;
using System.Reactive.Subjects;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Services.GoogleMapsWebView;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using static Wolf.Core.Resources.AppStrings;

namespace Wolf.Core.ViewModels.GoogleMapsWebView
{
    public class GoogleMapsWebViewViewModel : BaseWebViewViewModel
    {
        /// <summary>
        /// This time-to-live goes both to the base class and to the preload store, so the two use
        /// the same value.
        /// </summary>
        const int GoogleMapsWebViewTTL = 0;
        private readonly IGoogleMapsWebViewBridgeService bridgeService;

        private bool initialLoad = true;
        /// <summary>
        /// Emits a single null value for each successful first-load setup.
        /// </summary>
        private readonly Subject<object> _whenWebViewPreLoadFinished = new Subject<object>();

        public override int WebviewTTL => GoogleMapsWebViewTTL;

        public override string LogTag => "GoogleMapsWebView";

        protected override string Url => featureFlagManager.GetString(FeatureFlags.AtlasWebViewUrl);

        public IObservable<object> WhenWebViewPreLoadFinished => _whenWebViewPreLoadFinished;

        public GoogleMapsWebViewViewModel(
            IGoogleMapsWebViewBridgeService bridgeService,
            ILocalSettings settings,
            IFeatureFlagManager featureFlagManager,
            IFailedUploadMonitor failedUploadMonitor,
            IWebViewUrlParameterService webViewUrlParameterService,
            IWebviewSettings webviewSettings) 
            : base(settings, featureFlagManager, failedUploadMonitor, webViewUrlParameterService, webviewSettings)
        {
            this.bridgeService = bridgeService;

            PreloadWebView();
        }

        /// <summary>
        /// The base call runs first; the bridge service then receives the Bridge property rather
        /// than the raw argument.
        /// </summary>
        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            bridgeService.SetBridge(Bridge);
        }

        public override void OnWebviewFinishedNavigating(object sender, EventArgs e)
        {
            if (!initialLoad)
            {
                return;
            }

            initialLoad = false;

            try
            {
                bridgeService?.SetWebViewLoaded(true);
                Bridge.Call("setupApp", ConfigsForWebView());
                _whenWebViewPreLoadFinished.OnNext(null);
            }
            catch (Exception ex)
            {
                //Error state. Load would need to occur again
                initialLoad = true;
                fenreVio.Logger.Log.Error(LogTag, "Google Maps WebView could not navigate.");
            }

        }

        static Dictionary<string, string> ConfigsForWebView()
        {
            // Maps the bridge's config-method key to the name of the page function that receives
            // the configs.
            return new Dictionary<string, string>
            {
                { JavascriptBridge.MethodToSetConfigs, "setupApp" }
            };
        }

        /// <summary>
        /// Wrapped as a task so that it can be passed as the delegate the preload store calls for
        /// extra configs.
        /// </summary>
        public static Task<IDictionary<string, string>> GetAdditionalConfigs() =>
            Task.FromResult((IDictionary<string, string>)ConfigsForWebView());

        public static void PreloadWebView()
        {
            // Static and resolves its services from the Mvx container, so it can run without an
            // instance; the constructor also calls it.
            var webviewHolderFactory = MvvmCross.Platform.Mvx.Resolve<WebView.IWebviewHolderFactory>();
            var mainThreadDispatcher = MvvmCross.Platform.Mvx.Resolve<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>();
            var featureFlagManager = MvvmCross.Platform.Mvx.Resolve<IFeatureFlagManager>();

            var webviewUrl = featureFlagManager.GetString(FeatureFlags.AtlasWebViewUrl);

            var arbitraryData = ConfigsForWebView();

            // The preload itself is queued on the main thread, and this method returns before it
            // runs.
            mainThreadDispatcher.RequestMainThreadAction(() => {
                webviewHolderFactory.WebviewHolderStore.PreloadWebView(webviewUrl, GoogleMapsWebViewTTL, WebView.WebviewHolderType.Default, GetAdditionalConfigs);
            });
        }
    }
}
