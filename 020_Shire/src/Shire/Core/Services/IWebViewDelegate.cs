/*
 * Adds to the navigation callbacks a log tag, switches for page caching and debugging, and a hook
 * that builds the JavaScript bridge.
 */
namespace Shire.Core.Services
{
    public interface IWebViewDelegate : IWebViewNavigationDelegate
    {
        string LogTag { get; }
        bool ShouldCacheWebPages { get; }
        bool EnableChromeDebugging { get; }
        void BuildBridge(IJavascriptBridge bridge);
    }
}
