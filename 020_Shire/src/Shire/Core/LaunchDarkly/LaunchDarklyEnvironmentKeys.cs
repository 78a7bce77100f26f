using System.Collections.Generic;
using fenreVio.Api.Environments;

namespace Shire.Core.LaunchDarkly
{
    /// <summary>
    /// The flag service's environments (Prod and Test; the other API environments use Test's flags) and their
    /// mobile keys. No key is held in this source: each is the placeholder a build fills in.
    /// </summary>
    public static class LaunchDarklyEnvironmentKeys
    {
        /// <summary>The name the flag library gives the environment of the key it was built with.</summary>
        public const string PrimaryKeyName = "default";

        public static readonly IReadOnlyList<Environments> LaunchDarklyEnvironments = new[] { Environments.Prod, Environments.Test };

        public static Environments ToLaunchDarklyEnvironment(this Environments environment)
            => environment == Environments.Prod ? Environments.Prod : Environments.Test;

        public static string LaunchDarklyMobileKey(this Environments environment)
            => environment == Environments.Prod ? "<launchdarkly-prod-mobile-key>" : "<launchdarkly-nonprod-mobile-key>";
    }
}
