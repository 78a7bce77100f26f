/*
 * Collects elapsed-millisecond samples for warmup, in-workout and cooldown, and reports them as
 * comma-separated text and as analytics properties. Each section keeps overall count, min, max and
 * average, plus the same stats per threshold, where a sample goes only to the first listed
 * threshold it exceeds. SetThresholds must run before AddSample, because AddSample iterates the
 * Thresholds list, and Reset drops the per-threshold entries until thresholds are set again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using fenreVio.Logger;
using Wolf.Core.Util.Monitoring;

namespace Wolf.Core.Util{
    public class StartPeriodicDataTimingReport : UtilizationReport {

        public virtual StartPeriodicDataTimingReportSection Warmup { get; private set; }
        public virtual StartPeriodicDataTimingReportSection InWorkout { get; private set; }
        public virtual StartPeriodicDataTimingReportSection Cooldown { get; private set; }

        public StartPeriodicDataTimingReport() {
            // These names become the prefixes of the analytics keys, e.g. "warmupAverage".
            Warmup = new StartPeriodicDataTimingReportSection("warmup");
            InWorkout = new StartPeriodicDataTimingReportSection("inWorkout");
            Cooldown = new StartPeriodicDataTimingReportSection("cooldown");
        }

        /// <summary>
        /// Clears each section's per-threshold dictionary while keeping its Thresholds list, so
        /// AddSample finds no threshold entries until SetThresholds is called again.
        /// </summary>
        public void Reset() {
            Warmup.Reset();
            InWorkout.Reset();
            Cooldown.Reset();
        }

        public void SetThresholds(List<int> thresholds) {
            // All three sections share the same list instance.
            Warmup.Thresholds = thresholds;
            InWorkout.Thresholds = thresholds;
            Cooldown.Thresholds = thresholds;
        }

        public override string ToString() {
            var sb = new StringBuilder();

            sb.AppendLine($"EquipmentConsole.StartPeriodicData Timing Report: Workout ID - {WorkoutId}\tWorkout Category: {WorkoutCategory}\tRecoveryWorkout - {IsRecoveryWorkout}");
            sb.AppendLine("Threshold,Min,Max,Count,Average");

            sb.AppendLine("Warmup Report");
            sb.Append(Warmup.ToString());
            sb.AppendLine();

            sb.AppendLine("InWorkout Report");
            sb.Append(InWorkout.ToString());
            sb.AppendLine();

            sb.AppendLine("Cooldown Report");
            sb.Append(Cooldown.ToString());
            sb.AppendLine();

            return sb.ToString();
        }

        public virtual void GetAnalyticsProperties(Dictionary<string, object> properties) {
            Warmup.AddAnalyticsProperties(properties);
            InWorkout.AddAnalyticsProperties(properties);
            Cooldown.AddAnalyticsProperties(properties);
        }
    }

    public class StartPeriodicDataTimingReportSection {
        private readonly string name;

        /// <summary>
        /// Serializes AddSample so concurrent samples do not interleave their updates to one stats
        /// object.
        /// </summary>
        private readonly SemaphoreSlim thresholdLock = new SemaphoreSlim(1, 1);
        private readonly ConcurrentDictionary<int, ElapsedStats> statsByThreshold = new ConcurrentDictionary<int, ElapsedStats>();
        private readonly ElapsedStats overallStats = new ElapsedStats();

        private List<int> _thresholds;
        public List<int> Thresholds {
            get => _thresholds;
            set {
                _thresholds = value;
                // TryAdd leaves existing entries untouched, so setting the same thresholds again
                // keeps their counts, and duplicate thresholds get a single entry.
                _thresholds?.ForEach(threshold => statsByThreshold.TryAdd(threshold, new ElapsedStats()));
            }
        }

        public StartPeriodicDataTimingReportSection(string name) {
            this.name = name;
        }

        public void AddSample(long elapsedMs) {
            try {
                thresholdLock.Wait();

                // Order decides the bucket: with [100, 50], a 120 ms sample counts only under 100;
                // with [50, 100], it counts only under 50. Samples at or below every threshold
                // reach no bucket.
                foreach (var threshold in Thresholds) {
                    if (statsByThreshold.TryGetValue(threshold, out var stats) && elapsedMs > threshold) {
                        UpdateStats(stats, elapsedMs);
                        break;
                    }
                }

                // Every sample counts toward the overall stats, whether or not a threshold
                // matched.
                UpdateStats(overallStats, elapsedMs);
            }
            finally {
                thresholdLock.Release();
            }
        }

        private void UpdateStats(ElapsedStats stats, long elapsedMs) {
            // The first sample seeds Min and Max so they are not compared with the initial zeros.
            if (stats.Count == 0) {
                stats.Min = elapsedMs;
                stats.Max = elapsedMs;
            }

            ++stats.Count;
            // Avg is a double, so the running mean does not truncate; samples 10 then 15 give 10,
            // then 10 + 5 / 2.0 = 12.5.
            stats.Avg += (elapsedMs - stats.Avg) / stats.Count;
            stats.Min = Math.Min(stats.Min, elapsedMs);
            stats.Max = Math.Max(stats.Max, elapsedMs);
        }

        public override string ToString() {
            var sb = new StringBuilder();

            // Thresholds with no dictionary entry, such as after Reset, are left out of the
            // output.
            Thresholds?.ForEach(threshold => {
                if (statsByThreshold.TryGetValue(threshold, out var stats)) {
                    if (stats.Count == 0) {
                        statsByThreshold[threshold].Reset();
                    }

                    sb.AppendLine($">{threshold}ms,{stats.Min:F3},{stats.Max:F3},{stats.Count},{stats.Avg:F3}");
                }
            });

            if (overallStats.Count == 0) {
                overallStats.Reset();
            }

            sb.AppendLine($"Total,{overallStats.Min:F3},{overallStats.Max:F3},{overallStats.Count},{overallStats.Avg:F3}");

            return sb.ToString();
        }

        public void AddAnalyticsProperties(Dictionary<string, object> properties) {
            if (properties == null) {
                Log.Debug("Analytics", "Null properties dictionary passed to StartPeriodicDataTimingReport.AddAnalyticsProperties! This should never happen.");
                return;
            }

            // Dictionary.Add throws on an existing key, so passing the same dictionary to one
            // section twice throws; the three distinct section names keep sections from clashing
            // with each other.
            properties.Add(name + "Average", overallStats.Avg);
            properties.Add(name + "Max", overallStats.Max);

            // Emits a count for every threshold entry still in the dictionary, in the dictionary's
            // enumeration order.
            foreach (var kv in statsByThreshold) {
                properties.Add($"{name}>{kv.Key}SampleCount", kv.Value.Count);
            }
        }

        public void Reset() {
            overallStats.Reset();
            statsByThreshold.Clear();
        }

        /// <summary>
        /// Inner class that encapsulates statistics.
        /// </summary>
        public class ElapsedStats {
            public virtual int Count { get; set; }
            public virtual double Avg { get; set; }
            public virtual double Min { get; set; }
            public virtual double Max { get; set; }

            public void Reset() {
                Count = 0;
                Avg = 0.0;
                Min = 0.0;
                Max = 0.0;
            }
        }
    }
}
