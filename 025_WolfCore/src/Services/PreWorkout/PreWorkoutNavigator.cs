/*
 * Decides whether the pre-workout webview should be used. It needs the main webview flag, plus
 * either a tablet device or the phone-specific flag. Nothing is cached, so each read reflects the
 * current flags and device.
 */
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Core.Workouts;

namespace Wolf.Core.Services.PreWorkout
{
    public class PreWorkoutNavigator : IPreWorkoutNavigator
    {
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IDeviceInformation deviceInfo;
        /// <summary>
        /// Example: with the main flag on, on a phone with the phone flag off, this gives false;
        /// the same flags on a tablet give true.
        /// </summary>
        public bool IsPreWorkoutWebviewEnabled => featureFlagEnabled && (isTablet || isPhoneFeatureFlagEnabled);
        private bool featureFlagEnabled => featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfUsePreworkoutWebview);
        private bool isTablet => deviceInfo.IsTablet;
        private bool isPhoneFeatureFlagEnabled => featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfUsePrePostWebviewPhone);

        public PreWorkoutNavigator(IFeatureFlagManager featureFlagManager, IDeviceInformation deviceInfo)
        {
            this.featureFlagManager = featureFlagManager;
            this.deviceInfo = deviceInfo;
        }
    }
}
