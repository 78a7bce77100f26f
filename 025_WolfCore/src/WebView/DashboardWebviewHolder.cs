/*
 * Dashboard variant of WebviewHolder. After the base initialization bridge call, it sends
 * "setOverlay" with a JSON false value. When the page reports ready, it stores the initialization
 * parameters and marks the web view ready. InitializeConfigs then merges extra configuration into
 * those parameters.
 */
using fenreVio.Logger;
using Plugin.InAppBilling;
using Polly;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Shire.Core.Analytics;
using Shire.Core.ShireMvx;
using Shire.Core.WebView;
using Pelrenia.Core.Util;
using MvvmCross.Platform;
using Shire.Core.Services;
using Wolf.Core.Services.WebView;

namespace Wolf.Core.WebView
{
    public class DashboardWebviewHolder : WebviewHolder
    {
        public const string SetOverlayMethodKey = "setOverlay";

        public DashboardWebviewHolder(string url, IWebView webview, int ttl, string key,
            Func<Task<IDictionary<string, string>>> getAdditionalConfig) : base(url, webview, ttl, key, getAdditionalConfig)
        {
        }

        public override void CallWebviewInitializationBridge()
        {
            base.CallWebviewInitializationBridge();

            // The value is the JSON text "false"; nothing is sent when the web view or its bridge
            // is null.
            WebView?.Bridge?.Call(SetOverlayMethodKey, new Dictionary<string, string>() { ["value"] = System.Text.Json.JsonSerializer.Serialize(false) });
        }

        public override void WebViewIsReady(IDictionary<string, string> initializationParameters = null)
        {
            // A null argument becomes an empty dictionary so InitializeConfigs can call
            // ContainsKey, but InvokeWebviewIsReady still receives the original, possibly null,
            // argument.
            InitializationParameters = initializationParameters ?? new Dictionary<string, string>();
            WebView.IsReadyToCommunicate = true;
            InvokeWebviewIsReady(initializationParameters);
        }

        public override async Task InitializeConfigs()
        {
            IDictionary<string, string> parameters;
            // If the page asked for "keys", the data service answers with those parameters;
            // otherwise the feature-flag configuration is fetched.
            if (InitializationParameters.ContainsKey("keys"))
            {
                parameters = await webViewDataService.GetData(InitializationParameters);
            }
            else
            {
                parameters = await GetOldConfig(OptionalConfigs.FeatureFlags);
            }

            if (parameters != null)
            {
                // Fetched values overwrite existing entries with the same key; a null result
                // leaves the parameters unchanged.
                parameters.ToList().ForEach(x => InitializationParameters[x.Key] = x.Value);
            }
        }
    }
}
