/*
 * Converts a wrapped HealthKit workout into the app's MetricStats.
 */
using Shire.Core.Util;

namespace Shire.Core.ConnectedApps.HealthKit
{
    public interface IHKWorkoutToMetricStatsTranslator
    {
        MetricStats ToMetricStats(IHKWorkoutWrapper workout);
    }
}
