/*
 * Holds the production environment's settings. It passes the client id and secret to
 * FenrevioProdEnvironment and adds fixed onboarding, dashboard, log-screen and feature-flag
 * values, building the onboarding address from a protected prefix constant. Library credentials
 * reuse the base ClientId and ClientSecret, and the error-reporting id is fetched after the other
 * fields are set.
 */
using System.Collections.Generic;
using fenreVio.Api.Environments;

namespace Wolf.Core.Util.WolfEnvironments
{
    public class WolfProdEnvironment : FenrevioProdEnvironment, IWolfEnvironment
    {
        /// <summary>
        /// Joined with the domain suffix in the constructor to form OnboardingMarketingUrl; being
        /// protected, it is also visible to subclasses.
        /// </summary>
        protected const string MarketingUrlSubdomain = "https://wolf-marketing-site";
        public string OnboardingMarketingUrl { get; protected set; }
        public string OnboardingClientId { get; protected set; }
        public string OnboardingClientSecret { get; protected set; }
        public string LaunchDarklySdkKey => "<launchdarkly-prod-sdk-key>";

        public string DashboardClientId => "<prod-dashboard-client-id>";
        public string DashboardClientSecret => "<prod-dashboard-client-secret>";
        public string LogScreenClientId => "<prod-logscreen-client-id>";
        public string LogScreenClientSecret => "<prod-logscreen-client-secret>";
        public string LibraryClientId => ClientId;

        /// <summary>
        /// Each instance starts with its own empty dictionary.
        /// </summary>
        public IDictionary<string, Auth0Config> Auth0Configs { get; } = new Dictionary<string, Auth0Config>();
        public string LibraryClientSecret => ClientSecret;

        /// <summary>
        /// The client id and secret as the platform hands them, in pieces: joined as they are, nothing decoded.
        /// </summary>
        public WolfProdEnvironment(string[] clientIdParts, string[] clientSecretParts, IRaygunInfo raygunInfo)
            : this(string.Concat(clientIdParts), string.Concat(clientSecretParts), raygunInfo)
        {
        }

        public WolfProdEnvironment(string clientId, string clientSecret, IRaygunInfo raygunInfo)
            : base (clientId, clientSecret)
        {
            this.OnboardingMarketingUrl = $"{MarketingUrlSubdomain}.fitness.example";
            this.OnboardingClientId = "<prod-onboarding-client-id>";
            this.OnboardingClientSecret = "<prod-onboarding-client-secret>";
            // Called last, so the onboarding values are already set when this instance is passed
            // to ClientId.
            this.RaygunId = raygunInfo.ClientId(this);
        }
    }
}
