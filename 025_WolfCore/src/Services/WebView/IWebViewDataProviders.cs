/*
 * Marker interfaces, each adding no members to IWebViewDataProvider, so each provider can be
 * registered and asked for by its own type.
 */
namespace Wolf.Core.Services.WebView
{
    // The data providers WebViewDataService is given, one per URI scheme the embedded pages ask for.

    public interface IWebViewConsoleInfoProvider : IWebViewDataProvider
    {
    }

    public interface IWebViewApiInfoProvider : IWebViewDataProvider
    {
    }

    public interface IWebViewDeviceInfoProvider : IWebViewDataProvider
    {
    }

    public interface IWebViewFeatureFlagProvider : IWebViewDataProvider
    {
    }

    public interface IWebViewUserInfoProvider : IWebViewDataProvider
    {
    }

    public interface IWebViewAppInfoProvider : IWebViewDataProvider
    {
    }

    public interface IWebViewRecentActivityLogProvider : IWebViewDataProvider
    {
    }

    /// <summary>
    /// Implemented by WebViewApiProvider, whose key list is empty because any path is passed
    /// through.
    /// </summary>
    public interface IWebViewApiProvider : IWebViewDataProvider
    {
    }

    public interface IWebViewLeaderboardProvider : IWebViewDataProvider
    {
    }

    /// <summary>
    /// Unlike the others, named without the WebView prefix.
    /// </summary>
    public interface IAchievementStatsProvider : IWebViewDataProvider
    {
    }
}
