/*
 * Holds the test environment's settings. It passes the client id and secret to
 * FenrevioTestEnvironment and adds fixed onboarding, dashboard, log-screen and feature-flag
 * values. Library credentials reuse the base ClientId and ClientSecret, and the error-reporting id
 * is fetched once the other fields are set. The onboarding values are set in the constructor and
 * set again after each endpoint configuration.
 */
using System.Collections.Generic;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using MvvmCross.Platform;

namespace Wolf.Core.Util.WolfEnvironments
{
    public class WolfTestEnvironment : FenrevioTestEnvironment, IWolfEnvironment
    {
        public string OnboardingMarketingUrl { get; protected set; }
        public string OnboardingClientId { get; protected set; }
        public string OnboardingClientSecret { get; protected set; }
        public string LaunchDarklySdkKey => "<launchdarkly-nonprod-sdk-key>";

        public string DashboardClientId => "<nonprod-dashboard-client-id>";
        public string DashboardClientSecret => "<nonprod-dashboard-client-secret>";
        public string LogScreenClientId => "<test-logscreen-client-id>";
        public string LogScreenClientSecret => "<test-logscreen-client-secret>";
        public string LibraryClientId => ClientId;

        /// <summary>
        /// Each instance starts with its own empty dictionary.
        /// </summary>
        public IDictionary<string, Auth0Config> Auth0Configs { get; } = new Dictionary<string, Auth0Config>();
        public string LibraryClientSecret => ClientSecret;

        /// <summary>
        /// The client id and secret as the platform hands them, in pieces: joined as they are, nothing decoded.
        /// </summary>
        public WolfTestEnvironment(string[] clientIdParts, string[] clientSecretParts, IRaygunInfo raygunInfo)
            : this(string.Concat(clientIdParts), string.Concat(clientSecretParts), raygunInfo)
        {
        }

        public WolfTestEnvironment(string clientId, string clientSecret, IRaygunInfo raygunInfo)
            : base(clientId, clientSecret)
        {
            this.OnboardingMarketingUrl = "https://wolf-marketing-site.fitness-test.example";
            this.OnboardingClientId = "<nonprod-onboarding-client-id>";
            this.OnboardingClientSecret = "<nonprod-onboarding-client-secret>";
            // Called last, so the onboarding values are already set when this instance is passed
            // to ClientId.
            this.RaygunId = raygunInfo.ClientId(this);
        }

        /// <summary>
        /// Runs the base configuration first and then puts back the same three onboarding values
        /// the constructor set, so they keep these values whatever the base call did.
        /// </summary>
        public override void ConfigureViperSettings(string endpoint)
        {
            base.ConfigureViperSettings(endpoint);
            this.OnboardingMarketingUrl = "https://wolf-marketing-site.fitness-test.example";
            this.OnboardingClientId = "<nonprod-onboarding-client-id>";
            this.OnboardingClientSecret = "<nonprod-onboarding-client-secret>";
        }
    }
}
