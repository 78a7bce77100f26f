/*
 * Picks the concrete holder class from the requested type: Dashboard yields a
 * DashboardWebviewHolder, and any other value yields a plain WebviewHolder, both built from the
 * same URL, view, TTL, store key and config callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.WebView;

namespace Wolf.Core.WebView
{
    public static class WebviewHolderManager
    {
        public static WebviewHolder Create(WebviewHolderType type, string url, IWebView webView, int ttl, string webviewStoreKey, Func<Task<IDictionary<string, string>>> getAdditionalConfig)
        {
            if (type == WebviewHolderType.Dashboard)
            {
                return new DashboardWebviewHolder(url, webView, ttl, webviewStoreKey, getAdditionalConfig);
            }
            return new WebviewHolder(url, webView, ttl, webviewStoreKey, getAdditionalConfig);
        }
    }
}
