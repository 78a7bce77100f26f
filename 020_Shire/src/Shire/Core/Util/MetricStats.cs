/*
 * Keeps a workout's metrics as time series, one list of (seconds, value) pairs per metric, and
 * derives averages, time slices and splits from them. StatLists holds the named lists themselves
 * in a fixed order. Reset, Interpolate, Select and Normalize work through StatLists, pairing each
 * source list with the list at the same index in a fresh instance. Averages are time-weighted by
 * default, treating each value as held until the next sample. TimeSplits and DistanceSplits cut
 * the workout into chunks and resample each one into its own MetricStats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using fenreVio.Collections;
using fenreVio.Mathematics;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;

namespace Shire.Core.Util
{
    public class MetricStats
    {
        #region Constant
        private const double DefaultInterpolationAverageInterval = 1.0;
        #endregion

        #region Property
        /// <summary>
        /// Each list holds (time in seconds, value) pairs; the averaging, slicing and split code
        /// takes the last entry as the latest, so entries must be kept in ascending time.
        /// </summary>
        public List<Tuple<double, double>> MpsChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> KphChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> ActualKphChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> GradeChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> DistanceChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> TimeSeconds { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> CalorieChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> WattChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> ResistanceChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> GearChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> RpmChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> VerticalMetersGainChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> VerticalMetersNetChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> PulseChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> StrokeChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> StrokePerMinChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> FiveHundredSplitChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> FiveHundredSplitDecimalChanges { get; set; } = new List<Tuple<double, double>>();
        public List<Tuple<double, double>> AvgFiveHundredSplitChanges { get; set; } = new List<Tuple<double, double>>();

        /// <summary>
        /// Holds the same list objects as the properties above, not copies, in the order
        /// InitializeStatLists adds them; that order is the index contract Interpolate, Select and
        /// Normalize use to pair lists across instances.
        /// </summary>
        public List<List<Tuple<double, double>>> StatLists { get; set; } = new List<List<Tuple<double, double>>>();

        /// <summary>
        /// The latest time offset, in seconds, across the lists that hold values (0 when none does).
        /// </summary>
        public double MaxDuration => StatLists.Where(x => x?.Count > 0).Select(x => x.Max(k => k.Item1)).DefaultIfEmpty(0).Max();

        /// <summary>
        /// The workout's control-mode times and control-change counts (posted with its log).
        /// </summary>
        public Shire.Core.Source.Api.FenreVio.Gateway.DataObjects.IInWorkoutMetricsManager InWorkoutMetrics { get; set; } = new Shire.Core.Source.Api.FenreVio.Gateway.DataObjects.InWorkoutMetricsManager();
        #endregion

        #region Constructor
        /// <summary>
        /// StatLists is filled here, so every new instance, including those the resampling methods
        /// build, can be indexed the same way.
        /// </summary>
        public MetricStats()
        {
            InitializeStatLists();
        }
        #endregion

        #region Methods

        /// <summary>
        /// A new metric needs a property, an entry here and a line in Clone; because lists are
        /// matched by index, every instance must add them in this same order.
        /// </summary>
        private void InitializeStatLists()
        {
            StatLists.Add(MpsChanges);
            StatLists.Add(KphChanges);
            StatLists.Add(ActualKphChanges);
            StatLists.Add(GradeChanges);
            StatLists.Add(DistanceChanges);
            StatLists.Add(TimeSeconds);
            StatLists.Add(CalorieChanges);
            StatLists.Add(WattChanges);
            StatLists.Add(ResistanceChanges);
            StatLists.Add(GearChanges);
            StatLists.Add(RpmChanges);
            StatLists.Add(VerticalMetersGainChanges);
            StatLists.Add(VerticalMetersNetChanges);
            StatLists.Add(PulseChanges);
            StatLists.Add(StrokeChanges);
            StatLists.Add(StrokePerMinChanges);
            StatLists.Add(FiveHundredSplitChanges);
            StatLists.Add(FiveHundredSplitDecimalChanges);
            StatLists.Add(AvgFiveHundredSplitChanges);
        }

        /// <summary>
        /// Clears the shared lists in place, so the named properties empty too; InWorkoutMetrics is
        /// left as is.
        /// </summary>
        public void Reset()
        {
            foreach (var l in StatLists)
            {
                l.Clear();
            }
        }

        /// <summary>
        /// Copies each list's entries into the clone's own lists, so adding to or clearing one
        /// instance's lists leaves the other's unchanged; the tuples are shared, which does not
        /// matter since Tuple is immutable. The clone gets a new InWorkoutMetrics rather than this
        /// one's.
        /// </summary>
        public MetricStats Clone()
        {
            var newStats = new MetricStats();
            newStats.MpsChanges.AddRange(MpsChanges);
            newStats.KphChanges.AddRange(KphChanges);
            newStats.ActualKphChanges.AddRange(ActualKphChanges);
            newStats.GradeChanges.AddRange(GradeChanges);
            newStats.DistanceChanges.AddRange(DistanceChanges);
            newStats.TimeSeconds.AddRange(TimeSeconds);
            newStats.CalorieChanges.AddRange(CalorieChanges);
            newStats.WattChanges.AddRange(WattChanges);
            newStats.ResistanceChanges.AddRange(ResistanceChanges);
            newStats.GearChanges.AddRange(GearChanges);
            newStats.RpmChanges.AddRange(RpmChanges);
            newStats.VerticalMetersGainChanges.AddRange(VerticalMetersGainChanges);
            newStats.VerticalMetersNetChanges.AddRange(VerticalMetersNetChanges);
            newStats.PulseChanges.AddRange(PulseChanges);
            newStats.StrokeChanges.AddRange(StrokeChanges);
            newStats.StrokePerMinChanges.AddRange(StrokePerMinChanges);
            newStats.FiveHundredSplitChanges.AddRange(FiveHundredSplitChanges);
            newStats.FiveHundredSplitDecimalChanges.AddRange(FiveHundredSplitDecimalChanges);
            newStats.AvgFiveHundredSplitChanges.AddRange(AvgFiveHundredSplitChanges);

            return newStats;
        }

        /// <summary>
        /// Rebuilds StatLists from the property lists as they stand after deserialization, so the
        /// index-based methods and the named properties refer to the same lists.
        /// </summary>
        [OnDeserialized]
        void OnDeserializedMethod(StreamingContext context)
        {
            StatLists.Clear();
            InitializeStatLists();
        }

        /// <summary>
        /// Reads the latest DistanceChanges entry as total distance over elapsed seconds: (120,
        /// 360) gives 3.0. A latest distance almost equal to 0 falls back to the entry before it;
        /// fewer than two entries give 0, and a negative result is clamped to 0.
        /// </summary>
        public double GetAverageMps()
        {
            var count = DistanceChanges.CountSafe();
            if (count < 2)
            {
                return 0;
            }

            var start = DistanceChanges.Last();
            if (start.Item2.AlmostEqual(0))
            {
                start = DistanceChanges[count - 2];
            }

            var mps = start.Item2;
            var seconds = start.Item1;
            var avg = (mps / seconds);

            return Math.Max(avg, 0);
        }

        /// <summary>
        /// The grade, resistance, rpm, watt, pulse and spm averages default to the weighted mode; a
        /// currentRunningTime past the last sample extends the latest value up to that time.
        /// </summary>
        public double GetAverageGrade(double currentRunningTime = 0, AverageType type = AverageType.Weighted, double timeInterval = DefaultInterpolationAverageInterval)
        {
            return GetAverage(type, GradeChanges, timeInterval, currentRunningTime);
        }

        public double GetAverageResistance(double currentRunningTime = 0, AverageType type = AverageType.Weighted, double timeInterval = DefaultInterpolationAverageInterval)
        {
            return GetAverage(type, ResistanceChanges, timeInterval, currentRunningTime);
        }

        public double GetAverageRpm(double currentRunningTime = 0, AverageType type = AverageType.Weighted, double timeInterval = DefaultInterpolationAverageInterval)
        {
            return GetAverage(type, RpmChanges, timeInterval, currentRunningTime);
        }

        public double GetAverageWatts(double currentRunningTime = 0, AverageType type = AverageType.Weighted, double timeInterval = DefaultInterpolationAverageInterval)
        {
            return GetAverage(type, WattChanges, timeInterval, currentRunningTime);
        }

        public double GetAveragePulse(double currentRunningTime = 0, AverageType type = AverageType.Weighted, double timeInterval = DefaultInterpolationAverageInterval)
        {
            // Readings almost equal to 0 are dropped first so they do not lower the average; in
            // the weighted mode the previous reading is held across them instead.
            var filteredList = PulseChanges.Where(x => !x.Item2.AlmostEqual(0)).Select(x => Tuple.Create(x.Item1, x.Item2)).ToList();
            return GetAverage(type, filteredList, timeInterval, currentRunningTime);
        }

        /// <summary>
        /// The highest heart rate the workout read, in beats per minute (0 with no reading).
        /// </summary>
        public System.Threading.Tasks.Task<int> GetMaxHeartRate()
        {
            var pulses = PulseChanges.ToList();
            // Math.Round rounds halves to even by default, so a peak of 150.5 reports 150.
            return System.Threading.Tasks.Task.FromResult(pulses.Count == 0 ? 0 : (int)Math.Round(pulses.Max(x => x.Item2)));
        }

        public double GetAverageSpm(double currentRunningTime = 0, AverageType type = AverageType.Weighted, double timeInterval = DefaultInterpolationAverageInterval)
        {
            return GetAverage(type, StrokePerMinChanges, timeInterval, currentRunningTime);
        }

        /// <summary>
        /// Standard is a plain mean of the values, ignoring time; Arithmetic, Distance and Time
        /// have no case here and take the weighted path like Weighted.
        /// </summary>
        public static double GetAverage(AverageType type, List<Tuple<double, double>> source, double timeInterval = DefaultInterpolationAverageInterval, double currentRunningTime = 0)
        {
            switch (type)
            {
                case AverageType.Interpolated:
                    {
                        return InterpolatedAverage(source, timeInterval);
                    }
                case AverageType.Standard:
                    {
                        return source.Average(x => x.Item2);
                    }
                case AverageType.Normalized:
                    {
                        return NormalizedAverage(source, timeInterval);
                    }
                case AverageType.Weighted:
                default:
                    {
                        return WeightedAverage(source, currentRunningTime);
                    }
            }
        }

        /// <summary>
        /// Resamples linearly every timeInterval from first to last time, then averages all but the
        /// final sample, the one at the end time: (0, 10) and (2, 20) at interval 1 give 10, 15,
        /// 20, and the mean of 10 and 15 is 12.5.
        /// </summary>
        private static double InterpolatedAverage(List<Tuple<double, double>> source, double timeInteval)
        {
            if (source.CountSafe() == 0)
            {
                return 0;
            }
            if (source.CountSafe() == 1)
            {
                return source.First().Item2;
            }
            var normalizedList = new List<Tuple<double, double>>();
            InterpolateList(source, normalizedList, start: source.First().Item1, end: source.Last().Item1, timeInterval: timeInteval);
            return normalizedList.Select(x => x.Item2).Reverse().Skip(1).Average();
        }

        /// <summary>
        /// Same shape as InterpolatedAverage but with step-hold samples from NormalizeList: (0, 10)
        /// and (2, 20) at interval 1 give 10, 10, 20, and dropping the last leaves 10.
        /// </summary>
        private static double NormalizedAverage(List<Tuple<double, double>> source, double timeInteval)
        {
            if (source.CountSafe() == 0)
            {
                return 0;
            }
            if (source.CountSafe() == 1)
            {
                return source.First().Item2;
            }
            var normalizedList = new List<Tuple<double, double>>();
            NormalizeList(source, normalizedList, start: source.First().Item1, end: source.Last().Item1, interval: timeInteval);
            return normalizedList.Select(x => x.Item2).Reverse().Skip(1).Average();
        }

        /// <summary>
        /// Each value is weighted by how long it held until the next sample, then divided by the
        /// covered span: (0, 10) and (2, 20) give 2 × 10 / 2 = 10. With currentRunningTime 4 the
        /// last value adds 2 × 20, giving 60 / 4 = 15. A zero span returns 0.
        /// </summary>
        private static double WeightedAverage(List<Tuple<double, double>> source, double currentRunningTime)
        {
            if (source.CountSafe() == 0)
            {
                return 0;
            }
            if (source.CountSafe() == 1)
            {
                return source.First().Item2;
            }

            double totalWeight = 0;

            for (var i = 1; i < source.CountSafe(); i++)
            {
                var prev = source[i - 1];
                var cur = source[i];

                totalWeight += (cur.Item1 - prev.Item1) * prev.Item2;
            }

            double delta = 0;
            if (currentRunningTime > source.Last().Item1)
            {
                totalWeight += (currentRunningTime - source.Last().Item1) * source.Last().Item2;
                delta = currentRunningTime - source.First().Item1;
            }
            else
            {
                delta = source.Last().Item1 - source.First().Item1;
            }

            if (!delta.AlmostEqual(0))
            {
                return totalWeight / delta;
            }

            return 0.0;
        }

        /// <summary>
        /// Builds back-to-back chunks of secondsDuration from time 0 up to the latest sample in any
        /// list, each resampled by the chosen mode over [start, end] with both ends included. A
        /// trailing remainder is not returned: duration 60 with a latest time of 150 yields 0..60
        /// and 60..120 only.
        /// </summary>
        public List<MetricStats> TimeSplits(double secondsDuration, double timeInterval, SplitMode mode)
        {
            var splits = new List<MetricStats>();
            var lastTime = StatLists.Where(x => x.Any()).Max(x => x.Last().Item1);
            double curTime = 0;

            for (double i = secondsDuration; i <= lastTime; i += secondsDuration)
            {
                MetricStats split = null;

                if (mode == SplitMode.Interpolate)
                {
                    split = Interpolate(curTime, i, timeInterval);
                }
                else
                {
                    split = Normalize(curTime, i, timeInterval);
                }

                splits.Add(split);

                curTime += secondsDuration;
            }

            return splits;
        }

        /// <summary>
        /// Resamples the whole workout linearly, records the first resampled time at which the
        /// distance reaches each multiple of meterInterval, and turns consecutive times into splits
        /// starting from 0. With meterInterval 500 and 500 reached at 130 s, the first split spans
        /// 0..130. Distance past the last full multiple produces no split, and a DistanceChanges
        /// list with one entry yields none, since Interpolate leaves it empty.
        /// </summary>
        public List<MetricStats> DistanceSplits(double meterInterval, double timeInterval, SplitMode mode)
        {
            var splits = new List<MetricStats>();
            var lastTime = DistanceChanges.Last().Item1;
            var interpolated = Interpolate(0, lastTime, timeInterval);

            var times = new List<double>();
            double curDistance = meterInterval;
            foreach (var c in interpolated.DistanceChanges)
            {
                if (c.Item2 >= curDistance)
                {
                    times.Add(c.Item1);
                    curDistance += meterInterval;
                }
            }

            for (var i = 0; i < times.CountSafe(); i++)
            {
                var s = i == 0 ? 0 : times[i - 1];
                var e = times[i];

                MetricStats split = null;

                if (mode == SplitMode.Interpolate)
                {
                    split = Interpolate(s, e, timeInterval);
                }
                else
                {
                    split = Normalize(s, e, timeInterval);
                }

                splits.Add(split);
            }

            return splits;
        }

        /// <summary>
        /// Lists with fewer than two entries stay empty in the result, since a linear fit needs two
        /// points.
        /// </summary>
        public MetricStats Interpolate(double start, double end, double timeInterval)
        {
            var newStat = new MetricStats();
            for (var i = 0; i < StatLists.Count; i++)
            {
                var sl = StatLists[i];
                var l = newStat.StatLists[i];
                if (sl.CountSafe() > 1)
                {
                    InterpolateList(sl, l, start, end, timeInterval);
                }
            }
            return newStat;
        }

        /// <summary>
        /// Builds a MathNet linear interpolation over the source points and samples it at start,
        /// start + timeInterval, and so on up to end inclusive; timeInterval must be positive or
        /// the loop never ends.
        /// </summary>
        public static void InterpolateList(List<Tuple<double, double>> source, List<Tuple<double, double>> target, double start, double end, double timeInterval)
        {
            var times = source.Select(x => x.Item1).ToList();
            var values = source.Select(x => x.Item2).ToList();
            var interp = MathNet.Numerics.Interpolate.Linear(times, values);
            for (var j = start; j <= end; j += timeInterval)
            {
                var value = interp.Interpolate(j);

                target.Add(new Tuple<double, double>(j, value));
            }
        }

        /// <summary>
        /// Copies the entries of each non-empty list that fall in [start, end]; with addEndCaps the
        /// result also gets samples at start and end carrying the value in force there.
        /// </summary>
        public MetricStats Select(double start, double end, bool addEndCaps = true)
        {
            var newStat = new MetricStats();
            for (int i = 0; i < StatLists.Count; i++)
            {
                var sl = StatLists[i];
                var l = newStat.StatLists[i];
                if (sl.CountSafe() > 0)
                {
                    SelectList(sl, l, start, end, addEndCaps);
                }
            }
            return newStat;
        }

        /// <summary>
        /// Walks the source in order, keeping in lastzero the value that applies at the current
        /// position, and stops at the first entry at or past end. Example with (0, 5), (10, 7),
        /// (20, 9) and 5..15: reaching time 10 adds the start cap (5, 5) from the previous value,
        /// then (10, 7). Time 20 sets lastzero to 7 and stops the scan, and the end cap adds (15,
        /// 7).
        /// </summary>
        public static void SelectList(List<Tuple<double, double>> source, List<Tuple<double, double>> target, double start, double end, bool addEndCaps)
        {
            double lastzero = 0.0;
            for (int j = 0; j < source.CountSafe(); j++)
            {
                var entry = source[j];
                // Item1 is a double, so this is true only for a null entry, which ends the scan.
                if (entry?.Item1 == null)
                {
                    break;
                }
                lastzero = (entry.Item1 > start && j != 0) ? source[j - 1].Item2 : entry.Item2;
                if (entry.Item1 > start && target.CountSafe() == 0 && addEndCaps)
                {
                    target.Add(Tuple.Create(start, lastzero));
                }
                // When the last entry lies before end, its value carries to the end cap.
                if (j == source.CountSafe() - 1 && entry.Item1 < end)
                {
                    lastzero = entry.Item2;
                }
                if (entry.Item1 >= start && entry.Item1 <= end)
                {
                    target.Add(entry);
                }
                if (entry.Item1 >= end)
                {
                    break;
                }
            }
            // If no entry fell in the window, a start cap still represents it, followed by an end
            // cap with the same value unless start and end almost coincide.
            if (addEndCaps && target.CountSafe() == 0)
            {
                target.Add(Tuple.Create(start, lastzero));
            }
            if (addEndCaps && !target.Last().Item1.AlmostEqual(end, 2))
            {
                target.Add(Tuple.Create(end, lastzero));
            }
        }

        public MetricStats Normalize(double start, double end, double interval)
        {
            var newStat = new MetricStats();
            for (int i = 0; i < StatLists.Count; i++)
            {
                var sl = StatLists[i];
                var l = newStat.StatLists[i];
                if (sl.CountSafe() > 0)
                {
                    NormalizeList(sl, l, start, end, interval);
                }
            }
            return newStat;
        }

        /// <summary>
        /// Step-hold resampling: each time takes the value of the latest entry at or before it, or
        /// the first entry's value before the series begins. (0, 10) and (5, 20) from 0 to 6 by 2
        /// give 10, 10, 10, 20. The interval must be positive.
        /// </summary>
        public static void NormalizeList(List<Tuple<double, double>> source, List<Tuple<double, double>> target, double start, double end, double interval)
        {
            for (double j = start; j <= end; j += interval)
            {
                var value = source.LastOrDefault(x => x.Item1 <= j)?.Item2 ?? source.First().Item2;

                target.Add(new Tuple<double, double>(j, value));
            }
        }
        #endregion

        #region Types
        /// <summary>
        /// Only the first four values have cases in GetAverage; the rest, implicitly 4, 5 and 6,
        /// use the weighted average.
        /// </summary>
        public enum AverageType
        {
            Standard = 0,
            Weighted = 1,
            Interpolated = 2,
            Normalized = 3,
            Arithmetic,
            Distance,
            Time
        }

        /// <summary>
        /// Chooses, for each split, linear resampling through Interpolate or step-hold resampling
        /// through Normalize.
        /// </summary>
        public enum SplitMode
        {
            Interpolate = 0,
            Normalize = 1
        }
        #endregion
    }
}
