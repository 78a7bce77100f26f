/*
 * Fetches or creates web view holders from a URL or HTML, preloads them with a time to live, and
 * flushes everything, everything but given URLs, one URL or one key. Contains checks by view, by
 * URL, or by base URL with an optional fragment.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.WebView;
using Wolf.Core.Source.Webview;

namespace Wolf.Core.WebView {

    public interface IWebviewHolderStore {

        WebviewHolder FetchOrCreateWebviewHolderByUrl(string url, WebviewHolderCreationOptions creationOptions = null);

        WebviewHolder FetchOrCreateWebviewHolderByHtml(string html, WebviewHolderCreationOptions creationOptions = null);

        /// <summary>
        /// By default, a 45-second time to live, the Default holder type, and no extra config
        /// function.
        /// </summary>
        void PreloadWebView(
            string url,
            int ttlSeconds = 45,
            WebviewHolderType webViewStoreObjectType = WebviewHolderType.Default,
            System.Func<Task<IDictionary<string, string>>> getAdditionalConfig = null);

        void FlushAll();
        void FlushAllExcluding(params string[] excludedUrls);
        void Flush(string url);
        void FlushByKey(string key);

        bool Contains(IWebView webView);

        bool Contains(string url);
        bool ContainsBaseUrlAndFragment(string baseUrl, string fragment = null);

        void ClearWebViewCache();
    }
}
