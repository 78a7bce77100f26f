/*
 * Preloads the dashboard's, feed's and library's web views into the web-view store so that their
 * pages are ready before their screens open. Preload gets the dashboard URL from
 * MainToolbarViewModel.GetWallEUrlWhenNeed with two feature flags and passes it the parameter set
 * built by GetWebviewConfigPayload. PreLoadFeedAndLibraryWebviews preloads the other two pages
 * with an empty parameter set. A URL that is null or whitespace is skipped rather than preloaded.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.Services;
using Shire.Core.WebView;
using Wolf.Core.Services.WebView;

namespace Wolf.Core.ViewModels.Dashboard
{
    /// <summary>
    /// The dashboard's web view ahead of its screen: preloaded in the web-view store with the configs its page is
    /// given (the colour scheme), and the feed's and library's pages with it.
    /// </summary>
    public class DashboardWebviewCalls : IDashboardWebviewCalls
    {
        private readonly IWebViewStore webViewStore;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IWebViewUrlParameterService webViewUrlParameterService;

        public DashboardWebviewCalls(IWebViewStore webViewStore, IFeatureFlagManager featureFlagManager, IWebViewUrlParameterService webViewUrlParameterService)
        {
            this.webViewStore = webViewStore;
            this.featureFlagManager = featureFlagManager;
            this.webViewUrlParameterService = webViewUrlParameterService;
        }

        public async Task Preload()
        {
            var url = MainToolbarViewModel.GetWallEUrlWhenNeed(featureFlagManager, FeatureFlags.WallEDashboardUrl, FeatureFlags.WolfDashboardWebviewUrl);
            // An unset or blank flag leaves nothing to preload, so the store is not called and the
            // config payload is never built.
            if (!string.IsNullOrWhiteSpace(url))
                webViewStore.PreloadWebView(url, await GetWebviewConfigPayload());
        }

        /// <summary>
        /// The parameters are built synchronously and wrapped in an already completed task, so
        /// awaiting it never yields; the two flag arguments go to the parameter service as they
        /// stand.
        /// </summary>
        public Task<IDictionary<string, string>> GetWebviewConfigPayload() =>
            Task.FromResult<IDictionary<string, string>>(webViewUrlParameterService.GetVerboseAndColorSchemeParameters(false, true));

        public void PreLoadFeedAndLibraryWebviews()
        {
            // The feed URL is read straight from its flag, while the library URL goes through the
            // same flag choice as the dashboard's.
            var urls = new[]
            {
                featureFlagManager.GetString(FeatureFlags.FeedWebViewUrl),
                MainToolbarViewModel.GetWallEUrlWhenNeed(featureFlagManager, FeatureFlags.WallELibraryUrl, FeatureFlags.WolfAthenaeumWebViewUrl)
            };
            // Each URL is checked on its own, so a blank feed flag still lets the library page
            // preload; neither page gets the dashboard's colour-scheme parameters.
            foreach (var url in urls)
                if (!string.IsNullOrWhiteSpace(url))
                    webViewStore.PreloadWebView(url, new Dictionary<string, string>());
        }
    }
}
