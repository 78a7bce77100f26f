/*
 * One cache entry: a web view, its url and a private copy of the configs given at preload, plus
 * the seconds of TTL left, which the store counts down. As the view's navigation delegate, it
 * merges those configs with any extra ones when navigation finishes. It then calls the page's
 * bridge method named in the merged configs.
 */
using System.Collections.Generic;
using Shire.Core.Services;

namespace Shire.Core.WebView
{
    public class WebViewStoreObject : IWebViewNavigationDelegate
    {
        public string Url { get; private set; }
        public IWebView WebView { get; private set; }
        public IDictionary<string, string> Configs { get; private set; }
        public int ttlRemaining = 0;

        public WebViewStoreObject(string url, IWebView webview, IDictionary<string, string> configs)
        {
            Url = url;
            WebView = webview;
            // Copied so later changes to the caller's dictionary do not reach the page; null
            // configs stay null.
            if (configs != null) Configs = new Dictionary<string, string>(configs);
        }

        public void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
        {
            var dictToCall = new Dictionary<string, string>();
            if (Configs != null)
            {
                foreach (var item in Configs)
                {
                    // Extra configs are copied second and win on a shared key: stored {a: 1} with
                    // extra {a: 2} sends a = 2.
                    dictToCall[item.Key] = item.Value;
                }
            }

            if (additionalConfigs != null)
            {
                foreach (var item in additionalConfigs)
                {
                    dictToCall[item.Key] = item.Value;
                }
            }
            string val;
            if (dictToCall.TryGetValue(JavascriptBridge.MethodToSetConfigs, out val))
            {
                // The method name is taken out so only the data entries are passed to the bridge.
                dictToCall.Remove(JavascriptBridge.MethodToSetConfigs);
                WebView.Bridge.Call(val, dictToCall);
            }
            else
            {
                fenreVio.Logger.Log.Trace(Core.Analytics.LogConstants.WebView, $"WebViewFinishedNavigating with invalid method name");
            }
        }

        public virtual void WebViewErrorLoading(IDictionary<string, string> additionalConfigs = null)
        {
        }

        public virtual void WebViewStateChanged(WebViewState state, IDictionary<string, string> additionalConfigs = null)
        {
        }

        public virtual void WebViewErrorCodeResponse(System.Net.HttpStatusCode statusCode, IDictionary<string, string> additionalConfigs = null)
        {
            // An error status is handled as a load error, which does nothing here unless a
            // subclass overrides it.
            WebViewErrorLoading(additionalConfigs);
        }
    }
}
