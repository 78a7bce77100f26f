/*
 * Collects usability metrics for one workout: one MetricEntry per InWorkoutMetric value. Counters
 * are set or incremented directly, and the pacing modes are timed by start and stop calls.
 * MetricDictionary and the serialized Metrics list hold the same entry objects, so any update made
 * through the dictionary shows up in what Post sends. runningTimeMetric records which modes are
 * being timed and since when. StartRecordingMetricTime switches modes so that conflicting ones
 * stop, and StopAllPulseTimeBasedMetrics closes every open interval and empties that record, after
 * which starts and stops do nothing. The ToAnalytics methods flatten the accumulated entries into
 * key/value dictionaries.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api;
using fenreVio.Api.Gateway;
using Newtonsoft.Json;

namespace Shire.Core.Source.Api.FenreVio.Gateway.DataObjects
{
    public class InWorkoutMetricsManager : IInWorkoutMetricsManager
    {
        /// <summary>
        /// These are keys for the analytics dictionaries, not metric names; the entries in Metrics
        /// are named by InWorkoutMetric.ToString().
        /// </summary>
        [JsonIgnore] public const string Manual = "notFollowingMs";
        [JsonIgnore] public const string Legacy = "followingMs";
        [JsonIgnore] public const string ActivePulse = "activePulseMs";
        [JsonIgnore] public const string SmartAdjust = "smartAdjustMs";
        [JsonIgnore] public const string HrmConnected = "hrmConnected";

        [JsonIgnore] public const string ActivePulsePercent = "activePulsePct";
        [JsonIgnore] public const string SmartAdjustPercent = "smartAdjustPct";
        [JsonIgnore] public const string LegacyPercent = "legacyPct";
        [JsonIgnore] public const string ManualPercent = "manualPct";
        
        [JsonIgnore] public const string ActivePulseSeconds = "activePulseSec";
        [JsonIgnore] public const string SmartAdjustSeconds = "smartAdjustSec";

        [JsonIgnore] public const string SpeedIncreased = "speedIncreased";
        [JsonIgnore] public const string SpeedDecreased = "speedDecreased";
        [JsonIgnore] public const string InclineIncreased = "inclineIncreased";
        [JsonIgnore] public const string InclineDecreased = "inclineDecreased";
        [JsonIgnore] public const string ResistanceIncreased = "resistanceIncreased";
        [JsonIgnore] public const string ResistanceDecreased = "resistanceDecreased";

        [JsonIgnore]
        private readonly Dictionary<InWorkoutMetric, MetricEntry> MetricDictionary = new Dictionary<InWorkoutMetric, MetricEntry>();
        [JsonIgnore] private const int MillisecondsMultiplier = 1000;
        [JsonIgnore] private const int PercentageMultiplier = 100;

        [JsonProperty(PropertyName = "metrics")]
        public List<MetricEntry> Metrics { get; private set; } = new List<MetricEntry>();

        [JsonIgnore]
        protected readonly Dictionary<InWorkoutMetric, TimeBasedMetric> runningTimeMetric = new Dictionary<InWorkoutMetric, TimeBasedMetric>();

        public InWorkoutMetricsManager()
        {
            // Every enum value gets an entry, so the indexer lookups in the analytics methods find
            // their keys.
            foreach (InWorkoutMetric metricType in Enum.GetValues(typeof(InWorkoutMetric)))
            {
                Add(metricType, 0);
            }
        }

        private void StopRecordingNonScalingMetrics(DateTime time)
        {
            // Legacy and Manual are the modes stopped whenever a scaling mode starts.
            StopRecordingMetricTime(InWorkoutMetric.Legacy, time);
            StopRecordingMetricTime(InWorkoutMetric.Manual, time);
        }

        // Metric should have already been added to the dictionary in the constructor
        private void IfMetricIsNotRunningBeginTracking(InWorkoutMetric metric, DateTime time)
        {
            // The record is absent only after StopAllPulseTimeBasedMetrics has cleared the
            // dictionary, and tracking is then not restarted.
            if (!runningTimeMetric.TryGetValue(metric, out var metricCount))
            {
                return;
            }

            if (!metricCount.IsMetricRunning)
            {
                // StartTime is read-only, so a restart replaces the record with a new one stamped
                // at time. A metric that is already running keeps its original start.
                runningTimeMetric[metric] = new TimeBasedMetric(true, time);
            }
        }

        // Metric should have already been added to the dictionary in the constructor
        private void IfMetricIsRunningStopTracking(InWorkoutMetric metric, DateTime time)
        {
            if (!runningTimeMetric.TryGetValue(metric, out var metricCount))
            {
                return;
            }

            // StopRecordingMetricTime repeats this running check, so this outer test only saves a
            // call.
            if (metricCount.IsMetricRunning)
            {
                StopRecordingMetricTime(metric, time);
            }
        }

        public void StartRecordingMetricTime(InWorkoutMetric metric)
        {
            // One timestamp is shared by every start and stop below, so each closed interval ends
            // exactly where the new one begins.
            var currentTime = DateTime.UtcNow;

            // The requested metric starts first. For a metric without a case below, including
            // Manual, nothing else is stopped.
            IfMetricIsNotRunningBeginTracking(metric, currentTime);

            switch (metric)
            {
                case InWorkoutMetric.Legacy:
                    // Legacy runs alone, so it closes the manual mode and both pulse modes.
                    StopRecordingMetricTime(InWorkoutMetric.Manual, currentTime);
                    StopRecordingMetricTime(InWorkoutMetric.TimeActivePulseEnabled, currentTime);
                    StopRecordingMetricTime(InWorkoutMetric.TimeSmartAdjustEnabled, currentTime);

                    break;
                case InWorkoutMetric.TimeActivePulseEnabled:
                    this.StopRecordingNonScalingMetrics(currentTime);
                    // Active pulse also runs smart adjust, so both accumulate time together; a
                    // smart adjust interval that is already running keeps its start.
                    this.IfMetricIsNotRunningBeginTracking(InWorkoutMetric.TimeSmartAdjustEnabled, currentTime);

                    break;
                case InWorkoutMetric.TimeSmartAdjustEnabled:
                    this.StopRecordingNonScalingMetrics(currentTime);
                    // Smart adjust can run without active pulse: an open active pulse interval is
                    // closed while smart adjust continues.
                    this.IfMetricIsRunningStopTracking(InWorkoutMetric.TimeActivePulseEnabled, currentTime);

                    break;
            }
        }

        /// <summary>
        /// Adds the seconds since StartTime to the entry's DoubleValue, and Value takes the truncated
        /// total. Example: DoubleValue 12.0 and a 12.6 s run give DoubleValue 24.6 and Value 24.
        /// </summary>
        public void StopRecordingMetricTime(InWorkoutMetric metric, DateTime stopTime)
        {
            // Nothing is added for a metric that is not running or has no record, so repeated
            // stops count an interval only once.
            if (!runningTimeMetric.TryGetValue(metric, out var metricCount) || !metricCount.IsMetricRunning)
            {
                return;
            }

            var startTime = metricCount.StartTime;
            var stopRunning = false;

            if (MetricDictionary.TryGetValue(metric, out var pulseMetric))
            {
                var difference = stopTime.Subtract(startTime).TotalSeconds;
                var workoutSecondValue = difference + pulseMetric.DoubleValue;

                // A negative total leaves the entry unchanged and the metric still running. This
                // happens when the stop time is earlier than the start by more than the seconds
                // already accumulated.
                if (workoutSecondValue >= 0)
                {
                    pulseMetric.Value = (int) workoutSecondValue;
                    pulseMetric.DoubleValue = workoutSecondValue;
                    stopRunning = true;
                }
            }

            if (stopRunning)
            {
                // Changes the shared record in place; the dictionary itself is not modified.
                metricCount.IsMetricRunning = false;
            }
        }

        public void StopAllPulseTimeBasedMetrics(DateTime stopTime)
        {
            // StopRecordingMetricTime changes only the records, not the dictionary, so enumerating
            // it here does not throw.
            foreach (var metric in runningTimeMetric)
            {
                StopRecordingMetricTime(metric.Key, stopTime);
            }

            // After clearing, every start or stop call returns early because no metric is found.
            runningTimeMetric.Clear();
        }

        public Dictionary<string, object> HrmConnectedToAnalytics()
        {
            // Counts as connected when the stored value is above zero: 1 gives true and 0 gives
            // false.
            var hrmConnected = MetricDictionary[InWorkoutMetric.HeartRateMonitorConnected].Value > 0;

            return new Dictionary<string, object>
            {
                {InWorkoutMetricsManager.HrmConnected, hrmConnected}
            };
        }

        public Dictionary<string, object> PulsePercentageMetricsToAnalytics()
        {
            var workoutSecondsActivePulseEnabled = DurationToPercent(InWorkoutMetric.TimeActivePulseEnabled);
            var workoutSecondsSmartAdjustEnabled = DurationToPercent(InWorkoutMetric.TimeSmartAdjustEnabled);
            var workoutSecondsLegacyEnabled = DurationToPercent(InWorkoutMetric.Legacy);
            var workoutSecondsManualEnabled = DurationToPercent(InWorkoutMetric.Manual);

            return new Dictionary<string, object>
            {
                {ActivePulsePercent, workoutSecondsActivePulseEnabled},
                {SmartAdjustPercent, workoutSecondsSmartAdjustEnabled},
                {LegacyPercent, workoutSecondsLegacyEnabled},
                {ManualPercent, workoutSecondsManualEnabled}
            };
        }

        private double DurationToPercent(InWorkoutMetric state)
        {
            // DoubleValue is filled only by StopRecordingMetricTime, because SetMetric and
            // IncrementMetricBy1 change Value alone. A UserDuration set only through SetMetric
            // therefore leaves this denominator at 0.
            var totalWorkoutDuration = MetricDictionary[InWorkoutMetric.UserDuration].DoubleValue;
            var stateDuration = MetricDictionary[state].DoubleValue;

            // Example: 45 s of a 120 s workout gives 37.5. A zero total yields NaN or infinity
            // from double division instead of throwing.
            var stateDurationPercent = (stateDuration / totalWorkoutDuration) * PercentageMultiplier;

            // Rounded to one decimal place, e.g. 33.333 becomes 33.3.
            stateDurationPercent = Math.Round(stateDurationPercent, 1);

            return stateDurationPercent;
        }

        public Dictionary<string, object> PulseControlMetricsToAnalytics()
        {
            // Counters maintained by IncrementMetricBy1 or SetMetric, reported as they are.
            var speedIncreased = MetricDictionary[InWorkoutMetric.SpeedIncreased].Value;
            var speedDecreased = MetricDictionary[InWorkoutMetric.SpeedDecreased].Value;
            var inclineIncreased = MetricDictionary[InWorkoutMetric.InclineIncreased].Value;
            var inclineDecreased = MetricDictionary[InWorkoutMetric.InclineDecreased].Value;
            var resistanceIncreased = MetricDictionary[InWorkoutMetric.ResistanceIncreased].Value;
            var resistanceDecreased = MetricDictionary[InWorkoutMetric.ResistanceDecreased].Value;

            return new Dictionary<string, object>
            {
                {SpeedIncreased, speedIncreased},
                {SpeedDecreased, speedDecreased},
                {InclineIncreased, inclineIncreased},
                {InclineDecreased, inclineDecreased},
                {ResistanceIncreased, resistanceIncreased},
                {ResistanceDecreased, resistanceDecreased}
            };
        }

        public void SetMetric(InWorkoutMetric type, int value)
        {
            // Unknown metrics are ignored, but the constructor has added every enum value, so none
            // is missing.
            if (MetricDictionary.TryGetValue(type, out var entry))
            {
                entry.Value = value;
            }
        }

        public Dictionary<string, object> ToAnalyticsData()
        {
            // Uses the truncated whole-second Value, so fractions are dropped before scaling; 24.6
            // s is reported as 24000 ms.
            var workoutMsFollowingEnabled = MetricDictionary[InWorkoutMetric.Legacy].Value * MillisecondsMultiplier;
            var workoutMsNotFollowingEnabled = MetricDictionary[InWorkoutMetric.Manual].Value * MillisecondsMultiplier;
            var workoutMsActivePulseEnabled = MetricDictionary[InWorkoutMetric.TimeActivePulseEnabled].Value * MillisecondsMultiplier;
            var workoutMsSmartAdjustEnabled = MetricDictionary[InWorkoutMetric.TimeSmartAdjustEnabled].Value * MillisecondsMultiplier;

            // The same whole seconds, without scaling.
            var workoutSecondsActivePulseEnabled = MetricDictionary[InWorkoutMetric.TimeActivePulseEnabled].Value;
            var workoutSecondsSmartAdjustEnabled = MetricDictionary[InWorkoutMetric.TimeSmartAdjustEnabled].Value;

            return new Dictionary<string, object>
            {
                {InWorkoutMetricsManager.Legacy, workoutMsFollowingEnabled},
                {InWorkoutMetricsManager.Manual, workoutMsNotFollowingEnabled},
                {InWorkoutMetricsManager.ActivePulse, workoutMsActivePulseEnabled},
                {InWorkoutMetricsManager.SmartAdjust, workoutMsSmartAdjustEnabled},
                {InWorkoutMetricsManager.ActivePulseSeconds, workoutSecondsActivePulseEnabled},
                {InWorkoutMetricsManager.SmartAdjustSeconds, workoutSecondsSmartAdjustEnabled}
            };
        }

        public void IncrementMetricBy1(InWorkoutMetric metric)
        {
            if (MetricDictionary.TryGetValue(metric, out var entry))
            {
                entry.Value += 1;
            }
        }

        public async System.Threading.Tasks.Task Post(IFenrevioApiService api)
        {
            // Passes this manager itself to the gateway; of its members, only Metrics is marked
            // for JSON.
            await api.GatewayService.UsabilityMetrics(this);
        }

        private void Add(InWorkoutMetric metric, int value)
        {
            // Names the entry after the enum member and stores one object in both collections, so
            // the two cannot diverge.
            var entry = new MetricEntry(metric.ToString(), value);
            MetricDictionary.Add(metric, entry);
            Metrics.Add(entry);
            // Every metric starts with a not-running record stamped now.
            runningTimeMetric[metric] = new TimeBasedMetric(false, DateTime.UtcNow);
        }
    }

    /// <summary>
    /// Value is the serialized integer. DoubleValue keeps the unrounded seconds for timed metrics,
    /// so repeated intervals add up without losing fractions.
    /// </summary>
    public class MetricEntry
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "value")]
        public int Value { get; set; }

        [JsonIgnore]
        public double DoubleValue { get; set; }

        public MetricEntry(string name, int value)
        {
            Name = name;
            Value = value;
        }
    }

    /// <summary>
    /// Holds the start and running flag of one timing interval. StartTime is fixed, and
    /// IsMetricRunning is switched off when the interval closes.
    /// </summary>
    public class TimeBasedMetric
    {
        public bool IsMetricRunning { get; set; }

        public DateTime StartTime { get; }

        public TimeBasedMetric(bool isMetricRunning, DateTime startTime)
        {
            IsMetricRunning = isMetricRunning;
            StartTime = startTime;
        }
    }
}
