/*
 * Adapts the feature flag manager to the heart-rate library's flag interface, so that library can
 * ask whether bonded heart-rate monitors are enabled.
 */
using Pelrenia.Core.HeartRate;
using Shire.Core.Services;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class HeartRateHelperFlags : Pelrenia.Core.HeartRate.IHeartRateHelperFlags
    {
        private readonly IFeatureFlagManager featureFlagManager;

        public HeartRateHelperFlags(IFeatureFlagManager featureFlagManager)
        {
            this.featureFlagManager = featureFlagManager;
        }

        public bool IsBondedHrMonitorEnabled()
        {
            // Reads the flag on every call instead of caching the answer.
            return featureFlagManager.IsFeatureEnabled(Shire.Core.Services.FeatureFlags.BondedHrMonitorEnabled, false);
        }
    }
}
