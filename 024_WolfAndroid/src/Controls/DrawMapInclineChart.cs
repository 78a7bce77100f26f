/*
 * Draws a route's elevation profile and its incline control steps together in one line chart
 * inside a draw-map widget. Setting the elevation points, the workout controls or the horizontal
 * resolution cancels any pending rebuild and starts UpdateChart on the thread pool. UpdateChart
 * builds both data sets in parallel through LineDataSetForPoints, which squashes, stretches or
 * copies the points to fit the resolution. It then pads the incline set out to the end of the
 * elevation set and hands the result to the chart on the UI thread. Elevation uses the right axis
 * and incline uses the left axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Mathematics.Interpolation;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using MikePhil.Charting.Interfaces.Datasets;
using MvvmCross.Binding;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Platform.Converters;
using Splat;
using Shire.Android.Controls;
using Shire.Android.Controls.Charts;
using Wolf.Android.Controls.DrawMap;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.Services.Charts;
using Wolf.Core.ViewModels.DrawMap;
using Log = fenreVio.Logger.Log;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// Chart widget whose data is rebuilt off the UI thread. The three data setters share one
    /// cancellation source, so a newer change cancels the token given to an older rebuild before
    /// starting its own.
    /// </summary>
    public class DrawMapInclineChart : BaseDrawMapWidget
    {
        /// <summary>
        /// Assigned in SetupViews. The styling, axis and IsMetric members read it, so they need
        /// SetupViews to have run first.
        /// </summary>
        protected LineChart chart;

        /// <summary>
        /// Upper bound on how many entries a data set may have across the chart's width. It is set
        /// from the view's width in pixels.
        /// </summary>
        private int _maxHorizontalResolution;

        /// <summary>
        /// Route points as (distance, elevation) pairs. Item1 is read as the x position along the
        /// route and Item2 as the height.
        /// </summary>
        private List<Tuple<double, double>> _elevationPoints;
        /// <summary>
        /// Same instance as chart.XAxis.ValueFormatter. UpdateChart sets its OutputScale to the
        /// distance covered by each entry.
        /// </summary>
        private ScaledXAxisValueFormatter xAxisValueFormatter;

        protected override int LayoutId => Resource.Layout.controls_drawmap_incline_chart;

        /// <summary>
        /// Upper limit applied to incline control values when WorkoutControls is set. In expanded
        /// mode, one more than this value is the left axis maximum.
        /// </summary>
        public double MaxInclineValue { get; set; } = double.MaxValue;
        /// <summary>
        /// Lower limit applied to incline control values when WorkoutControls is set. In expanded
        /// mode, one less than this value is the left axis minimum.
        /// </summary>
        public double MinInclineValue { get; set; } = double.MinValue;

        public int MaxHorizontalResolution
        {
            get
            {
                return _maxHorizontalResolution;
            }

            set
            {
                // The value goes through Clamp with a lower bound of 2, so a zero width from an
                // unlaid view still leaves at least two entries. An unchanged value does not
                // trigger a rebuild.
                var newResolution = value.Clamp(2, int.MaxValue);
                if (newResolution != _maxHorizontalResolution)
                {
                    _maxHorizontalResolution = newResolution;

                    // Cancels a rebuild that may still be running, so its stale result is not
                    // pushed to the chart after the newer one.
                    if (previousCancellationTokenSource != null)
                    {
                        previousCancellationTokenSource.Cancel();
                    }
                    previousCancellationTokenSource = new CancellationTokenSource();
                    // The rebuild runs on the thread pool. UpdateChart marshals its own chart
                    // changes back to the UI thread.
                    Task.Run(async () => await UpdateChart(previousCancellationTokenSource.Token), previousCancellationTokenSource.Token);
                }
            }
        }

        public List<Tuple<double, double>> ElevationPoints
        {
            get
            {
                return _elevationPoints;
            }

            set
            {
                // A null binding value is ignored, so the chart keeps the last route it was given.
                if (value == null)
                {
                    return;
                }

                _elevationPoints = value;

                if (previousCancellationTokenSource != null)
                {
                    previousCancellationTokenSource.Cancel();
                }
                previousCancellationTokenSource = new CancellationTokenSource();
                Task.Run(async () => await UpdateChart(previousCancellationTokenSource.Token), previousCancellationTokenSource.Token);
            }
        }

        protected List<Tuple<double, double>> InclineControls { get; private set; }

        /// <summary>
        /// The getter always returns null. The setter only extracts the incline controls and starts
        /// a rebuild.
        /// </summary>
        public List<Control> WorkoutControls
        {
            get { return null; }
            set
            {
                if (value == null)
                {
                    return;
                }

                if (previousCancellationTokenSource != null)
                {
                    previousCancellationTokenSource.Cancel();
                }
                previousCancellationTokenSource = new CancellationTokenSource();

                // Keeps only incline controls as (At, Value) pairs, with Value clamped to the
                // current limits. Example: a value of 20 with MaxInclineValue 15 becomes 15. The
                // limits in effect when this runs are the ones used, and a later change to them
                // does not re-clamp.
                InclineControls = value
                    .Where(c => c.Type == Control.ControlType.Incline)
                    .Select(c => new Tuple<double, double>(c.At, Math.Max(MinInclineValue, Math.Min(c.Value, MaxInclineValue)))).ToList();

                if (previousCancellationTokenSource.Token.IsCancellationRequested)
                {
                    return;
                }

                Task.Run(async () => await UpdateChart(previousCancellationTokenSource.Token), previousCancellationTokenSource.Token);
            }
        }

        private CancellationTokenSource previousCancellationTokenSource;

        public event EventHandler<bool> BeganOrFinishedUpdating;

        /// <summary>
        /// True from the moment a rebuild marks itself started until it publishes data. The same
        /// value is passed to BeganOrFinishedUpdating.
        /// </summary>
        public bool Updating { get; private set; }

        public bool IsMetric
        {
            // Reads the unit flag from the x-axis formatter, and falls back to false if that
            // formatter is not a ScaledXAxisValueFormatter.
            get { return (chart.XAxis.ValueFormatter as ScaledXAxisValueFormatter)?.IsMetric ?? false; }

            set
            {
                (chart.XAxis.ValueFormatter as ScaledXAxisValueFormatter).IsMetric = value;
            }
        }

        private bool _expanded = true;
        public bool Expanded 
        {
            get { return _expanded; }
            // Restyles the chart and switches the widget height between two dimension resources.
            // InclineAxisMaximum and InclineAxisMinimum also read this flag the next time the axes
            // are set.
            set
            {
                _expanded = value;
                SetChartStyling(Expanded);
                var layoutParams = LayoutParameters;
                // Expanded uses the taller container dimension, and collapsed uses the shorter
                // one.
                layoutParams.Height = (Expanded ? (int)Resources.GetDimension(Resource.Dimension.consumerZoomBarContainer_consumerMapCtrlCtnr_height) : (int)Resources.GetDimension(Resource.Dimension.userZoomBarContainer_userMapCtrlCtnr_height));
                LayoutParameters = layoutParams;
            }
        }

        public DrawMapInclineChart(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DrawMapInclineChart(Context context) : base(context)
        {
        }

        public DrawMapInclineChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DrawMapInclineChart(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public DrawMapInclineChart(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

            /// <summary>
            /// Inflates the layout, finds the chart and installs the distance formatter before the
            /// first rebuild. Setting MaxHorizontalResolution here starts a rebuild, which returns
            /// at once if no data has arrived yet.
            /// </summary>
            protected override void SetupViews()
        {
            LayoutInflater.From(Context).Inflate(LayoutId, this, true);
            chart = FindViewById<LineChart>(Resource.Id.fenrevioDrawMapSubviewControlsInclineChart_View);
            chart.AxisLeft.SetDrawZeroLine(false);

            xAxisValueFormatter = new ScaledXAxisValueFormatter(new WorkoutChartLabelUtil(TargetType.Meters));
            chart.XAxis.ValueFormatter = xAxisValueFormatter;

            FindViewById<FenrevioTextView>(Resource.Id.fenrevioDrawMapSubviewControlsInclineChart_inclineLabel).Text = AppStrings.draw_map_incline;
            MaxHorizontalResolution = Width;
        }

        /// <summary>
        /// Binds the view-model values one way. WorkoutControls is bound before the incline limits,
        /// so the limit values present at that moment are the ones used to clamp.
        /// </summary>
        public override void AddBindings(DrawMapBindingSetWrapper bindingSet)
        {
            bindingSet.Bind(this).For(v => v.ElevationPoints).To(vm => vm.RouteElevationPoints).OneWay();
            bindingSet.Bind(this).For(v => v.WorkoutControls).To(vm => vm.WorkoutControls).OneWay();
            bindingSet.Bind(this).For(v => v.MaxInclineValue).To(vm => vm.MaxIncline).OneWay();
            bindingSet.Bind(this).For(v => v.MinInclineValue).To(vm => vm.MinIncline).OneWay();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // A new width changes the resolution and so reruns the chart sized to the new width.
            MaxHorizontalResolution = Width;
        }

        public void SetNeedsDisplay()
        {
            // Null-conditional because the chart only exists after SetupViews.
            chart?.Invalidate();
        }

        private void SetChartStyling(bool isExpanded)
        {
            // Touch is disabled, so the chart is display-only with no zoom or highlight.
            chart.SetTouchEnabled(false);

            chart.AxisLeft.Enabled = true;
            chart.AxisLeft.SetDrawGridLines(false);
            // Labels on both axes are drawn only when expanded. The collapsed bar shows just the
            // lines.
            chart.AxisLeft.SetDrawLabels(isExpanded);
            chart.AxisLeft.SetDrawAxisLine(false);
            chart.AxisLeft.TextColor = Colors.Named2E3134.ToNative();

            // The right axis carries the elevation data set but is hidden. Its range is still set
            // in SetAxisMaxMin so the elevation profile fills the height.
            chart.AxisRight.Enabled = false;
            chart.AxisRight.SetDrawAxisLine(false);
            chart.AxisRight.SetDrawGridLines(false);
            chart.AxisRight.SetDrawLabels(false);

            chart.XAxis.AxisLineColor = Colors.Named2E31341F.ToNative();
            chart.XAxis.GridColor = Color.LightGray;
            chart.XAxis.TextColor = Colors.Named2E3134.ToNative();
            chart.XAxis.SetDrawLimitLinesBehindData(isExpanded);
            chart.XAxis.SetDrawGridLines(false);
            chart.XAxis.Position = XAxis.XAxisPosition.Bottom;
            chart.XAxis.SetDrawLabels(isExpanded);

            chart.Description = null;
            chart.Legend.Enabled = false;

            chart.SetDrawBorders(false);
        }

        /// <summary>
        /// In expanded mode the range follows the configured limits plus one unit of margin. In
        /// collapsed mode it is symmetric around zero and sized to the largest absolute incline.
        /// Example: controls from -3 to 5 give a maximum of 6.
        /// </summary>
        protected double InclineAxisMaximum()
        {
            if (Expanded)
            {
                return MaxInclineValue + 1;
            }
            else
            {
                // Min and Max throw on an empty list. UpdateChart returns before any axis work
                // when InclineControls is empty.
                var maxNegative = Math.Abs(InclineControls.Min(t => t.Item2));
                var maxPositive = Math.Abs(InclineControls.Max(t => t.Item2));
                var symmetricalMax = Math.Max(maxNegative, maxPositive);
                return symmetricalMax + 1;
            }
        }

        /// <summary>
        /// Mirror of InclineAxisMaximum. The same example (-3 to 5) gives a minimum of -6, so zero
        /// sits in the middle of the collapsed chart.
        /// </summary>
        protected double InclineAxisMinimum()
        {
            if (Expanded)
            {
                return MinInclineValue - 1;
            }
            else
            {
                var maxNegative = Math.Abs(InclineControls.Min(t => t.Item2));
                var maxPositive = Math.Abs(InclineControls.Max(t => t.Item2));
                var symmetricalMax = Math.Max(maxNegative, maxPositive);
                return -symmetricalMax - 1;
            }
        }

        /// <summary>
        /// Must run on the UI thread after the data sets exist. It reads ElevationPoints and
        /// InclineControls, which UpdateChart has already checked are non-empty.
        /// </summary>
        private void SetAxisMaxMin()
        {
            chart.AxisLeft.SetAxisMaxValue(Convert.ToSingle(InclineAxisMaximum()));
            chart.AxisLeft.SetAxisMinValue(Convert.ToSingle(InclineAxisMinimum()));

            // The elevation axis is fitted to the raw points' lowest and highest heights with no
            // margin.
            chart.AxisRight.SetAxisMaxValue(Convert.ToSingle(ElevationPoints.Max(t => t.Item2)));
            chart.AxisRight.SetAxisMinValue(Convert.ToSingle(ElevationPoints.Min(t => t.Item2)));

            // A granularity of 1 keeps left-axis ticks on whole incline units.
            chart.AxisLeft.Granularity = 1;
            chart.AxisLeft.GranularityEnabled = true;
        }

        /// <summary>
        /// Builds both data sets off the UI thread, pads the incline set to the elevation set's
        /// length, and then sets the axes and data on the UI thread. Without both elevation points
        /// and incline controls it returns without signalling anything.
        /// </summary>
        public async Task UpdateChart(CancellationToken cancellationToken)
        {
            if (ElevationPoints == null || ElevationPoints.Count == 0 || InclineControls == null || InclineControls.Count == 0)
            {
                return;
            }

            (Context as Activity).RunOnUiThread(() =>
            {
                Updating = true;
                BeganOrFinishedUpdating?.Invoke(this, Updating);
            });

            // Elevation passes preferSquashingToStretching as true, so a long route is
            // interpolated down to the resolution instead of stretched. The incline controls pass
            // false.
            var elevationDataSetTask = Task<Tuple<LineDataSet, double>>.Factory.StartNew(() => LineDataSetForPoints(ElevationPoints, true, cancellationToken), cancellationToken);

            var inclineControlDataSetTask = Task<Tuple<LineDataSet, double>>.Factory.StartNew(() => LineDataSetForPoints(InclineControls, false, cancellationToken), cancellationToken);

            await Task.WhenAll(elevationDataSetTask, inclineControlDataSetTask);

            // Checked after both builders finish, since a cancelled build may also return null.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var elevationDataSet = elevationDataSetTask.Result?.Item1;
            var inclineControlDataSet = inclineControlDataSetTask.Result?.Item1;
            // The x spacing of the elevation set, in the same units as the point distances. It is
            // 1 when points were copied one per entry.
            double elevationDataXAxisTickDistance = elevationDataSetTask.Result?.Item2 ?? 0;

            if (elevationDataSet == null || inclineControlDataSet == null)
            {
                return;
            }

            // Chart Labels
            var xAxisLabels = new List<string>();
            var sampleCount = elevationDataSet.Values.Count - 1;
            // Example: 401 elevation entries with a spacing of 12.5 give 400 × 12.5 = 5000 route
            // units.
            var totalDistance = sampleCount * elevationDataXAxisTickDistance;

            var displayedTotalDistance = GetDisplayedDistanceValue(totalDistance, IsMetric);

            var format = "0";
            // The decimals shrink as the displayed total gets shorter. A total below 1 gets two
            // decimals, below 6 one decimal, and anything else none.
            if (displayedTotalDistance < 6)
            {
                format = "0.0";
            }
            if (displayedTotalDistance < 1)
            {
                format = "0.00";
            }

            // Lets the x-axis formatter turn an entry index into a distance, since entries are
            // placed by index and not by distance.
            xAxisValueFormatter.OutputScale = elevationDataXAxisTickDistance;

            var distanceStringFormat = IsMetric ? AppStrings.chart_km : AppStrings.chart_miles;
            // Inserts the chosen numeric format into the localized unit string's {0} placeholder.
            var replacementFormatString = distanceStringFormat.Replace("{0}", @"{0:" + format + @"}");

            for (int i = 0; i <= sampleCount; i++)
            {
                var distanceForTick = i * elevationDataXAxisTickDistance;
                var labelValue = GetDisplayedDistanceValue(distanceForTick, IsMetric);
                xAxisLabels.Add(String.Format(replacementFormatString, labelValue));
            }

            // Fill incline dataset to every tick on the elevation data set if necessary.
            int elevationSampleCount = elevationDataSet.Values.Count - 1;
            int inclineSampleCount = inclineControlDataSet.Values.Count - 1;
            // The stepped incline line would stop at its last control. Appending a point at the
            // elevation set's last index carries the final incline out to the right edge. Example:
            // 400 elevation samples and 10 incline samples produce 11 incline entries, the last at
            // x = 400.
            if (inclineSampleCount < elevationSampleCount)
            {
                var lastValue = inclineControlDataSet.Values[inclineSampleCount];
                var newEntryList = new List<Entry>();

                float previousValue = 0;
                for (int sampleIndex = 0; sampleIndex < inclineControlDataSet.Values.Count(); sampleIndex++)
                {
                    var sourceEntry = inclineControlDataSet.Values[sampleIndex] as Entry;
                    // A missing entry reuses the previous y value and takes its index as x.
                    float y = sourceEntry != null ? sourceEntry.GetY() : previousValue;
                    newEntryList.Add(new Entry(sourceEntry != null ? sourceEntry.GetX() : sampleIndex, y));
                    previousValue = y;
                }

                var lastValueIndex = elevationSampleCount;
                newEntryList.Add(new Entry(lastValueIndex, (lastValue as Entry)?.GetY() ?? previousValue));
                inclineControlDataSet = new LineDataSet(newEntryList.ToArray(), inclineControlDataSet.Label);
            }

            StyleElevationDataSet(elevationDataSet);
            StyleInclineControlDataSet(inclineControlDataSet);
            LineData lineData;
            try
            {
                // The chart library raises IllegalArgumentException here. The catch logs the sizes
                // involved and leaves the chart showing its previous data.
                lineData = new LineData(elevationDataSet, inclineControlDataSet);
            }
            catch (Java.Lang.IllegalArgumentException ex)
            {
                Log.Trace(@"DrawMap", @"Fatal exception in DrawMap Incline chart - " + ex.Message);
                Log.Trace(@"DrawMap", @"Max Resolution: " + MaxHorizontalResolution.ToString());
                Log.Trace(@"DrawMap", @"Raw elevation points: " + ElevationPoints.Count.ToString() + @"   Raw Incline points: " + InclineControls.Count.ToString());
                Log.Trace(@"DrawMap", @"Elevation Distance: " + ElevationPoints.Last().Item1.ToString() + @" Incline Distance: " + InclineControls.Last().Item1.ToString());
                Log.Trace(@"DrawMap", @"Sample Count: " + sampleCount.ToString());
                Log.Trace(@"DrawMap", @"Label count: " + xAxisLabels.Count.ToString() + @"  -  Last label: " + xAxisLabels.Last());
                Log.Trace(@"DrawMap", @"Incline Control Count: " + (inclineControlDataSet?.EntryCount ?? -1).ToString());
                Log.Trace(@"DrawMap", @"Elevation Count: " + (elevationDataSet?.EntryCount ?? -1).ToString());

                return;
            }

            // Skips the UI hop if a newer rebuild has started meanwhile.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            (Context as Activity).RunOnUiThread(() =>
            {
                // Checked again inside the UI callback, because a newer rebuild can cancel this
                // one between posting and running.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // The axes are set before the data is assigned, so the first draw uses the new
                // ranges.
                SetAxisMaxMin();
                chart.Data = lineData;
                SetNeedsDisplay();
                Updating = false;
                BeganOrFinishedUpdating?.Invoke(this, Updating);
            });
        }

        /// <summary>
        /// Falls back to the given previous value when the object cannot be converted to a float.
        /// </summary>
        private float ConvertToSingle(object obj, float previousValue)
        {
            try
            {
                return Convert.ToSingle(obj);
            }
            catch (Exception)
            {
                return previousValue;
            }
        }

        /// <summary>
        /// Picks one of three ways to turn raw points into chart entries and returns the entries
        /// with their x spacing. It returns null when cancelled or when interpolation fails.
        /// Squashing applies when there are more points than the resolution, or, for elevation,
        /// also when the last distance exceeds it. Stretching applies when the last distance
        /// exceeds the resolution and there are at least two points. Otherwise each point becomes
        /// an entry.
        /// </summary>
        protected Tuple<LineDataSet, double> LineDataSetForPoints(IList<Tuple<double, double>> rawPoints, bool preferSquashingToStretching, CancellationToken cancellationToken)
        {
            var squashingNecessary = rawPoints.Count > MaxHorizontalResolution;
            var stretchingNecessary = rawPoints.Last().Item1 > MaxHorizontalResolution;
            if (preferSquashingToStretching)
            {
                // Example: with a resolution of 400, an elevation route of 50 points ending at
                // 1800 is interpolated to 400 entries, while an incline list of the same shape is
                // stretched instead.
                squashingNecessary |= stretchingNecessary;
            }

            Tuple<IEnumerable<Entry>, double> entriesAndDistance;

            if (squashingNecessary)
            {
                int displayResolution = MaxHorizontalResolution;

                try
                {
                    InterpolatedCoordinatesResult result = null;

                    try
                    {
                        // An argument range failure from the interpolator is logged and leaves
                        // result null, which becomes a null return below.
                        result = CoordinateInterpolation.InterpolateCoordinateList(rawPoints, displayResolution, true, cancellationToken);
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        Log.Trace("DrawMap", $"Exception thrown interpolating coordinate list {ex.GetBaseException()}");
                    }

                    if (result == null || result.WasCancelled)
                    {
                        return null;
                    }

                    // The entry x values come straight from the interpolated coordinates, and the
                    // reported horizontal spacing becomes the tick distance.
                    entriesAndDistance =
                        new Tuple<IEnumerable<Entry>, double>(
                            result.InterpolatedCoordinateList.Select(p => new Entry((float)p.Item1, (float)p.Item2)),
                            result.HorizontalSpaceBetweenPoints
                            );
                }
                catch (Exception ex)
                {
                    Log.Trace(@"DrawMap", ex.Message);
                    return null;
                }
            }
            else if (rawPoints.Count > 1 & stretchingNecessary)
            {
                entriesAndDistance = StretchAcrossRouteDistance(rawPoints, MaxHorizontalResolution, cancellationToken);
            }
            else
            {
                entriesAndDistance = DataEntriesAtEveryPoint(rawPoints, cancellationToken);
            }

            if (cancellationToken.IsCancellationRequested || entriesAndDistance == null)
            {
                return null;
            }

            var dataEntries = entriesAndDistance.Item1;
            double entryHorizontalDistance = entriesAndDistance.Item2;

            // The LINQ entries are materialised here, so any deferred projection runs on this
            // worker thread.
            var dataSet = new LineDataSet(dataEntries.ToArray(), @"");

            return new Tuple<LineDataSet, double>(dataSet, entryHorizontalDistance);
        }

        /// <summary>
        /// Spreads the data points evenly across maxPoints entries. Each entry takes the value of the last
        /// data point at or before its position along the route, or repeats the previous entry's value.
        /// </summary>
        protected static Tuple<IEnumerable<Entry>, double> StretchAcrossRouteDistance(IList<Tuple<double, double>> dataPoints, int maxPoints, CancellationToken cancellationToken)
        {
            var mutableDataPoints = dataPoints.ToList();
            var firstPoint = mutableDataPoints.First();
            var lastPoint = mutableDataPoints.Last();

            // Example: a route ending at 1800 spread over 400 entries gives a spacing of 4.5, so
            // entry 10 sits at 45.
            double spaceBetweenPoints = lastPoint.Item1 / maxPoints;

            // A list that starts past the origin gets a (0, 0) point inserted, so the chart begins
            // at distance zero.
            if (firstPoint.Item1 > 0.01)
            {
                firstPoint = new Tuple<double, double>(0, 0);
                mutableDataPoints.Insert(0, firstPoint);
            }

            var currentAveragedPointIndex = 1;
            var dataEntries = new Entry[maxPoints];
            dataEntries[0] = ElevationPointToChartDataEntry(firstPoint);
            for (int i = 1; i < maxPoints; i++)
            {
                var xPosAsDistance = i * spaceBetweenPoints;
                // Truncated to a whole number before it is compared with the source points' x
                // values.
                var xValueInSeconds = (int)xPosAsDistance;

                // Stops filling once every source point has been consumed.
                if (currentAveragedPointIndex >= mutableDataPoints.Count)
                {
                    break;
                }

                var nextPoint = mutableDataPoints[currentAveragedPointIndex];
                // When the next source point has been reached or passed, skip ahead to the first
                // point beyond this position. The entry takes the value of the point just
                // before it, which gives a step shape. Otherwise the previous entry's value is
                // repeated.
                if (xValueInSeconds >= nextPoint.Item1)
                {
                    while (mutableDataPoints[currentAveragedPointIndex].Item1 <= xValueInSeconds)
                    {
                        currentAveragedPointIndex++;

                        if (cancellationToken.IsCancellationRequested)
                        {
                            return null;
                        }
                    }

                    var pointBeforeNewAverage = mutableDataPoints[currentAveragedPointIndex - 1];
                    // The entry's x is the slot index i, not a distance. The spacing returned
                    // alongside is what maps slots back to distance.
                    dataEntries[i] = ElevationPointToChartDataEntry(new Tuple<double, double>(i, pointBeforeNewAverage.Item2));
                }
                else
                {
                    dataEntries[i] = ElevationPointToChartDataEntry(new Tuple<double, double>(i, dataEntries[i - 1].GetY()));
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }
            }

            // Returns every slot together with the spacing, which UpdateChart uses as the tick
            // distance.
            return new Tuple<IEnumerable<Entry>, double>(dataEntries.ToList(), spaceBetweenPoints);
        }

        private static Entry ElevationPointToChartDataEntry(Tuple<double, double> elevationPoint)
        {
            // The distance is truncated to an int. Example: 12.9 becomes x = 12.
            var x = (int)elevationPoint.Item1;

            var entry = new Entry(x, (float)elevationPoint.Item2);
            return entry;
        }

        /// <summary>
        /// Makes one entry per source point with a spacing of 1, after inserting a (0, 0) origin if
        /// the list starts past 0.01. Points whose x truncates to the same integer collapse to the
        /// last one, so x = 3.2 then 3.7 leave a single entry at 3 with the second height.
        /// </summary>
        protected static Tuple<IEnumerable<Entry>, double> DataEntriesAtEveryPoint(IList<Tuple<double, double>> dataPoints, CancellationToken cancellationToken)
        {
            var mutableDataPoints = dataPoints.ToList();
            var firstPoint = mutableDataPoints.First();

            var dataEntries = new List<Entry>(mutableDataPoints.Count);

            var currentIndex = -1;
            Entry lastEntry = null;

            if (firstPoint.Item1 > 0.01)
            {
                firstPoint = new Tuple<double, double>(0, 0);
                mutableDataPoints.Insert(0, firstPoint);
            }

            foreach (var dataPoint in mutableDataPoints)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                var pointIndex = (int)dataPoint.Item1;

                // Only the directly preceding entry is compared, so the dedupe assumes points
                // arrive sorted by distance.
                if (currentIndex == pointIndex && lastEntry != null && dataEntries.Contains(lastEntry))
                {
                    dataEntries.Remove(lastEntry);
                }

                currentIndex = pointIndex;
                lastEntry = ElevationPointToChartDataEntry(dataPoint);
                dataEntries.Add(lastEntry);
            }

            return new Tuple<IEnumerable<Entry>, double>(dataEntries, 1);
        }

        private static double GetDisplayedDistanceValue(double meters, bool isMetric)
        {
            // Input is in meters. The output is kilometres when metric and miles otherwise,
            // matching the unit string used for labels.
            return isMetric ? UnitConversion.UnitUtil.EnsureKilometers(UnitConversion.DistanceUnit.Meters, meters) : UnitConversion.UnitUtil.EnsureMiles(UnitConversion.DistanceUnit.Meters, meters);
        }

        protected void StyleElevationDataSet(LineDataSet dataSet)
        {
            // The elevation set is a faint filled area on the hidden right axis, drawn behind the
            // incline line.
            dataSet.Color = new Color(46, 49, 52, 12);
            dataSet.AxisDependency = YAxis.AxisDependency.Right;
            dataSet.SetDrawCircles(false);
            dataSet.SetDrawValues(false);
            dataSet.SetDrawFilled(true);
            dataSet.SetMode(LineDataSet.Mode.Linear);
            dataSet.FillDrawable = new ColorDrawable(new Color(46, 49, 52, 31));
        }

        protected void StyleInclineControlDataSet(LineDataSet dataSet)
        {
            dataSet.Color = new Color(0, 105, 210);
            dataSet.AxisDependency = YAxis.AxisDependency.Left;
            dataSet.SetDrawCircles(false);
            dataSet.SetDrawValues(false);
            dataSet.SetDrawFilled(false);
            // The stepped mode draws incline as flat segments that change at each control point,
            // matching the step-shaped entries built by StretchAcrossRouteDistance.
            dataSet.SetMode(LineDataSet.Mode.Stepped);
            dataSet.FillFormatter = new CustomChartFillFormatter();
            dataSet.LineWidth = 1;
        }
    }
}
