/*
 * Answers the BLE scanner's flag query by reading the BondedHrMonitorEnabled feature flag from the
 * feature flag manager, passing false as the second argument.
 */
using Shire.Core.Services;
using Pelrenia.Ble.Android.Connection;

namespace Shire.Android.Ble
{
    public class ScannerFlags : IScannerFlags
    {
        private readonly IFeatureFlagManager featureFlagManager;

        public ScannerFlags(IFeatureFlagManager featureFlagManager)
        {
            this.featureFlagManager = featureFlagManager;
        }

        public bool IsBondedHrMonitorEnabled()
        {
            return featureFlagManager.IsFeatureEnabled(FeatureFlags.BondedHrMonitorEnabled, false);
        }
    }
}
