/*
 * A web view's JavaScript bridge, navigation delegate, load and superview state, and a settable
 * ready-to-communicate flag. It also loads URLs and switches the cache mode.
 */
using Shire.Core.Services;

namespace Shire.Core.WebView
{
    public interface IWebView
    {
        JavascriptBridge Bridge { get; set; }
        IWebViewNavigationDelegate DidNavigateDelegate { get; set; }

        bool ViewHasSuperview { get; }
        bool IsLoaded { get; }
        bool IsReadyToCommunicate { get; set; }
        void LoadUrl(string url);
        void ChangeCacheMode(bool shouldCacheWebPages);
    }
}
