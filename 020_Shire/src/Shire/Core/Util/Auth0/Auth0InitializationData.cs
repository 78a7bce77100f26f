namespace Shire.Core.Util.Auth0
{
    /// <summary>
    /// What the Auth0 sign-in page is opened with: the tenant domain, the app's client id, the
    /// scopes asked for, and any extra query parameters (audience, the tab to show ...).
    /// </summary>
    public class Auth0InitializationData
    {
        public string Domain { get; }
        public string ClientId { get; }
        public string Scope { get; }
        public object ExtraParameters { get; set; }
        /// <summary>Where the sign-in page sends the user back to; null leaves it to the platform.</summary>
        public string RedirectUri { get; set; }

        public Auth0InitializationData(string domain, string clientId, string scope)
        {
            Domain = domain;
            ClientId = clientId;
            Scope = scope;
        }
    }
}
