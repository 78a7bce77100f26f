/*
 * Adapts the shared feature flag manager: it takes the LaunchDarkly SDK key from the current API
 * environment and, when the DailyMockingKit flag is toggled, also passes the new value to a
 * connected mock console.
 */
using System;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console.Mock;
using Shire.Core.Services;
using Shire.Core.Wifi;
using Wolf.Core.Analytics;
using Wolf.Core.Util.WolfEnvironments;

namespace Wolf.Core.Services
{
    public class WolfFeatureFlagManager : FeatureFlagManager
    {
        protected string SdkKey;

        public WolfFeatureFlagManager(IFenrevioApiService fenrevioApiService, IWifiService wifiService) : 
            base(fenrevioApiService, wifiService) {}

        protected override void InitializeLaunchDarklyClient()
        {
            Log.Trace("FeatureFlags", $"Setting LaunchDarkly SDK key.");
            SdkKey = (fenrevioApiService.Environment as IWolfEnvironment).LaunchDarklySdkKey;
        }

        public override void ToggleFeature(FeatureFlags flag, bool enable)
        {
            base.ToggleFeature(flag, enable);
            
            // Runs after the base toggle, and only when local settings resolve and the current
            // console is a mock one; otherwise the toggle has no extra effect.
            if (flag == FeatureFlags.DailyMockingKit && Mvx.TryResolve(out ILocalSettings ls))
            {
                if (ls.Console is MockFitProConsoleBase mockConsole)
                {
                    mockConsole.IsTogglingDmk = enable;
                }
            }
        }
    }
}
