/*
 * Callbacks a web view makes when navigation finishes, when loading fails, on an HTTP error status
 * and on a state change; each takes an optional dictionary of extra configs.
 */
using System.Collections.Generic;
using System.Net;
using Shire.Core.WebView;

namespace Shire.Core.Services
{
    public interface IWebViewNavigationDelegate
    {
        void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null);
        void WebViewErrorLoading(IDictionary<string, string> additionalConfigs = null);
        void WebViewErrorCodeResponse(HttpStatusCode statusCode, IDictionary<string, string> additionalConfigs = null);
        /// <summary>
        /// WebViewState is a flags enum, so one state value can carry several bits.
        /// </summary>
        void WebViewStateChanged(WebViewState state, IDictionary<string, string> additionalConfigs = null);
    }
}
