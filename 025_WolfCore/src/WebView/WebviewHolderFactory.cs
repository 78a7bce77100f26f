/*
 * Both lookups, by URL or by raw HTML, are handed to the injected holder store, and any creation
 * options pass through unchanged. The factory also builds its own string-keyed holder dictionary
 * and declares a timer interval and a default TTL.
 */
using Wolf.Core.Source.Webview;

namespace Wolf.Core.WebView
{
    public class WebviewHolderFactory : IWebviewHolderFactory
    {
        protected const int TimerIntervalInSeconds = 5;

        public const int DefaultWebviewTTL = 45;

        public IWebviewHolderStore WebviewHolderStore { get; set; }

        /// <summary>
        /// The setter is private, so only the constructor assigns this, and it starts empty.
        /// </summary>
        protected System.Collections.Generic.IDictionary<string, WebviewHolder> Store { get; private set; }

        public WebviewHolderFactory(IWebviewHolderStore webviewHolderStore)
        {
            Store = new System.Collections.Generic.Dictionary<string, WebviewHolder>();
            // The setter is public and the fetch methods read this property on every call, so
            // replacing it later redirects them, and a null store makes them throw
            // NullReferenceException.
            WebviewHolderStore = webviewHolderStore;
        }

        public WebviewHolder FetchOrCreateWebviewHolderByUrl(string url, WebviewHolderCreationOptions creationOptions = null)
        {
            return WebviewHolderStore.FetchOrCreateWebviewHolderByUrl(url, creationOptions);
        }

        public WebviewHolder FetchOrCreateWebviewHolderByHtml(string html, WebviewHolderCreationOptions creationOptions = null)
        {
            return WebviewHolderStore.FetchOrCreateWebviewHolderByHtml(html, creationOptions);
        }
    }
}
