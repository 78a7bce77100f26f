/*
 * Holds the development environment's settings. It passes the client id and secret to
 * IxraTiaEnvironment and adds fixed onboarding, dashboard, log-screen and feature-flag values. It
 * defines DashboardUrl itself, which the test and prod classes here do not. Library credentials
 * reuse the base ClientId and ClientSecret, and the error-reporting id is fetched once the other
 * fields are set.
 */
using System.Collections.Generic;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using MvvmCross.Platform;

namespace Wolf.Core.Util.WolfEnvironments
{
    public class WolfDevEnvironment : IxraTiaEnvironment, IWolfEnvironment
    {
        public string OnboardingMarketingUrl { get; protected set; }
        public string OnboardingClientId { get; protected set; }
        public string OnboardingClientSecret { get; protected set; }
        public string LaunchDarklySdkKey => "<launchdarkly-nonprod-sdk-key>";

        public string DashboardUrl => "https://wolf-dashboard-webview.fitness-dev.example/1.0.1/index.html#/";
        public string DashboardClientId => "<nonprod-dashboard-client-id>";
        public string DashboardClientSecret => "<nonprod-dashboard-client-secret>";
        /// <summary>
        /// The log-screen id and secret here are the same strings as the dashboard ones.
        /// </summary>
        public string LogScreenClientId => "<nonprod-dashboard-client-id>";
        public string LogScreenClientSecret => "<nonprod-dashboard-client-secret>";
        public string LibraryClientId => ClientId;

        /// <summary>
        /// Each instance starts with its own empty dictionary.
        /// </summary>
        public IDictionary<string, Auth0Config> Auth0Configs { get; } = new Dictionary<string, Auth0Config>();
        public string LibraryClientSecret => ClientSecret;

        /// <summary>
        /// The client id and secret as the platform hands them, in pieces: joined as they are, nothing decoded.
        /// </summary>
        public WolfDevEnvironment(string[] clientIdParts, string[] clientSecretParts, IRaygunInfo raygunInfo)
            : this(string.Concat(clientIdParts), string.Concat(clientSecretParts), raygunInfo)
        {
        }

        /// <summary>
        /// The parts constructor joins the pieces and then comes here.
        /// </summary>
        public WolfDevEnvironment(string clientId, string clientSecret, IRaygunInfo raygunInfo)
            : base(clientId, clientSecret)
        {
            this.OnboardingMarketingUrl = "https://wolf-marketing-site.fitness-test.example";
            this.OnboardingClientId = "<nonprod-onboarding-client-id>";
            this.OnboardingClientSecret = "<nonprod-onboarding-client-secret>";
            // Called last, so the onboarding values are already set when this instance is passed
            // to ClientId.
            this.RaygunId = raygunInfo.ClientId(this);
        }
    }
}
