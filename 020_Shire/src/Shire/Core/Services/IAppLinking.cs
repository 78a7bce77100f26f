using System;
using System.Collections.Generic;

namespace Shire.Core.Services
{
    /// <summary>
    /// Routes incoming and outgoing app links; Init supplies the scheme and the navigation
    /// callbacks the link handling relies on.
    /// </summary>
    public interface IAppLinking
    {
        void Init(string OurAppScheme, Func<string, bool> AppWillAllowViewModelNavigation, Func<Uri, bool> ShowViewModelForUri);
        /// <summary>
        /// The fallback URL is optional and may be null.
        /// </summary>
        bool OpenLinkUrl(string destUrlString, string fallbackUrlString = null);
        bool HandleExternalLinkRequest(string appLinkUrlString);
        void ProcessPendingLinkRequests();
        string ExternalUriString { get; set; }
        /// <summary>
        /// A link whose path matches the pattern goes to the handler (the first registered match only), with the
        /// pattern's named groups and the link's query values, the current screen's view model type and the link.
        /// </summary>
        void RegisterDeepLinkHandler(string pattern, Func<Dictionary<string, string>, Type, string, bool> handler);
        void MarkBranchInitialized();
    }
}
