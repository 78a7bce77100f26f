/*
 * Names the in-workout metrics and declares the manager that collects them during a workout.
 * Callers add one to a counter, start and stop a timer for a metric, and stop all pulse time
 * metrics at once. Each stop takes an explicit DateTime rather than reading the clock. The
 * collected data can be read as a MetricEntry list, posted through the API service, or flattened
 * into string-keyed dictionaries for analytics.
 */
using fenreVio.Api;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Shire.Core.Source.Api.FenreVio.Gateway.DataObjects
{
    public enum InWorkoutMetric
    {
        [Description("not-initialized")]
        NotInitialized,
        [Description("legacy")]
        Legacy,
        [Description("manual")]
        Manual,
        [Description("workout-paused")]
        WorkoutPaused,
        [Description("legacy-mode-switch-count")]
        LegacyModeSwitch,
        [Description("user-workout-duration")]
        UserDuration,
        [Description("time-smartadjust-enabled")]
        TimeSmartAdjustEnabled,
        [Description("time-active-pulse-enabled")]
        TimeActivePulseEnabled,
        [Description("heart-rate-monitor-connected")]
        HeartRateMonitorConnected,
        [Description("speed-increased")]
        SpeedIncreased,
        [Description("speed-decreased")]
        SpeedDecreased,
        [Description("incline-increased")]
        InclineIncreased,
        [Description("incline-decreased")]
        InclineDecreased,
        [Description("resistance-increased")]
        ResistanceIncreased,
        [Description("resistance-decreased")]
        ResistanceDecreased,
        /// <summary>
        /// Members from here on have no Description attribute, so a lookup of their description
        /// text finds nothing.
        /// </summary>
        HeartZone1TimeSeconds,
        HeartZone2TimeSeconds,
        HeartZone3TimeSeconds,
        HeartZone4TimeSeconds,
        HeartZone5TimeSeconds,
        /// <summary>
        /// Values are implicit and count up from 0, so Unknown's place between the two zone groups
        /// fixes the number of every member after it. Reordering the members changes stored or sent
        /// values.
        /// </summary>
        Unknown,
        WorkoutInZone1TimeSeconds,
        WorkoutInZone2TimeSeconds,
        WorkoutInZone3TimeSeconds,
        WorkoutInZone4TimeSeconds,
        WorkoutInZone5TimeSeconds,
        WorkoutEnteredZone1,
        WorkoutEnteredZone2,
        WorkoutEnteredZone3,
        WorkoutEnteredZone4,
        WorkoutEnteredZone5
    }

    public interface IInWorkoutMetricsManager
    {
        List<MetricEntry> Metrics { get; }
        Task Post(IFenrevioApiService fenrevioApi);
        /// <summary>
        /// The parameter is named legacyModeSwitch, but any InWorkoutMetric can be passed.
        /// </summary>
        void IncrementMetricBy1(InWorkoutMetric legacyModeSwitch);
        void StartRecordingMetricTime(InWorkoutMetric metric);
        void StopRecordingMetricTime(InWorkoutMetric metric, DateTime stopTime);
        void StopAllPulseTimeBasedMetrics(DateTime stopTime);
        Dictionary<string, object> HrmConnectedToAnalytics();
        Dictionary<string, object> PulsePercentageMetricsToAnalytics();
        Dictionary<string, object> PulseControlMetricsToAnalytics();
        Dictionary<string, object> ToAnalyticsData();
    }
}
