using System.Collections.Generic;

namespace Wolf.Core.Services.WebView
{
    /// <summary>
    /// Builds web view URLs with query parameters.
    /// </summary>
    public interface IWebViewUrlParameterService
    {
        /// <summary>
        /// Parameters are optional; a null value adds no extras.
        /// </summary>
        string GenerateWebViewUrlWithParameters(string url, IDictionary<string, string> webViewQueryParameters = null);
        
        /// <summary>
        /// Gets a dictionary of the non-optional verbose and colour scheme parameters.
        /// By default, these are configured as non-optional, so they are required, but
        /// the Dev menu boolean can be switched to override this behaviour.
        /// </summary>
        Dictionary<string, string> GetVerboseAndColorSchemeParameters(bool appendVerboseToUrl, bool appendColorSchemeToUrl);
    }
}
