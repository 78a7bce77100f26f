/*
 * Hosts the trophy case web page under the main toolbar, opening the library web view at an entry
 * point that defaults to "trophy-case". It also acts as a web view data provider for the "library"
 * scheme; it is registered with the data service in the constructor and unregistered in Dispose.
 * Init stores the entry point and refreshes the URLs. GetAdditionalConfig then sends the page
 * credentials, a token, the gateway URL, the unit setting and the entry point.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Extensions;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.Webview;
using Newtonsoft.Json;
using fenreVio.Api;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.WebView;
using MvvmCross.Platform;

namespace Wolf.Core.ViewModels.TrophyCase
{
    public class TrophyCaseViewModel : MainToolbarViewModel, IWebViewDataProvider
    {
        private const string Tag = "TrophyCase";
        public const string SchemeString = "library";
        public const string EntryPointKeyString = "entry-point";

        private string entryPoint;
        private readonly IWebViewDataService webViewDataService;

        public override int WebviewTTL => 0;

        /// <summary>
        /// When Init supplied no entry point, the URL uses the "trophy-case" route.
        /// </summary>
        protected override string Url => LibraryAthenaeumViewModel.GetWebViewUrl(featureFlagManager, entryPoint ?? "trophy-case");

        public override string WebviewName => Tag;
        public override string LogTag => Tag;

        public TrophyCaseViewModel(
            ILocalSettings localSettings,
            fenreVio.Api.IFenrevioApiService fenrevioApi,
            IFeatureFlagManager featureFlagManager,
            IFailedUploadMonitor failedUploadMonitor, 
            IWebViewDataService webViewDataService, 
            IModalityChangeService modalityChangeService, 
            IWebViewUrlParameterService webViewUrlParameterService,
            IUpgradeService upgradeService, 
            IWebviewSettings webviewSettings, 
            ICurrentConsoleService currentConsoleService
            ) : 
            base(
                localSettings, 
                featureFlagManager, 
                ToolbarMode.Challenges, 
                fenrevioApi, 
                failedUploadMonitor, 
                modalityChangeService, 
                webViewUrlParameterService, 
                upgradeService, 
                webviewSettings, 
                currentConsoleService)
        {
            try
            {
                HeaderToolbarText.Value = AppStrings.TrophyCase;

                this.webViewDataService = webViewDataService;
                webViewDataService.RegisterProvider(this);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public void Init(LibraryAthenaeumViewModel.NavObject nav)
        {
            // A null nav object leaves entryPoint null, which makes Url fall back to the
            // trophy-case route.
            entryPoint = nav?.EntryPoint;
            SetDefaultToolbarMode(ToolbarMode.Challenges);
            // Called after entryPoint is stored so the recomputed Url includes it.
            OnUrlsUpdated(null);
        }

        protected override void SetupHeaderToolbar()
        {
            // The header is reset only before the view has been shown once; later shows keep
            // whatever text it has.
            if (viewShownCount < 1)
            {
                HeaderToolbarText.Value = AppStrings.TrophyCase;
            }
        }

        public override async Task<IDictionary<string, string>> GetAdditionalConfig()
        {
            var setupParams = new Dictionary<string, string>();
            // If the environment is not an IWolfEnvironment, the library client id and secret are
            // null.
            var environment = fenrevioApi.Environment as IWolfEnvironment;
            var libraryClientId = environment?.LibraryClientId;
            var libraryClientSecret = environment?.LibraryClientSecret;
            var token = await fenrevioApi.GetToken();
            var useMetricUnits = await Mvx.Resolve<ISettingsRouter>().GetIsMetric();

            setupParams["clientId"] = libraryClientId;
            setupParams["clientSecret"] = libraryClientSecret;
            setupParams["token"] = token;
            setupParams["baseGatewayAPIUrl"] = fenrevioApi.Environment.BaseGatewayAPIUrl;
            setupParams["verbose"] = WebviewParamValues.WebviewParamValue(false);
            setupParams["useMetricUnits"] = WebviewParamValues.WebviewParamValue(useMetricUnits);
            // The MethodToSetConfigs entry carries the name of the page method that receives these
            // settings.
            setupParams[Shire.Core.Services.JavascriptBridge.MethodToSetConfigs] = WebviewMethodOldInitializeWebview;

            if (entryPoint.IsNotNullOrWhiteSpace())
            {
                // The entry point is percent-decoded before it is sent, so "a%2Fb" becomes "a/b".
                setupParams["entryPoint"] = Uri.UnescapeDataString(entryPoint);
            }

            return setupParams;
        }

        public string Scheme => SchemeString;


        public Task<string> GetData(Uri uri)
        {
            if (uri.Host == EntryPointKeyString)
            {
                return Task.FromResult(entryPoint);
            }

            throw new KeyNotSupportedException($"Library didn't recognize key {uri.OriginalString}");
        }

        public string[] GetAllSupportedKeys()
        {
            // Lists the one key GetData can answer, so the two must be kept in step.
            return new[]
            {
                EntryPointKeyString,
            };
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // Removes this provider before base disposal; the isDisposed check above returns early
            // when it is already set.
            webViewDataService.UnregisterProvider(this);

            // The base lets go of the web view holder.

            base.Dispose();
        }
    }
}
