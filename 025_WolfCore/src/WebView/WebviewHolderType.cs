/*
 * Web view holder kinds; Default is 0 and is the default that PreloadWebView uses.
 */
namespace Wolf.Core.WebView {

    public enum WebviewHolderType {
        Default,
        Dashboard,
    }
}
