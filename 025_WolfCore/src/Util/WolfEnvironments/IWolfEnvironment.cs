using System.Collections.Generic;
using fenreVio.Api.Environments;

namespace Wolf.Core.Util.WolfEnvironments
{
    /// <summary>
    /// Adds client ids and secrets for onboarding, dashboard and log screen to the base
    /// environment.
    /// </summary>
    public interface IWolfEnvironment : IFenrevioEnvironment
    {
        string OnboardingMarketingUrl { get; }

        string OnboardingClientId { get; }

        string OnboardingClientSecret { get; }

        /// <summary>
        /// Environment-specific SDK key.
        /// </summary>
        string LaunchDarklySdkKey { get; }

        string DashboardClientId { get; }

        string DashboardClientSecret { get; }

        string LogScreenClientId { get; }

        string LogScreenClientSecret { get; }

        /// <summary>
        /// The library page's client: the environment's own (ClientId, ClientSecret).
        /// </summary>
        string LibraryClientId { get; }

        string LibraryClientSecret { get; }

        /// <summary>
        /// The Auth0 sign-in configs by name ("Auth0Login", "Auth0SignUp", "VelleNia"); none is set up here.
        /// </summary>
        IDictionary<string, Auth0Config> Auth0Configs { get; }
    }
}
