/*
 * Names one feature flag by key and type. A flag counts as held in LaunchDarkly unless false is
 * passed; all three fields are fixed at construction.
 */
namespace Shire.Core.Services
{
    public class FeatureFlag
    {
        public readonly string Key;

        public readonly FeatureFlagType Type;

        public readonly bool IsInLaunchDarkly;

        public FeatureFlag(string key, FeatureFlagType type, bool isInLaunchDarkly = true)
        {
            Key = key;
            Type = type;
            IsInLaunchDarkly = isInLaunchDarkly;
        }
    }
}
