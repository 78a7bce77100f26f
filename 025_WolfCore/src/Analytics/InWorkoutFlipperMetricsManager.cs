/*
 * Measures how many seconds each metric stays visible in the in-workout flipper and reports the
 * totals as analytics properties. InitializeVisibleMetrics sets the visible metrics, and
 * UpdateVisibleMetric swaps them one at a time. While recording is started, each visible metric
 * has a timer in runningTimeMetricsDictionary. Stopping a timer adds its elapsed seconds to that
 * metric's entry in metricsDictionary, and pausing or stopping folds every running timer into the
 * totals. FlipperMetricsToAnalytics then maps each total of at least MinRecordingTimeInSeconds to
 * a fixed property key, chosen by the metric's runtime type name, and clears the totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Logger;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using Wolf.Core.Services.WorkoutContainer.Metrics;

namespace Wolf.Core.Analytics
{
    using FlipperMetricsDictionary = Dictionary<IMetric, MetricEntry>;

    public class InWorkoutFlipperMetricsManager : IInWorkoutFlipperMetricsManager
    {
        /// <summary>
        /// Analytics property keys, one per flipper metric type, whose values are seconds shown.
        /// </summary>
        public const string AverageHeartRateMetricSeconds = "averageHeartRateMetricSeconds";
        public const string AverageInclineMetricSeconds = "averageInclineMetricSeconds";
        public const string AverageRPMMetricSeconds = "averageRPMMetricSeconds";
        public const string AverageResistanceMetricSeconds = "averageResistanceMetricSeconds";
        public const string AverageSpeedMetricSeconds = "averageSpeedMetricSeconds";
        public const string AverageWattsMetricSeconds = "averageWattsMetricSeconds";
        public const string AvgFiveHundredSplitMetricSeconds = "avgFiveHundredSplitMetricSeconds";
        public const string CaloriesBurnedMetricSeconds = "caloriesBurnedMetricSeconds";
        public const string CaloriesPerHourMetricSeconds = "caloriesPerHourMetricSeconds";
        public const string CaloriesRemainingMetricSeconds = "caloriesRemainingMetricSeconds";
        public const string DistanceInMetersMetricSeconds = "distanceInMetersMetricSeconds";
        public const string DistanceRemainingInMetersMetricSeconds = "distanceRemainingInMetersMetricSeconds";
        public const string DistanceRemainingTwoDigitsMetricSeconds = "distanceRemainingTwoDigitsMetricSeconds";
        public const string DistanceTwoDigitsMetricSeconds = "distanceTwoDigitsMetricSeconds";
        public const string ElevationGainMetricSeconds = "elevationGainMetricSeconds";
        public const string ElevationLossMetricSeconds = "elevationLossMetricSeconds";
        public const string ElevationNetMetricSeconds = "elevationNetMetricSeconds";
        public const string EstimatedCalorieBurnMetricSeconds = "estimatedCalorieBurnMetricSeconds";
        public const string FiveHundredSplitMetricSeconds = "fiveHundredSplitMetricSeconds";
        public const string GearMetricSeconds = "gearMetricSeconds";
        public const string HeartRateMetricSeconds = "heartRateMetricSeconds";
        public const string InclineMetricSeconds = "inclineMetricSeconds";
        public const string MaxHeartRateMetricSeconds = "maxHeartRateMetricSeconds";
        public const string MaxInclineMetricSeconds = "maxInclineMetricSeconds";
        public const string MaxRPMMetricSeconds = "maxRPMMetricSeconds";
        public const string MaxResistanceMetricSeconds = "maxResistanceMetricSeconds";
        public const string MaxSpeedMetricSeconds = "maxSpeedMetricSeconds";
        public const string MaxWattsMetricSeconds = "maxWattsMetricSeconds";
        public const string RPMMetricSeconds = "rPMMetricSeconds";
        public const string ResistanceMetricSeconds = "resistanceMetricSeconds";
        public const string SpeedMetricSeconds = "speedMetricSeconds";
        public const string StrokesMetricSeconds = "strokesMetricSeconds";
        public const string StrokesPerMinMetricSeconds = "strokesPerMinMetricSeconds";
        public const string TimeMetricSeconds = "timeMetricSeconds";
        public const string TimeRemainingMetricSeconds = "timeRemainingMetricSeconds";
        public const string WattsMetricSeconds = "wattsMetricSeconds";

        /// <summary>
        /// Maps a metric's runtime type name, as GetMetric reads it, to its property key; a metric
        /// type missing here is logged and left out of the export.
        /// </summary>
        readonly Dictionary<string, string> flipperMetricsDictionary = new Dictionary<string, string>
        {
            { "AverageHeartRateMetric", AverageHeartRateMetricSeconds },
            { "AverageInclineMetric", AverageInclineMetricSeconds },
            { "AverageRPMMetric", AverageRPMMetricSeconds },
            { "AverageResistanceMetric", AverageResistanceMetricSeconds },
            { "AverageSpeedMetric", AverageSpeedMetricSeconds },
            { "AverageWattsMetric", AverageWattsMetricSeconds },
            { "AvgFiveHundredSplitMetric", AvgFiveHundredSplitMetricSeconds },
            { "CaloriesBurnedMetric", CaloriesBurnedMetricSeconds },
            { "CaloriesPerHourMetric", CaloriesPerHourMetricSeconds },
            { "CaloriesRemainingMetric", CaloriesRemainingMetricSeconds },
            { "DistanceInMetersMetric", DistanceInMetersMetricSeconds },
            { "DistanceRemainingInMetersMetric", DistanceRemainingInMetersMetricSeconds },
            { "DistanceRemainingTwoDigitsMetric", DistanceRemainingTwoDigitsMetricSeconds },
            { "DistanceTwoDigitsMetric", DistanceTwoDigitsMetricSeconds },
            { "ElevationGainMetric", ElevationGainMetricSeconds },
            { "ElevationLossMetric", ElevationLossMetricSeconds },
            { "ElevationNetMetric", ElevationNetMetricSeconds },
            { "EstimatedCalorieBurnMetric", EstimatedCalorieBurnMetricSeconds },
            { "FiveHundredSplitMetric", FiveHundredSplitMetricSeconds },
            { "GearMetric", GearMetricSeconds },
            { "HeartRateMetric", HeartRateMetricSeconds },
            { "InclineMetric", InclineMetricSeconds },
            { "MaxHeartRateMetric", MaxHeartRateMetricSeconds },
            { "MaxInclineMetric", MaxInclineMetricSeconds },
            { "MaxRPMMetric", MaxRPMMetricSeconds },
            { "MaxResistanceMetric", MaxResistanceMetricSeconds },
            { "MaxSpeedMetric", MaxSpeedMetricSeconds },
            { "MaxWattsMetric", MaxWattsMetricSeconds },
            { "RPMMetric", RPMMetricSeconds },
            { "ResistanceMetric", ResistanceMetricSeconds },
            { "SpeedMetric", SpeedMetricSeconds },
            { "StrokesMetric", StrokesMetricSeconds },
            { "StrokesPerMinMetric", StrokesPerMinMetricSeconds },
            { "TimeMetric", TimeMetricSeconds },
            { "TimeRemainingMetric", TimeRemainingMetricSeconds },
            { "WattsMetric", WattsMetricSeconds },
        };

        /// <summary>
        /// Per-metric timer holding a running flag and a start time; entries stay here after a
        /// pause with the flag cleared.
        /// </summary>
        readonly Dictionary<IMetric, TimeBasedMetric> runningTimeMetricsDictionary = new Dictionary<IMetric, TimeBasedMetric>();

        /// <summary>
        /// Set by StartOrResumeRecordingAllMetrics and cleared by StopRecordingAllMetrics; while it
        /// is set, swapping a visible metric stops and starts timers at once.
        /// </summary>
        bool isRecordingStarted;
        /// <summary>
        /// Accumulated seconds per metric, kept as a whole-second Value and an exact DoubleValue;
        /// they survive pauses and stops until exported or reinitialized.
        /// </summary>
        FlipperMetricsDictionary metricsDictionary = new FlipperMetricsDictionary();

        public InWorkoutFlipperMetricsManager()
        {
            VisibleMetrics = new List<IMetric>();
            // Totals under 5 whole seconds are dropped on export, so metrics that were only
            // glimpsed while flipping are not reported.
            MinRecordingTimeInSeconds = 5;
        }

        public IList<IMetric> VisibleMetrics { get; private set; }

        public int MinRecordingTimeInSeconds { get; }

        public void InitializeVisibleMetrics(IEnumerable<IMetric> defaultVisibleMetrics)
        {
            // Existing timers are discarded without adding their elapsed time, and all totals are
            // replaced by zero entries; ToDictionary throws if the same metric appears twice.
            runningTimeMetricsDictionary.Clear();
            metricsDictionary = defaultVisibleMetrics.ToDictionary(metric => metric, metric => new MetricEntry(metric.ToString(), 0));
            VisibleMetrics = new List<IMetric>(defaultVisibleMetrics);

            // If recording was already under way, timers restart at once for the new set.
            if (isRecordingStarted)
            {
                StartOrResumeRecordingAllMetrics();
            }
        }

        public void UpdateVisibleMetric(IMetric oldMetric, IMetric newMetric)
        {
            UpdateVisibleMetricsList(oldMetric, newMetric);

            // A metric shown before keeps its accumulated total; only a metric seen for the first
            // time gets a zero entry.
            if (!metricsDictionary.ContainsKey(newMetric))
            {
                var metricEntry = new MetricEntry(newMetric.ToString(), 0);
                metricsDictionary.Add(newMetric, metricEntry);
            }

            if (!isRecordingStarted)
            {
                return;
            }

            // One timestamp for both makes the old metric's time end exactly where the new one's
            // begins.
            var now = DateTime.UtcNow;
            StopRecordingMetric(oldMetric, now);
            StartRecordingMetric(newMetric, now);
        }

        public void StartOrResumeRecordingAllMetrics()
        {
            var now = DateTime.UtcNow;

            // Each visible metric gets a fresh timer from one shared start time. A timer that is
            // still running is replaced without its elapsed time being folded in, so callers pause
            // before resuming.
            foreach (IMetric metric in VisibleMetrics)
            {
                runningTimeMetricsDictionary[metric] = new TimeBasedMetric(true, now);
            }

            if (!isRecordingStarted)
            {
                isRecordingStarted = true;
            }
        }

        public void StopRecordingAllMetrics(DateTime stopTime)
        {
            // Pausing first folds the running time into the totals; the totals outlive the stop
            // for a later export.
            PauseRecordingAllMetrics(stopTime);

            isRecordingStarted = false;
            VisibleMetrics.Clear();
            runningTimeMetricsDictionary.Clear();
        }

        public void PauseRecordingAllMetrics(DateTime stopTime)
        {
            // Timers remain in the dictionary after stopping, so a later
            // StartOrResumeRecordingAllMetrics just replaces them.
            foreach (KeyValuePair<IMetric, TimeBasedMetric> keyValuePair in runningTimeMetricsDictionary)
            {
                StopRecordingMetric(keyValuePair.Key, stopTime);
            }
        }

        public Dictionary<string, object> FlipperMetricsToAnalytics()
        {
            var flipperMetrics = new Dictionary<string, object>();

            foreach (KeyValuePair<IMetric, MetricEntry> keyValuePair in metricsDictionary)
            {
                // Value is the truncated total: 4.9 seconds becomes 4 and is dropped, while 5.2
                // becomes 5 and is reported as 5.
                if (keyValuePair.Value.Value >= MinRecordingTimeInSeconds)
                {
                    var metric = GetMetric(keyValuePair.Key);

                    if (metric == null)
                    {
                        Log.Trace(nameof(InWorkoutFlipperMetricsManager), $"Unknown metric: {keyValuePair.Key}, flipperMetric is null.");
                    }
                    else
                    {
                        flipperMetrics.Add(metric, keyValuePair.Value.Value);
                    }
                }
            }

            // Clearing makes each export cover only the time since the previous export or
            // initialization.
            metricsDictionary.Clear();

            return flipperMetrics;
        }

        private void UpdateVisibleMetricsList(IMetric oldMetric, IMetric newMetric)
        {
            // A swap keeps the replaced metric's position; if the old metric isn't listed, the new
            // one goes to the front instead.
            var index = VisibleMetrics.IndexOf(oldMetric);
            if (index != -1)
            {
                VisibleMetrics.RemoveAt(index);
                VisibleMetrics.Insert(index, newMetric);
            }
            else
            {
                Log.Trace(nameof(InWorkoutFlipperMetricsManager), $"{nameof(VisibleMetrics)} don't containt metric {oldMetric}");
                VisibleMetrics.Insert(0, newMetric);
            }
        }

        private void StopRecordingMetric(IMetric metric, DateTime stopTime)
        {
            // A metric with no timer, or whose timer is already stopped, gets no added time, so
            // stopping twice counts nothing extra.
            if (!runningTimeMetricsDictionary.TryGetValue(metric, out TimeBasedMetric timeBasedMetric))
            {
                return;
            }

            if (!timeBasedMetric.IsMetricRunning)
            {
                return;
            }

            var startTime = timeBasedMetric.StartTime;
            if (metricsDictionary.TryGetValue(metric, out MetricEntry inWorkoutMetric))
            {
                // Example: with a saved total of 12.5 s and a stop 7.8 s after the start,
                // elapsedTime is 20.3, stored as Value 20 and DoubleValue 20.3.
                var elapsedTime = stopTime.Subtract(startTime).TotalSeconds + inWorkoutMetric.DoubleValue;

                // A stop time far enough before the start to make the sum negative leaves the
                // total unchanged and the timer still running.
                if (elapsedTime < 0)
                {
                    return;
                }

                inWorkoutMetric.Value = (int)elapsedTime;
                inWorkoutMetric.DoubleValue = elapsedTime;

                // The timer is marked stopped only after its total is updated, so a metric lacking
                // a totals entry keeps running.
                timeBasedMetric.IsMetricRunning = false;
            }
        }

        private void StartRecordingMetric(IMetric metric, DateTime startTime)
        {
            runningTimeMetricsDictionary[metric] = new TimeBasedMetric(true, startTime);
        }

        private string GetMetric(IMetric metric)
        {
            // The runtime type name is used rather than ToString, so every instance of one metric
            // type maps to the same property key.
            string crashMetricString = metric.GetType().Name;
            if (flipperMetricsDictionary.TryGetValue(crashMetricString, out string flipperMetric))
            {
                return flipperMetric;
            }

            return null;
        }
    }
}
