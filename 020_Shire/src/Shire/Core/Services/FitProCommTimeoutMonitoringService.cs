/*
 * Counts FitPro communication timeouts and sends one analytics event when the count reaches a
 * threshold read from a feature flag.
 */
using fenreVio.Logger;
using Shire.Core.Analytics;

namespace Shire.Core.Services
{
    public class FitProCommTimeoutMonitoringService : FenreVioProCommTimeoutMonitoringService
    {
        public int TimeoutCount { get; private set; }

        /// <summary>
        /// A threshold of zero, the flag's default, or below turns the event off.
        /// </summary>
        private const int TimeoutAnalyticsDisabledThreshold = 0;

        private readonly IFeatureFlagManager featureFlagManager;

        private readonly ICoreAnalytics coreAnalytics;

        public FitProCommTimeoutMonitoringService(IFeatureFlagManager featureFlagManager, ICoreAnalytics coreAnalytics)
        {
            TimeoutCount = 0;
            this.featureFlagManager = featureFlagManager;
            this.coreAnalytics = coreAnalytics;
        }

        public void TimeoutOccurred()
        {
            TimeoutCount++;

            // The threshold is read again on every timeout. A missing flag manager gives zero, so
            // the event stays off.
            var currentTimeoutThreshold = featureFlagManager?.GetInt(FeatureFlags.ExcessiveFitProCommTimeoutThreshold, TimeoutAnalyticsDisabledThreshold) ?? TimeoutAnalyticsDisabledThreshold;

            // The check uses equality, not >=, so the event fires once: with a threshold of 5 it
            // fires on the fifth timeout only. The count is never reset here, but if the flag is
            // later raised above the count, the event fires again when the count reaches the new
            // value.
            if (currentTimeoutThreshold > TimeoutAnalyticsDisabledThreshold && TimeoutCount == currentTimeoutThreshold)
            {
                Log.Trace(nameof(FitProCommTimeoutMonitoringService), $"FitPro StartPeriodicData timeouts have hit threshold {currentTimeoutThreshold}, sending analytics event.");
                coreAnalytics?.ExcessiveFitProCommTimeouts(currentTimeoutThreshold);
            }
        }
    }
}
