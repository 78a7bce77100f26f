/*
 * Contract for turning heart-rate zone updates into metrics held by a supplied in-workout metrics
 * manager.
 */
using Wolf.Core.Services.WorkoutContainer.Metrics;

namespace Wolf.Core.Analytics
{
    public interface IHRZoneUpdatingAnalyticsService
    {
        void UpdateHRZoneMetrics(int currentTargetZoneNum, bool inTargetZone);
        void SetInWorkoutMetricsManager(Shire.Core.Source.Api.FenreVio.Gateway.DataObjects.IInWorkoutMetricsManager value);
    }
}
