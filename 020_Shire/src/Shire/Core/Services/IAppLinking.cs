using System;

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
    }
}
