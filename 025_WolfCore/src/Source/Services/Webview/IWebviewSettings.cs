/*
 * Read-write flags for web view behaviour: verbose mode, disabled cache, ignoring an outdated
 * engine, and reloading stat, feed, library or dashboard data.
 */
namespace Wolf.Core.Source.Services.Webview {
    public interface IWebviewSettings {

        bool IsWebviewVerboseMode { get; set; }

        bool IsWebviewCacheDisabled { get; set; }

        bool IgnoreOutdatedWebviewEngine { get; set; }

        bool ReloadStatData { get; set; }

        bool ReloadFeedData { get; set; }

        bool ReloadLibraryData { get; set; }

        bool ReloadDashboard { get; set; }
    }
}
