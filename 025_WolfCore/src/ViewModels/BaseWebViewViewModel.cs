using fenreVio.Logger;
using ModernHttpClient;
using Newtonsoft.Json;
using Shire.Core.ShireMvx;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.WebView;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Wolf.Core.Services;
using MvvmCross.FieldBinding;

namespace Wolf.Core.ViewModels
{
    /// <summary>
    /// Base for screens hosting a web view. It follows feature-flag URL changes and can probe the
    /// host before loading.
    /// </summary>
    public abstract class BaseWebViewViewModel : BaseInternetConnectionViewModel, IWebViewDelegate, IWebViewNavigationDelegate
    {
        public class NavObject
        {
            public string path { get; set; }
        }

        public event EventHandler<string> OpenUrl;

        private IDisposable urlsUpdateSub;

        bool hostCheckFinished;

        readonly IFeatureFlagManager featureFlagManager;

        protected string webviewPath;

        protected JavascriptBridge Bridge;

        protected abstract string Url { get; }

        /// <summary>
        /// Seconds a preloaded copy of this screen's web view stays usable; 0 keeps none.
        /// </summary>
        public virtual int WebviewTTL => Wolf.Core.WebView.WebviewHolderFactory.DefaultWebviewTTL;

        /// <summary>
        /// The name this screen's web view is reported under.
        /// </summary>
        public virtual string WebviewName => GetType().Name;

        protected IFeatureFlagManager FeatureFlagManager
        {
            get
            {
                return featureFlagManager;
            }
        }

        [DependsOn(nameof(localSettings))]
        public bool ShouldCacheWebPages
        {
            get
            {
                return !localSettings.InDebugMode;
            }
        }

        [DependsOn(nameof(localSettings))]
        public bool EnableChromeDebugging
        {
            get
            {
                return localSettings.InDebugMode;
            }
        }

        private INC<string> _webViewUrl;
        public INC<string> WebviewUrl
        {
            get
            {
                // Created lazily on first read, because Url is abstract and may depend on subclass
                // state not yet set during base construction.
                if (_webViewUrl == null)
                {
                    var url = string.Empty;
                    try
                    {
                        url = localSettings.IsWebviewVerboseMode ? $"{Url}?verbose" : Url;
                    }
                    catch (NotImplementedException)
                    {
                        // Not important, the url will just initialize as empty string
                    }

                    _webViewUrl = new NC<string>(url);
                }

                return _webViewUrl;
            }
        }

        public virtual bool DisableAutoFinishLoad
        {
            get
            {
                return false;
            }
        }

        public virtual bool DisableWebViewScrollingExceptWhenKeyboardIsShowing
        {
            get
            {
                return false;
            }
        }

        protected virtual bool ShouldPerformAdditionalHostCheck
        {
            get
            {
                return false;
            }
        }

        protected BaseWebViewViewModel(ILocalSettings localSettings, IFeatureFlagManager featureFlagManager) : base(localSettings)
        {
            this.featureFlagManager = featureFlagManager;

            // Subscribed for the object's lifetime and released only in Dispose.
            urlsUpdateSub = featureFlagManager.WhenUrlsUpdated.Subscribe(OnUrlsUpdated);
        }

        public virtual void Init(NavObject nav)
        {
            if (!string.IsNullOrEmpty(nav.path))
            {
                webviewPath = nav.path;
            }

            // The host probe runs once per instance. Init does not wait for it, so the page may
            // begin loading before a failure is reported.
            if (ShouldPerformAdditionalHostCheck && !hostCheckFinished)
            {
                Task.Run(async () =>
                {
                    var result = await CheckHostResponse();
                    hostCheckFinished = true;
                    if (!result)
                    {
                        // Runs on a thread-pool thread, so overrides must marshal any UI work
                        // themselves.
                        WebViewErrorLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Checks whether the host behind the web view url responds successfully.
        /// </summary>
        /// <returns>The host response.</returns>
        private async Task<bool> CheckHostResponse()
        {
            // Any exception or non-2xx status yields false; the probe requests the bare Url
            // without the verbose suffix.
            var success = false;
            using (NativeMessageHandler handler = new NativeMessageHandler())
            {
                using (HttpClient client = new HttpClient(handler))
                {
                    try
                    {
                        var response = await client.GetAsync(Url);
                        if (response?.IsSuccessStatusCode ?? false)
                        {
                            success = true;
                        }
                    }

                    catch (Exception ex)
                    {
                        Log.Error("Api", $"Could not validate if host is responsive in {GetType().Name}: {ex}");
                    }
                }
            }

            return success;
        }


        public virtual void BuildBridge(JavascriptBridge bridge)
        {
            Bridge = bridge;
            bridge.Expose("CloseWebview", DoClose);
            bridge.Expose("OpenUrl", (IDictionary<string, string> parameters) => HandleOpenUrl(parameters));
        }

        void OnUrlsUpdated(IDictionary<string, string> a)
        {
            // Reassigning only on a real change avoids reloading the web view when the flag update
            // leaves this screen's URL unchanged.
            var url = localSettings.IsWebviewVerboseMode ? $"{Url}?verbose" : Url;
            if (url != WebviewUrl.Value)
            {
                Log.Trace("WebView", $"{GetType().Name}: Reloading webview with URL: {url}");
                WebviewUrl.Value = url;
            }
        }

        void HandleOpenUrl(IDictionary<string, string> parameters)
        {
            // A bridge call without a "url" key throws KeyNotFoundException.
            OpenUrl?.Invoke(this, parameters["url"]);
        }

        public virtual void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null) { }

        public virtual void WebViewErrorLoading(IDictionary<string, string> additionalConfigs = null) { }

        public override void Dispose()
        {
            base.Dispose();
            urlsUpdateSub?.Dispose();
            urlsUpdateSub = null;
        }

        public virtual void WebViewStateChanged(WebViewState state, IDictionary<string, string> additionalConfigs = null) { }

        public virtual void WebViewErrorCodeResponse(HttpStatusCode statusCode, IDictionary<string, string> additionalConfigs = null)
        {
            // Any HTTP error status is handled the same as a load failure unless a subclass
            // overrides this.
            WebViewErrorLoading(additionalConfigs);
        }
    }
}
