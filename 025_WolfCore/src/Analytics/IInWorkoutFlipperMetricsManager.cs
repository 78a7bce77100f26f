/*
 * Contract for timing how long each metric is shown in the workout's flipper: set or swap the
 * visible metrics, start, pause or stop timing, and export the totals as analytics properties.
 */
using System;
using System.Collections.Generic;
using Wolf.Core.Services.WorkoutContainer.Metrics;

namespace Wolf.Core.Analytics
{
    public interface IInWorkoutFlipperMetricsManager
    {
        IList<IMetric> VisibleMetrics { get; }

        void InitializeVisibleMetrics(IEnumerable<IMetric> defaultVisibleMetrics);
        void UpdateVisibleMetric(IMetric oldMetric, IMetric newMetric);

        void StartOrResumeRecordingAllMetrics();
        void StopRecordingAllMetrics(DateTime stopTime);
        void PauseRecordingAllMetrics(DateTime stopTime);

        Dictionary<string, object> FlipperMetricsToAnalytics();
    }
}
