using Shire.Core.WebView;

namespace Wolf.Core.WebView
{
    /// <summary>
    /// A platform web view that the holder store keeps alive while a screen shows it: the holder
    /// disposes it only when it is flushable.
    /// </summary>
    public interface IAndroidWebView : IWebView
    {
    }

    /// <summary>
    /// Whether a held web view may be removed from the store: not while it is attached to a screen.
    /// </summary>
    public static class WebViewFlushExtensions
    {
        extension(IWebView webView)
        {
            public bool IsFlushable => !webView.ViewHasSuperview;
        }

        public static bool ShouldFlush(this IWebView webView, IWebView storedWebView) => storedWebView?.IsFlushable ?? false;
    }
}
