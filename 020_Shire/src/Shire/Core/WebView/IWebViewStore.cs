using System.Collections.Generic;

namespace Shire.Core.WebView
{
    /// <summary>
    /// Preloaded web views held for ttlSeconds, 45 by default.
    /// </summary>
    public interface IWebViewStore
    {
        bool VerboseMode { set; }

        void PreloadWebView(string url, IDictionary<string, string> configs, int ttlSeconds = 45);

        /// <summary>
        /// Removes every preloaded view.
        /// </summary>
        void FlushAll();

        /// <summary>
        /// Removes the view preloaded for the url, if one is held.
        /// </summary>
        void Flush(string url);

        bool Contains(IWebView view);
    }
}
