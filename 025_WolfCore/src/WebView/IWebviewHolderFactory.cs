/*
 * Fetches or creates web view holders from a URL or raw HTML, with the same signatures as the
 * store it exposes through a settable property.
 */
using Shire.Core.WebView;
using Wolf.Core.Source.Webview;

namespace Wolf.Core.WebView {
    public interface IWebviewHolderFactory {
        IWebviewHolderStore WebviewHolderStore { get; set; }

        WebviewHolder FetchOrCreateWebviewHolderByUrl(string url, WebviewHolderCreationOptions creationOptions = null);
        WebviewHolder FetchOrCreateWebviewHolderByHtml(string html, WebviewHolderCreationOptions creationOptions = null);
    }
}
