using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Video;
using MathNet.Numerics;
using MoreLinq;
using Shire.Core.Charts;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Shire.Core.Util.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks.Dataflow;
using Pelrenia.Core.Console;

namespace Shire.Core.Services
{
    /// <summary>
    /// Keeps a chart series for one metric against a key metric, in up to three forms chosen by
    /// DataType: raw history, three-unit normalized buckets, and a bounded trailing window.
    /// </summary>
    public class HistoricalStatChartDataProvider : ChartDataProvider
    {
        /// <summary>
        /// Static, so every instance shares one lock around bounded-data updates.
        /// </summary>
        private static readonly object boundedDataLock = new object();

        private ActionBlock<bool> metricChangedBlock;
        private MetricType Metric;

        private readonly DataType desiredType;
        private readonly MaxTailingRangeType tailingType;
        private readonly double? maxTrailingValue;
        private Tuple<double, double> leftBound;
        private Tuple<double, double> rightBound;

        private readonly IDisposable metricStateSub;
        private readonly IDisposable metricSub;

        private double lastKey;
        private Tuple<double, double> previousData;

        protected bool preserveDataPoint;

        [Flags]
        public enum DataType
        {
            None = 0,
            Raw = 1,
            Normalized = 2,
            Bounded = 4,

            NoBounded = Raw | Normalized,
            NoRaw = Normalized | Bounded,
            NoNormalized = Raw | Bounded,
            All = Raw | Normalized | Bounded,
            // another version's name for the plain stat history
            Standard = Raw,
        }

        public enum MaxTailingRangeType
        {
            Key,
            Value,
            // no trailing window
            None
        }

        // Bounded is a sliding window of raw data based on the Max Trailing value which unrelated (at that time) to the key metric, e.g. 30 meters back value
        public override ChartDataCollection ProviderData { get; protected set; } = new ChartDataCollection();
        public ChartDataCollection NormalizedData { get; protected set; } = new ChartDataCollection();
        public ChartDataCollection BoundedData { get; protected set; } = new ChartDataCollection();
        public bool IsDataBinned => (desiredType & DataType.Normalized) == DataType.Normalized;

        public HistoricalStatChartDataProvider(FenreVioProConsole console, Workout workout, MetricType metric, List<Tuple<double, double>> source, DataType desiredData, ChartMetricConfiguration.MetricType chartType, MaxTailingRangeType tailingType = MaxTailingRangeType.Key, double? maxTrailingValue = null, MetricType metricKey = MetricChange.MetricType.TimeSeconds) : base(console, workout, source, chartType, metricKey)
        {
            Metric = metric;
            this.tailingType = tailingType;
            this.maxTrailingValue = maxTrailingValue;
            desiredType = desiredData;
            // An ActionBlock runs one message at a time by default, so updates from both
            // subscriptions never overlap on the same instance.
            metricChangedBlock = new ActionBlock<bool>(OnMetricChanged);
            lastKey = -1;

            // The key subscription posts true and the value subscription below posts false; only a
            // true message refreshes the normalized series and advances raw points by key.
            metricStateSub = IsVideo ? CreateVideoSecondsSub(_ =>metricChangedBlock.Post(true)) : CreateMetricSub(KeyMetric, true);
            metricSub = CreateMetricSub(metric, false);
        }

        private IDisposable CreateMetricSub(MetricType metricType, bool shouldBlock)
        {
            // Only changes that arrive while the console is running count, so paused time adds no
            // points.
            return console.WhenMetricChanged
                          .Where(x => x.Metric == metricType && console.LatestBasicInfo.CurrentState == ConsoleState.Running)
                          .ObserveOn(Scheduler.Default)
                          .Subscribe(_ =>
            {
                metricChangedBlock?.Post(shouldBlock);
            });
        }

        public override void Dispose()
        {
            // Completing the block first stops queued work from being accepted before the
            // collections are cleared and nulled.
            metricChangedBlock?.Complete();
            metricChangedBlock = null;
            metricStateSub?.Dispose();
            metricSub?.Dispose();
            ProviderData?.Clear();
            NormalizedData?.Clear();
            BoundedData?.Clear();
            ProviderData = null;
            NormalizedData = null;
            BoundedData = null;
        }

        private void OnMetricChanged(bool isKeyMetric)
        {
            // Normalized data is rebuilt only on key changes, since buckets are keyed by the key
            // metric.
            if (isKeyMetric && (desiredType & DataType.Normalized) == DataType.Normalized)
            {
                UpdateNormalizedData();
            }

            if ((desiredType & DataType.Raw) == DataType.Raw)
            {
                UpdateRawData(isKeyMetric);
            }

            if ((desiredType & DataType.Bounded) == DataType.Bounded)
            {
                UpdateBoundedData();
            }
        }

        protected virtual void UpdateRawData(bool timeUpdate)
        {
            if (source == null || source?.Count < 1)
            {
                return;
            }

            var currentKey = GetLatestKeyForType(KeyMetric);

            // A key within 1 of the last one adds nothing, so at most one point is recorded per
            // unit of key.
            if (currentKey.AlmostEqual(lastKey, 1))
            {
                return;
            }

            lastKey = currentKey;

            // chart can't work with null values so coerce to 0;
            var newData = new Tuple<double, double>(currentKey, source.Last()?.Item2 ?? 0.0);

            // same data point only differs by time so only save initial unique point and don't save the last change until value differs
            if (previousData?.Item2.AlmostEqual(newData.Item2, 2) == true)
            {
                // The first repeat after a change is appended so the start of the flat run
                // survives; later repeats overwrite it.
                if (preserveDataPoint)
                {
                    preserveDataPoint = false;
                    ProviderData?.Add(newData);
                }
                else if (ProviderData != null && ProviderData.Count > 0)
                {
                    ProviderData[ProviderData.Count - 1] = newData;
                }
            }
            else
            {
                ProviderData?.Add(newData);
                preserveDataPoint = true;
            }

            previousData = newData;
        }

        protected virtual void UpdateNormalizedData()
        {
            var currentKey = GetLatestKeyForType(KeyMetric); ;

            // At least three key units are needed, because the window spans currentKey - 3 to
            // currentKey.
            if (currentKey <= 2 || source.Count == 0)
            {
                return;
            }

            var normalizationWindow = new List<Tuple<double, double>>();

            MetricStats.NormalizeList(source, normalizationWindow, currentKey - 3, currentKey, 1);

            if (normalizationWindow.Count > 0)
            {
                // When the key is exactly 3 this is the first window, so the whole window is
                // copied in.
                if (Math.Abs(currentKey - 3) < 0.01)
                {
                    normalizationWindow.ForEach(x => NormalizedData.Add(x));
                }
                else if (NormalizedData.Count == 0 || Math.Abs(normalizationWindow.Last().Item1 - NormalizedData.Last().Item1) > 0.01)
                {
                    // don't do for first one since first and last buckets are the same to avoid a flat line; need to make sure the last value isn't the first one
                    NormalizedData.Add(normalizationWindow.Last());
                }

                // Only the trailing range is kept, so the normalized series does not grow without
                // end.
                Trim(NormalizedData);
            }
        }

        private void UpdateBoundedData()
        {
            if (BoundedData == null)
            {
                return;
            }

            lock (boundedDataLock)
            {
                try
                {
                    // Works on a snapshot so the loop below is not iterating the shared source
                    // while it changes.
                    var raw = source.ToList();

                    var currentKey = GetLatestKeyForType(KeyMetric);

                    // remove any previously added bounds so they don't get reevaluated
                    if (leftBound != null && BoundedData.Contains(leftBound))
                    {
                        BoundedData.Remove(leftBound);
                    }

                    if (rightBound != null && BoundedData.Contains(rightBound))
                    {
                        BoundedData.Remove(rightBound);
                    }

                    // our raw data is tuples of items where Item1 in an increasing number used for keys and is UNIQUE
                    var currentRaw = raw.Where(x => !BoundedData.Contains(x)).ToList();

                    // Trimmed before insertion so points outside the window are never added.
                    Trim(currentRaw);

                    // with the new data, insert it in the bounded data minus the old data
                    foreach (var data in currentRaw)
                    {
                        BoundedData.Add(data);
                    }

                    // trim the displayed data to the same window minus the bounds since those will be added after
                    Trim(BoundedData);

                    // since data is unique, just create a left bound item for charting
                    if (maxTrailingValue != null && tailingType == MaxTailingRangeType.Key)
                    {
                        // left bound is the lowest key available, so just insert 0 when the user just started and they currently may not have enough key for the specified window
                        var left = Math.Max(0, currentKey - maxTrailingValue.Value);

                        // left bound has to equal the value to the x that left bound is 
                        var rightValue = source.LastOrDefault(x => x.Item1 <= left)?.Item2 ?? 0.0;

                        // The synthetic left point is inserted only when no real point already
                        // sits at that key.
                        if (BoundedData.Count == 0 || Math.Abs(BoundedData.First().Item1 - left) > 0.01)
                        {
                            leftBound = new Tuple<double, double>(left, rightValue);
                            BoundedData.Insert(0, leftBound);
                        }
                    }

                    // don't use the OR fallback here since the Last value could be null but valid (though chart will bomb) so only fallback if there are no items to use
                    if (BoundedData.Count > 0)
                    {
                        // a bit of a cheat since we really don't know what the next value will be or have it yet since we only have the last data, use the same value as the last key
                        rightBound = new Tuple<double, double>(currentKey, BoundedData.ExcludingNulls().Last().Item2);

                        // don't add the same value twice
                        if (Math.Abs(BoundedData.Last().Item1 - rightBound.Item1) > 0.01)
                        {
                            BoundedData.Add(rightBound);
                        }
                    }
                }
                catch (Exception e)
                {
                    e.LogThreadException();
                }
            }
        }

        /// <summary>
        /// Removes items beyond maxTrailingValue; with no trailing value set, nothing is trimmed.
        /// </summary>
        protected void Trim(IList<Tuple<double, double>> collection)
        {
            if (maxTrailingValue == null || collection.Count == 0)
            {
                return;
            }

            Func<Tuple<double, double>, double> itemValue;

            if (tailingType == MaxTailingRangeType.Key)
            {
                // Key mode measures age in units of the key metric back from the latest key.
                var latestKey = GetLatestKeyForType(KeyMetric);
                itemValue = (x) => latestKey - x.Item1;
            }
            else
            {
                // in this case the key may increase or decrease but the item value that we are comparing against max will always increase so by the time it's max it needs to be removed from the list
                // an example being speed or incline increases but distance stays constant, we need to not only trim it but remove it entirely from the value after its out of range
                itemValue = (x) => collection.Last().Item2 - x.Item2;
            }

            // Copied to a list first so items can be removed from the collection while
            // enumerating.
            foreach (var item in collection.Where(x => itemValue(x) > maxTrailingValue).ToList())
            {
                collection.Remove(item);
            }
        }
    }
    /// <summary>
    /// Planned speed from the workout's speed controls, converted to kph, held flat from 0 through
    /// the rounded-up target.
    /// </summary>
    public class PredictedSpeedChartDataProvider : PredictedChartDataProviderBase
    {
        public PredictedSpeedChartDataProvider(FenreVioProConsole console, Workout workout, ChartMetricConfiguration.MetricType chartType, MetricType metricKey = MetricChange.MetricType.TimeSeconds) : base(console, workout, chartType, metricKey)
        {
            InitializeData(workout);
        }

        private void InitializeData(Workout workout)
        {
            var data = new List<Tuple<double, double>>();
            var controls = workout.Controls.Where(x => x.Type == Workout.Control.ControlType.Mps).ToList();

            if (controls.Count > 0)
            {
                // A point at 0 with the first setting makes the line start at the origin, not at
                // the first control.
                data.Add(new Tuple<double, double>(0, SpeedUnit.Mps.EnsureKph(controls.First().Value)));

                foreach (var control in controls)
                {
                    data.Add(new Tuple<double, double>(control.At, SpeedUnit.Mps.EnsureKph(control.Value)));
                }

                // Rounding the target up places the final point at or beyond the workout end. A
                // 1799.4 target ends at 1800.
                var ceiling = Math.Ceiling(workout.TargetValue);
                data.Add(new Tuple<double, double>(ceiling, SpeedUnit.Mps.EnsureKph(controls.Last().Value)));

                ProviderData.AddRange(data);
            }
        }
    }
    public class PredictedInclineChartDataProvider : PredictedChartDataProviderBase
    {
        public PredictedInclineChartDataProvider(FenreVioProConsole console, Workout workout, ChartMetricConfiguration.MetricType chartType, MetricType metricKey) : base(console, workout, chartType, metricKey, MetricChange.MetricType.Grade)
        {
            InitializeData(workout, console.ConsoleInfo.MaxIncline, console.ConsoleInfo.MinIncline);
        }

        private void InitializeData(Workout workout, double inclineMax, double inclineMin)
        {
            var data = new List<Tuple<double, double>>();
            var controls = workout.Controls.Where(x => x.Type == Workout.Control.ControlType.Incline).ToList();

            if (controls?.Count > 0)
            {
                data.Add(new Tuple<double, double>(0, Math.Min(Math.Max(inclineMin, controls.First().Value), inclineMax)));

                foreach (var control in controls)
                {
                    // Each control is clamped to the console's incline range, e.g. 18 with max 15
                    // becomes 15. The start and end points take the clamped first and last values.
                    var clampedIncline = Math.Min(Math.Max(inclineMin, control.Value), inclineMax);
                    data.Add(new Tuple<double, double>(control.At, clampedIncline));
                }

                var ceiling = Math.Ceiling(workout.TargetValue);
                data.Add(new Tuple<double, double>(ceiling, Math.Min(Math.Max(inclineMin, controls.Last().Value), inclineMax)));

                ProviderData.AddRange(data);
            }
        }
    }
    public class PredictedVerticalNetChartDataProvider : PredictedChartDataProviderBase
    {
        public PredictedVerticalNetChartDataProvider(FenreVioProConsole console, List<Tuple<double, double>> source, Workout workout, ChartMetricConfiguration.MetricType chartType, MetricType metricKey = MetricChange.MetricType.TimeSeconds) : base(console, workout, chartType, metricKey, MetricChange.MetricType.VerticalMetersNet)
        {
            InitializeData(workout, source);
        }

        /// <summary>
        /// The first and last elevations are re-keyed to 0 and the rounded-up target; the loop
        /// copies only the points between them.
        /// </summary>
        public void InitializeData(Workout workout, List<Tuple<double, double>> elevations)
        {
            if (elevations == null || elevations.Count == 0)
            {
                return;
            }

            ProviderData.Add(new Tuple<double, double>(0, elevations.First().Item2));

            for (int i = 1; i < elevations.Count - 1; i++)
            {
                ProviderData.Add(new Tuple<double, double>(elevations[i].Item1, elevations[i].Item2));
            }

            var ceiling = Math.Ceiling(workout.TargetValue);
            ProviderData.Add(new Tuple<double, double>(ceiling, elevations.Last().Item2));
        }
    }
}
