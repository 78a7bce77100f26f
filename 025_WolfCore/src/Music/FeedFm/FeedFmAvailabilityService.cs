/*
 * Decides whether FeedFM music features are available by combining the signed-in user's premium
 * status, the device kind and a set of feature flags. IsFeedFmFeatureEnabledForDevice is the base
 * gate. Every other public check except GetDefaultEnabledState calls it first, directly or through
 * ShouldUseStationChangeViewModels, and then adds its own flag or device condition. The service
 * keeps no mutable state: each call reads the flags, the device info and the current user again,
 * so answers can change between calls.
 */
using Shire.Core.Music.FeedFm;
using Shire.Core.ShireMvx;
using Shire.Core.Extensions;
using fenreVio.Api;
using Shire.Core.Services;
using fenreVio.Logger;

namespace Wolf.Core.Music.FeedFm
{
    /// <summary>
    /// Used to provide FeedFM Availability status
    /// </summary>
    public class FeedFmAvailabilityService : IFeedFmAvailabilityService
    {
        /// <summary>
        /// May be null. Most methods then treat every flag as off, and the base gate checks for it
        /// explicitly.
        /// </summary>
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IDeviceInformation deviceInfo;
        private readonly IFenrevioApiService fenrevioApi;

        /// <summary>
        /// Constructs <see cref="FeedFmAvailabilityService"/>
        /// </summary>
        public FeedFmAvailabilityService(IFeatureFlagManager featureFlagManager,
                                         IDeviceInformation deviceInfo,
                                         IFenrevioApiService fenrevioApi)
        {
            this.featureFlagManager = featureFlagManager;
            this.deviceInfo = deviceInfo;
            this.fenrevioApi = fenrevioApi;
        }

        /// <summary>
        /// Provides if the FeedFm Trainer Select Station Feature is enabled
        /// </summary>
        public bool IsFeedFmTrainerSelectFeatureEnabledForDevice()
        {
            // Missing device info or a missing flag manager counts as false, so these checks fail
            // closed.
            var isBuiltInDevice = deviceInfo?.IsBuiltIn ?? false;
            var isStrengthmirror = deviceInfo?.IsStrengthMirror ?? false;
            var isFeedFmTrainerSelectFeatureEnabled = featureFlagManager?.IsFeatureEnabled(FeatureFlags.WolfFeedFMTrainerSelectStationsFeature, false) ?? false;

            // All four conditions must hold. For example, a built-in strength mirror with every
            // flag on still gets false.
            return IsFeedFmFeatureEnabledForDevice() && isBuiltInDevice && isFeedFmTrainerSelectFeatureEnabled && !isStrengthmirror;
        }

        /// <summary>
        /// Specifies if the FeedFm Trainer Favorite Station Feature is enabled
        /// </summary>
        public bool IsFeedFmTrainerFavoritesFeatureEnabledForDevice()
        {
            // Only the base gate and the favorite-station flag matter here. The device kind is
            // checked only as far as the base gate checks it.
            var isFeedFmTrainerSelectFeatureEnabled = featureFlagManager?.IsFeatureEnabled(FeatureFlags.WolfFeedFMTrainerFavoriteStationFeatureFlag, false) ?? false;

            return IsFeedFmFeatureEnabledForDevice() && isFeedFmTrainerSelectFeatureEnabled;
        }

        /// <summary>
        /// Returns if the FeedFM available for device
        /// </summary>
        public bool IsFeedFmFeatureEnabledForDevice()
        {
            // This is null when no one is signed in. The pattern below rejects a null user the
            // same way as a non-premium one.
            var user = fenrevioApi.CurrentlyAuthenticatedUser;

            if (user is not {Premium: true})
            {
                Log.Trace("Audio", "FeedFm feature not enabled: current user is not premium");
                return false;
            }

            // Checks run in this order and the first failure returns, so a non-premium user logs
            // only the premium reason.
            if (featureFlagManager == null)
            {
                Log.Trace("Audio", "FeedFm feature not enabled: FeatureFlagManager not resolved.");
                return false;
            }

            if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMFeature))
            {
                Log.Trace("Audio", "FeedFm Feature not enabled: WolfFeedFMFeature was not enabled");
                return false;
            }

            // Non-built-in devices need the tablet flag or the phone flag, depending on IsTablet.
            // Built-in devices need an extra flag only when they are strength mirrors, and other
            // built-in devices pass on the main flag alone.
            if (!deviceInfo.IsBuiltIn)
            {
                if (deviceInfo.IsTablet)
                {
                    if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMFeatureTablet))
                    {
                        Log.Trace("Audio", "FeedFm Feature not enabled for ble tablet: WolfFeedFMFeatureTablet was not enabled");
                        return false;
                    }
                }
                else
                {
                    if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMFeaturePhone))
                    {
                        Log.Trace("Audio", "FeedFm Feature not enabled for ble phone: WolfFeedFMFeaturePhone was not enabled");
                        return false;
                    }
                }
            }
            else
            {
                if (deviceInfo.IsStrengthMirror)
                {
                    if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMFeatureStrengthMirror))
                    {
                        Log.Trace("Audio", "FeedFm Feature not enabled for strength mirror: WolfFeedFMFeatureStrengthMirror was not enabled");
                        return false;
                    }
                }
            }

            // Reached only when the user is premium and every flag that applies to this device is
            // on.
            return true;
        }

        /// <summary>
        /// Provides whether or not we should be using stations changing ViewModels or not
        /// </summary>
        public bool ShouldUseStationChangeViewModels()
        {
            // Delegates wholly to the device gate, so the two always agree.
            return IsFeedFmFeatureEnabledForDevice();
        }

        /// <summary>
        /// Provides whether or not the station changer should be shown or not
        /// </summary>
        public bool ShouldShowStationChanger()
        {
            if (ShouldUseStationChangeViewModels())
            {
                // Reached only when the gate passed, which means the manager is non-null, so only
                // the station-changer flag decides.
                return featureFlagManager?.IsFeatureEnabled(FeatureFlags.WolfFeedFMStationChanger, false) ?? false;
            }

            return false;
        }

        /// <summary>
        /// Returns whether or not FeedFM is enabled for a particular workout (map or interval types, other workout types not supported)
        /// </summary>
        public bool IsFeedFmFeatureEnabledForWorkout(fenreVio.Api.DataObjects.Workout workout)
        {
            // A null workout returns false before any device or flag check runs.
            if (workout == null || !IsFeedFmFeatureEnabledForDevice())
            {
                return false;
            }

            // Map workouts need the map flag, and other non-video workouts need the manual flag. A
            // non-map video workout passes with no further flag. The manager is non-null here
            // because the device gate passed.
            if (workout.IsGoogleMap)
            {
                if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMMapWorkouts, false))
                {
                    Log.Trace("Audio", "FeedFm Feature not enabled for map workout, but WolfFeedFMMapWorkouts was not enabled");
                    return false;
                }
            }
            else if (!workout.IsVideoWorkout() && 
                     !featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMManualWorkouts, false))
            {
                Log.Trace("Audio", "FeedFm Feature not enabled for manual workout, but WolfFeedFMManualWorkouts was not enabled");
                return false;
            }

            Log.Trace("Audio", "FeedFm Feature is enabled");

            return true;
        }

        /// <summary>
        /// Provides the default for the Enabled state of the FeedFm Service
        /// </summary>
        public bool GetDefaultEnabledState()
        {
            var isInternalDevice = deviceInfo?.IsBuiltIn ?? false;

            // Built-in devices default to enabled, and other devices only when the BLE default
            // flag is on. Premium status and the device gate are not consulted.
            return isInternalDevice || (featureFlagManager?.IsFeatureEnabled(FeatureFlags.WolfFeedFmBleDefaultStateEnabled, false) ?? false);
        }
    }
}
