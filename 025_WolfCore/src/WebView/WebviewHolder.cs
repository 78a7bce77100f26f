/*
 * Holds one web view with its URL, key and time-to-live counters, and runs the startup exchange
 * with the page's JavaScript bridge. When the page reports ready, WebViewIsReady stores the page's
 * parameters, raises WebviewIsReady and starts WebviewInitialization. That method loads configs on
 * the main thread, runs the SetupWebview hook and then sends the merged InitializationParameters
 * to a bridge method. The page can also request data through the exposed GetData task, which
 * answers with a DataAvailable call. Deep links and queued WebViewMessages wait until
 * communication is possible, and DidPayloadChange checks the saved parameters against the current
 * user, software number and unit setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Logger;
using MoreLinq;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Newtonsoft.Json;
using Shire.Core.ShireMvx;
using Shire.Core.WebView;
using Wolf.Core.Services;
using Wolf.Core.Services.MainThread;
using Wolf.Core.Services.WebView;
using Wolf.Core.Util;
using Shire.Core.Services;

namespace Wolf.Core.WebView
{
    public class WebviewHolder : IWebViewNavigationDelegate, IDisposable
    {
        public const string WebviewMethodInitializeWebview = "InitializeWebview";

        /// <summary>
        /// Bridge method used when the parameters have no "keys" entry; it is virtual so a subclass
        /// can name another.
        /// </summary>
        public virtual string WebviewMethodOldInitializeWebview
        {
            get { return "InitializeApp"; }
        }

        public event EventHandler<WebViewState> WebviewStateChanged;

        public string LogTag { get { return "WebViewStoreObject"; } }
        public string Url { get; private set; }

        public string Key { get; private set; }
        public IWebView WebView { get; protected set; }
        protected readonly IWebViewDataService webViewDataService;

        private readonly IMainThreadService mainThreadService;
        private readonly IWebViewConfigService webViewConfigService;
        private readonly IFenrevioApiService fenrevioApi;
        private readonly ISettingsRouter settingsRouter;
        private readonly IDeviceInformation deviceInfo;
        private readonly IModalityChangeService modalityChangeService;

        /// <summary>
        /// Deep link held for the next initialization call. It is written in SendDeepLink and read
        /// and reset in CallWebviewInitializationBridge under the same lock, so a link stored while
        /// the bridge call runs lands either before the read or after the reset.
        /// </summary>
        private string SavedDeepLinkToSend { get; set; }

        public IDictionary<string, string> Configs { get; private set; }
        /// <summary>
        /// Source of extra configs for the old config path, and it may be null. Entries it returns
        /// overwrite base configs that have the same key.
        /// </summary>
        protected Func<Task<IDictionary<string, string>>> GetAdditionalConfig;

        private bool _isReadyToCommunicate;

        public bool IsReadyToCommunicate
        {
            get { return _isReadyToCommunicate; }
            // Only a real change of value has any effect. Switching to true replays the queued
            // WebViewMessages once, so setting true again does nothing.
            set
            {
                if (_isReadyToCommunicate == value)
                    return;

                _isReadyToCommunicate = value;

                if (_isReadyToCommunicate)
                    HandlePreviousMessages();
            }
        }

        public IDictionary<string, string> InitializationParameters { get; set; }

        public int TtlRequested { get; set; }
        public int TtlRemaining { get; set; }

        public event EventHandler WebviewFinishedNavigating;
        public event EventHandler WebviewErrorLoading;
        public event EventHandler<IDictionary<string, string>> WebviewIsReady;

        /// <summary>
        /// Pending bridge calls stored as a method name and its arguments; HandlePreviousMessages
        /// drains and clears them.
        /// </summary>
        public List<Tuple<string, IDictionary<string, string>>> WebViewMessages = new();

        private readonly object synchronizeCallWebviewInitializationBridge = new();

        public WebviewHolder(string url, IWebView webview, int ttl, string key,
            Func<Task<IDictionary<string, string>>> getAdditionalConfig)
        {
            Url = url;
            Key = key;
            WebView = webview;
            TtlRemaining = ttl;
            InitializationParameters = new Dictionary<string, string>();

            webViewDataService = Mvx.Resolve<IWebViewDataService>();
            mainThreadService = Mvx.Resolve<IMainThreadService>();
            webViewConfigService = Mvx.Resolve<IWebViewConfigService>();
            fenrevioApi = Mvx.Resolve<IFenrevioApiService>();
            settingsRouter = Mvx.Resolve<ISettingsRouter>();
            deviceInfo = Mvx.Resolve<IDeviceInformation>();
            modalityChangeService = Mvx.Resolve<IModalityChangeService>();

            GetAdditionalConfig = getAdditionalConfig;

            // Lets the page's JavaScript ask for data by calling GetData; the answer comes back
            // through a DataAvailable bridge call.
            WebView.Bridge.ExposeTask("GetData", WebViewGetData);
        }

        protected void InvokeWebviewIsReady(IDictionary<string, string> initializationParameters = null)
        {
            WebviewIsReady?.Invoke(this, initializationParameters);
        }


        private void HandlePreviousMessages()
        {
            // Entries with a blank method name are skipped. The list is cleared afterwards in
            // every case, so each message goes out at most once.
            WebViewMessages?.DoForEach(x =>
            {
                if (!string.IsNullOrWhiteSpace(x.Item1))
                    WebView.Bridge?.Call(x.Item1, x.Item2);
            });


            WebViewMessages?.Clear();
        }

        public virtual void WebViewIsReady(IDictionary<string, string> initializationParameters = null)
        {
            // A null argument becomes an empty dictionary, so later lookups and merges need no
            // null checks.
            InitializationParameters = initializationParameters ?? new Dictionary<string, string>();
            // This sets the web view's own flag. The holder's IsReadyToCommunicate property, which
            // replays queued messages, is not changed here.
            WebView.IsReadyToCommunicate = true;
            InvokeWebviewIsReady(initializationParameters);
            WebviewInitialization();
        }

        protected async Task WebViewGetData(IDictionary<string, string> obj)
        {
            if (obj == null)
                return;

            var sensitiveDataKeys = WebViewDataService.SensitiveDataKeys;

            // Nothing is sent to the page when the data service returns null.
            if (await webViewDataService.GetData(obj) is { } data)
            {
                var logMessage = JsonObfuscator.PrepareJsonForLogging(
                    JsonConvert.SerializeObject(data.ToList()), "\"", "\":\"", ".+?", "\"");
                // Before logging, each key listed in SensitiveDataKeys has its value replaced. If
                // "token" is listed, a pair "token":"abc" is logged as "token":"sensitive
                // information hidden".
                var filteredLogMessage =
                    sensitiveDataKeys.Aggregate(logMessage, (current, sensitiveKey) =>
                        Regex.Replace(current, "\"" + sensitiveKey + "\":\".+?\"",
                            "\"" + sensitiveKey + "\":\"sensitive information hidden\""));

                // Dispose may clear WebView while GetData is still awaited, so the view is checked
                // only after the await.
                if (WebView is null)
                {
                    Log.Trace("WebView",
                        $"Tried to call DataAvailable with {filteredLogMessage} but the webview was null. Assuming we navigated away before GetData completed.");
                    return;
                }

                WebView.Bridge?.Call("DataAvailable", data);

                Log.Trace("WebView",
                    $"DataAvailable Called with ${filteredLogMessage}");
            }
        }

        public virtual void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
        {
            WebviewFinishedNavigating?.Invoke(this, EventArgs.Empty);
        }

        public virtual void WebViewErrorLoading(IDictionary<string, string> additionalConfigs = null)
        {
            WebviewErrorLoading?.Invoke(this, EventArgs.Empty);
        }

        public virtual void WebViewStateChanged(WebViewState state, IDictionary<string, string> additionalConfigs = null)
        {
            WebviewStateChanged?.Invoke(this, state);
        }

        public void OnWebViewRenderProcessGone()
        {
            Log.Trace("WebView", "OnWebViewRenderProcessGone called in WebviewHolder");
        }

        /// <summary>
        /// HTTP error responses are handled as load errors and raise WebviewErrorLoading.
        /// </summary>
        public virtual void WebViewErrorCodeResponse(System.Net.HttpStatusCode statusCode, IDictionary<string, string> additionalConfigs = null)
        {
            Log.Trace("WebView", $"WebViewErrorCodeResponse WebViewErrorLoading on {statusCode}");
            WebViewErrorLoading();
        }

        public virtual void WebviewInitialization()
        {
            // Runs off the calling thread. InitializeConfigs is sent to the main thread and
            // awaited, then SetupWebview and the bridge call run on a pool thread, so overrides of
            // SetupWebview run off the main thread.
            Task.Run(async () =>
            {
                await mainThreadService.InvokeOnMainThreadAsync(InitializeConfigs);

                SetupWebview();

                CallWebviewInitializationBridge();
            });
        }

        /// <summary>
        /// Replaces the extra-config source and repeats the whole initialization, so the page
        /// receives a new initialization call.
        /// </summary>
        public void InitializeWithUpdatedConfigs(Func<Task<IDictionary<string, string>>> getAdditionalConfig)
        {
            GetAdditionalConfig = getAdditionalConfig;
            WebviewInitialization();
        }

        public virtual async Task InitializeConfigs()
        {
            // With a "keys" entry, the page's own parameters serve as the request to the data
            // service; without one, base and extra configs are gathered instead. Either result is
            // merged into InitializationParameters, overwriting matching keys and keeping the
            // rest.
            var initializationParameters = InitializationParameters.ContainsKey("keys")
                ? await webViewDataService.GetData(InitializationParameters)
                : await GetOldConfig();

            initializationParameters?.ToList().ForEach(x => InitializationParameters[x.Key] = x.Value);
        }

        protected async Task<Dictionary<string, string>> GetOldConfig(OptionalConfigs excludedConfigs = OptionalConfigs.None)
        {
            var result = new Dictionary<string, string>();

            // Any failure is logged, and whatever was gathered before it is returned, which can be
            // an empty dictionary.
            try
            {
                result = await webViewConfigService?.GetBaseConfigsExcluding(excludedConfigs) ?? new();
                var additionalConfigs = GetAdditionalConfig != null
                    ? await GetAdditionalConfig.Invoke()
                    : new Dictionary<string, string>();
                additionalConfigs.ForEach(x => result[x.Key] = x.Value);
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, ex.Message, ex);
            }

            return result;
        }

        /// <summary>
        /// Hook for subclasses; it runs after configs are loaded and before the bridge call.
        /// </summary>
        public virtual void SetupWebview()
        {
        }

        public virtual void CallWebviewInitializationBridge()
        {
            lock (synchronizeCallWebviewInitializationBridge)
            {
                // Pages that asked for data by "keys" get the new method, and all others get the
                // old one.
                var methodToCall = InitializationParameters.ContainsKey("keys")
                    ? WebviewMethodInitializeWebview
                    : WebviewMethodOldInitializeWebview;

                if (WebView?.Bridge is null)
                {
                    Log.Warn("WebView",
                        "Webview was bad when calling CallWebviewInitializationBridge (webview or bridge was null, skipping the webview initialization call");
                    return;
                }

                // The saved deep link is sent under "deepLink" for this one call only. It is reset
                // to empty so it is not sent twice, and the entry is removed afterwards so it does
                // not stay in the stored parameters.
                InitializationParameters["deepLink"] = SavedDeepLinkToSend;
                SavedDeepLinkToSend = string.Empty;

                // When the parameters name their own config method under MethodToSetConfigs, that
                // name replaces the default. The entry is removed first so it is not passed to the
                // page.
                if (InitializationParameters.TryGetValue(JavascriptBridge.MethodToSetConfigs, out string configMethodName))
                {
                    InitializationParameters.Remove(JavascriptBridge.MethodToSetConfigs);
                    WebView.Bridge.Call(configMethodName, InitializationParameters);
                }
                else
                {
                    WebView.Bridge.Call(methodToCall, InitializationParameters);
                }

                InitializationParameters.Remove("deepLink");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task<bool> DidPayloadChange()
        {
            // Checks run in order and stop at the first change found, so the async lookups are
            // skipped once an earlier check differs.
            var result = DidUserChange();

            if (!result)
                result = await DidSoftwareNumberChange();

            if (!result)
                result = await DidUnitOfMeasurementChange();

            return result;
        }

        protected virtual void Dispose(bool disposing)
        {
            Log.Trace("WebView", "Disposing the WebViewStoreObject with url: " + Url);

            Url = null;
            Configs?.Clear();
            Configs = null;


            if (WebView is not null)
            {
                WebView.DidNavigateDelegate = null;
            }

            try
            {
                // The view is disposed unless it is an Android web view that is not flushable;
                // such a view is only dropped from this holder.
                if (WebView is not null && WebView is not IAndroidWebView ||
                    WebView is not null && WebView.IsFlushable) WebView?.DisposeIfDisposable();
            }
            catch (ObjectDisposedException e)
            {
                Log.Error("WebView", "WebviewHolder - WebView already disposed on disposal.", e);
            }
            catch (Exception e)
            {
                Log.Error("WebView", "WebviewHolder - there was a problem trying to dispose of the WebView.", e);
            }

            WebView = null;
        }

        private bool DidUserChange()
        {
            var previousUserId = InitializationParameters?.GetValueSafely("userId", null);
            // A missing stored user id counts as no change. Otherwise any difference from the
            // current user counts as a change, including when no user is signed in.
            return previousUserId.HasValue() && previousUserId != fenrevioApi.CurrentlyAuthenticatedUser?.Id;
        }

        private async Task<bool> DidSoftwareNumberChange()
        {
            var previousSN = InitializationParameters?.GetValueSafely("softwareNumber", null);
            var currentSN =
                await modalityChangeService.GetOverrideSoftwareNumber(deviceInfo?.SoftwareNumber.ToString());

            return previousSN.HasValue() && previousSN != currentSN;
        }

        private async Task<bool> DidUnitOfMeasurementChange()
        {
            var previous = InitializationParameters?.GetValueSafely("useMetricUnits", null);
            // bool.ToString gives "True" or "False", so the result is lower-cased to compare with
            // a stored "true" or "false".
            var current = (await settingsRouter.GetIsMetric(false).ConfigureAwait(false)).ToString().ToLower();

            return previous.HasValue() && previous != current;
        }

        public virtual void SendDeepLink(string deepLink)
        {
            // Once ready, the link goes straight to the page as DataAvailable. Before that it is
            // saved for the next initialization call, and a later link replaces an earlier unsent
            // one.
            if (IsReadyToCommunicate)
            {
                WebView.Bridge.Call("DataAvailable", new Dictionary<string, string>
                {
                    {"deepLink", deepLink}
                });

                return;
            }

            lock (synchronizeCallWebviewInitializationBridge)
            {
                SavedDeepLinkToSend = deepLink;
            }
        }
    }
}
