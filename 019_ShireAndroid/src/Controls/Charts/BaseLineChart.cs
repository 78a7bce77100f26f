/*
 * Wraps a MPAndroidChart LineChart as a chart controller that holds six single-point "current"
 * data sets plus the base controller's metrics, builds chart data from them and keeps it
 * refreshed. Setting ShouldBeInvalidatingChart to true starts a one-second timer whose ticks run
 * ApplyChangesAndUpdate on the thread pool. That method awaits every metric's data changes, then
 * posts UpdateAndInvalidateChart to the UI thread, which moves a vertical limit line to Current1's
 * x and redraws. The isUpdatingChart flag keeps refreshes from overlapping, and Dispose sets
 * isDisposing first so late UI callbacks skip their chart work.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using Shire.Core.Charts;
using Java.Lang;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;
using Observable = System.Reactive.Linq.Observable;
using System.Linq;
using fenreVio.Logger;
using MikePhil.Charting.Interfaces.Datasets;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Views;
using static MikePhil.Charting.Components.LimitLine;

namespace Shire.Android.Controls.Charts
{
    public class BaseLineChart : BaseLineChartController<ChartMetric>
    {
        const int UpdateDelayMs = 1000; //1 second

        /// <summary>
        /// Set before a refresh starts and cleared on every exit path, either directly or at the
        /// end of the UI-thread callback; while it is true, ApplyChangesAndUpdate returns
        /// immediately.
        /// </summary>
        private bool isUpdatingChart = false;

        /// <summary>
        /// Timer subscription; replaced by StartUpdating and released by StopUpdating or Dispose.
        /// </summary>
        private IDisposable updateAndInvalidateChartSub;

        private bool isDisposing = false;

        LineData chartData;

        LimitLine currentLine;

        #region Property Override Logic
        bool _shouldBeInvalidatingChart;
        /// <summary>
        /// Setting this starts or stops the refresh timer as a side effect; setting true again
        /// restarts the timer from scratch.
        /// </summary>
        public bool ShouldBeInvalidatingChart
        {
            get { return _shouldBeInvalidatingChart; }
            set
            {
                _shouldBeInvalidatingChart = value;

                if (_shouldBeInvalidatingChart) StartUpdating();
                else StopUpdating();
            }
        }

        Tuple<double, double> _current;
        Entry currentEntry = new Entry(0, 0);
        /// <summary>
        /// Setting this moves the single point of the Current data set: x is truncated to an int
        /// (3.7 becomes 3) and y passes through the metric's Scaler when one exists, otherwise it
        /// is used unscaled. The value must not be null, since its items are read at once. Current2
        /// to Current6 follow the same pattern for their own metrics.
        /// </summary>
        public Tuple<double, double> Current1
        {
            get => _current;
            set
            {
                _current = value;

                currentEntry.SetX((int)_current.Item1);
                currentEntry.SetY((float)(CurrentMetric.Scaler?.ScaleValue(_current.Item2) ?? _current.Item2));
            }
        }

        Tuple<double, double> _current2;
        Entry currentEntry2 = new Entry(0, 0);
        public Tuple<double, double> Current2
        {
            get => _current2;
            set
            {
                _current2 = value;

                currentEntry2.SetX((int)_current2.Item1);
                currentEntry2.SetY((float)(CurrentMetric2.Scaler?.ScaleValue(_current2.Item2) ?? _current2.Item2));
            }
        }

        Tuple<double, double> _current3;
        Entry currentEntry3 = new Entry(0, 0);
        public Tuple<double, double> Current3
        {
            get => _current3;
            set
            {
                _current3 = value;

                currentEntry3.SetX((int)_current3.Item1);
                currentEntry3.SetY((float)(CurrentMetric3.Scaler?.ScaleValue(_current3.Item2) ?? _current3.Item2));
            }
        }

        Tuple<double, double> _current4;
        Entry currentEntry4 = new Entry(0, 0);
        public Tuple<double, double> Current4
        {
            get => _current4;
            set
            {
                _current4 = value;

                currentEntry4.SetX((int)_current4.Item1);
                currentEntry4.SetY((float)(CurrentMetric4.Scaler?.ScaleValue(_current4.Item2) ?? _current4.Item2));
            }
        }

        Tuple<double, double> _current5;
        Entry currentEntry5 = new Entry(0, 0);
        public Tuple<double, double> Current5
        {
            get => _current5;
            set
            {
                _current5 = value;

                currentEntry5.SetX((int)_current5.Item1);
                currentEntry5.SetY((float)(CurrentMetric5.Scaler?.ScaleValue(_current5.Item2) ?? _current5.Item2));
            }
        }

        Tuple<double, double> _current6;
        Entry currentEntry6 = new Entry(0, 0);
        public Tuple<double, double> Current6
        {
            get => _current6;
            set
            {
                _current6 = value;

                currentEntry6.SetX((int)_current6.Item1);
                currentEntry6.SetY((float)(CurrentMetric6.Scaler?.ScaleValue(_current6.Item2) ?? _current6.Item2));
            }
        }


        /// <summary>
        /// Upper bound applied to the x axis by SetXAxisRange each time InitializeChartView runs.
        /// </summary>
        public double MaxXValue { get; set; }

        bool _showLeftAxis;
        public bool ShowLeftAxis
        {
            get { return _showLeftAxis; }
            set
            {
                _showLeftAxis = value;
                // Only label drawing is toggled; the axis line itself is turned off in StyleChart.
                LineChart.AxisLeft.SetDrawLabels(value);
            }
        }

        bool _showRightAxis;
        public bool ShowRightAxis
        {
            get { return _showRightAxis; }
            set
            {
                _showRightAxis = value;
                LineChart.AxisRight.SetDrawLabels(value);
            }
        }

        /// <summary>
        /// Color of the vertical line DrawCurrentLimitLine places at Current1's x; read when that
        /// line is recreated, so a change shows on the next refresh.
        /// </summary>
        public Color CurrentLimitLineColor { get; set; } = Color.Gray;

        public XAxisValueFormatter XAxisFormatter
        {
            // Returns null when the axis holds a formatter of another type.
            get => LineChart.XAxis.ValueFormatter as XAxisValueFormatter;
            set => LineChart.XAxis.ValueFormatter = value;
        }
        #endregion

        public LineChart LineChart { get; protected set; }

        /// <summary>
        /// StyleChart runs before the data sets are attached; each current data set starts with one
        /// Entry object that the Current setters later mutate in place rather than replace.
        /// </summary>
        public BaseLineChart(Context context)
        {
            LineChart = new LineChart(context);
            StyleChart();

            CurrentMetric.DataSet = new LineDataSet(new Entry[] { currentEntry }, "Current");
            CurrentMetric2.DataSet = new LineDataSet(new Entry[] { currentEntry2 }, "Current2");
            CurrentMetric3.DataSet = new LineDataSet(new Entry[] { currentEntry3 }, "Current3");
            CurrentMetric4.DataSet = new LineDataSet(new Entry[] { currentEntry4 }, "Current4");
            CurrentMetric5.DataSet = new LineDataSet(new Entry[] { currentEntry5 }, "Current5");
            CurrentMetric6.DataSet = new LineDataSet(new Entry[] { currentEntry6 }, "Current6");
        }

        public override void Dispose()
        {
            // Flagged first so a DrawCurrentLimitLine already queued on the UI thread returns
            // without touching the chart.
            isDisposing = true;
            base.Dispose();

            updateAndInvalidateChartSub?.Dispose();
            updateAndInvalidateChartSub = null;

            chartData?.Dispose();
            chartData = null;

            currentLine?.Dispose();
            currentLine = null;

            currentEntry?.Dispose();
            currentEntry = null;

            currentEntry2?.Dispose();
            currentEntry2 = null;

            currentEntry3?.Dispose();
            currentEntry3 = null;

            currentEntry4?.Dispose();
            currentEntry4 = null;

            currentEntry5?.Dispose();
            currentEntry5 = null;

            currentEntry6?.Dispose();
            currentEntry6 = null;

            // LineChart is left null; ApplyChangesAndUpdate and the UI callback check for that.
            LineChart.Dispose();
            LineChart = null;
        }

        public void ApplyFillGradient(LineDataSet dataSet, Drawable gradient)
        {
            // Line color is made fully transparent so only the gradient fill shows;
            // CustomChartFillFormatter fills down to the chart's minimum y.
            dataSet.SetColor((int)Color.Transparent, Color.Transparent.A);
            dataSet.FillDrawable = gradient;
            dataSet.FillFormatter = new CustomChartFillFormatter();
            dataSet.SetDrawFilled(true);
        }

        /// <summary>
        /// Any axis value other than Left goes to the right axis.
        /// </summary>
        public void AddLimitLine(YAxis.AxisDependency axis, LimitLine line)
        {
            if (axis == YAxis.AxisDependency.Left)
                LineChart.AxisLeft.AddLimitLine(line);
            else
                LineChart.AxisRight.AddLimitLine(line);
        }

        public void RemoveLimitLine(YAxis.AxisDependency axis, LimitLine line)
        {
            if (axis == YAxis.AxisDependency.Left)
                LineChart.AxisLeft.RemoveLimitLine(line);
            else
                LineChart.AxisRight.RemoveLimitLine(line);
        }

        /// <summary>
        /// Grows the x axis once a new index reaches 75% of the current maximum, only while
        /// AddLabelsEnabled. Example with maximum 100: index 80 is at most 5 past it, so the
        /// maximum becomes 105; index 120 is 20 past it, so the maximum becomes 160, placing the
        /// index at 75% of the new range.
        /// </summary>
        public override void AdjustXAxisMaxValue(double newIndex)
        {
            if (AddLabelsEnabled && newIndex >= LineChart.XAxis.AxisMaximum * .75f)
            {
                if (newIndex - LineChart.XAxis.AxisMaximum <= 5)
                {
                    LineChart.XAxis.AxisMaximum += 5;
                }
                else
                {
                    LineChart.XAxis.AxisMaximum = (float)(newIndex * 4 / 3f);
                }
            }
        }

        void StyleChart()
        {
            LineChart.Description = null;
            LineChart.Legend.Enabled = false;

            // X-axis limit lines, including the current-position line, draw behind the data, while
            // right-axis limit lines draw in front of it.
            LineChart.XAxis.SetDrawLimitLinesBehindData(true);
            LineChart.SetDrawBorders(false);
            LineChart.XAxis.SetDrawGridLines(false);
            LineChart.XAxis.Position = XAxis.XAxisPosition.Bottom;
            LineChart.AxisLeft.SetDrawAxisLine(false);
            LineChart.AxisLeft.SetDrawGridLines(false);
            LineChart.AxisLeft.SetDrawZeroLine(false);
            LineChart.AxisRight.SetDrawAxisLine(false);
            LineChart.AxisRight.SetDrawTopYLabelEntry(false);
            LineChart.AxisRight.SetDrawGridLines(false);
            LineChart.AxisRight.SetDrawZeroLine(false);
            LineChart.AxisRight.SetDrawLimitLinesBehindData(false);
        }

        /// <summary>
        /// Clears the styling callbacks of every metric, so later StyleMetric calls leave data sets
        /// unchanged.
        /// </summary>
        public void ClearCustomStyleActions()
        {
            foreach (var metric in metrics)
            {
                metric.CustomStyleMetric = null;
            }
        }

        public override void InitializeChartView()
        {
            // Reapplies each current data set's custom style before the chart data is rebuilt.
            CurrentMetric.StyleMetric();
            CurrentMetric2.StyleMetric();
            CurrentMetric3.StyleMetric();
            CurrentMetric4.StyleMetric();
            CurrentMetric5.StyleMetric();
            CurrentMetric6.StyleMetric();

            var dataSets = new List<ILineDataSet>();
            // Walks metrics backwards, skipping hidden metrics and those without a data set;
            // filled sets are inserted at the front, others appended. With metrics [A filled, B, C
            // filled, D] the result is [A, C, D, B]: filled sets keep their order ahead of the
            // rest, while unfilled sets end up reversed.
            for (int i = metrics.Length - 1; i >= 0; i--)
            {
                var metric = metrics[i];

                if (metric.DataSet != null && metric.ShowMetric)
                {
                    if (metric.DataSet.IsDrawFilledEnabled)
                    {
                        //Filled Data sets need to be inserted first because
                        //If not inserted first they cause the chart to become uninteractible.
                        dataSets.Insert(0, metric.DataSet);
                    }
                    else
                    {
                        dataSets.Add(metric.DataSet);
                    }
                }
            }

            chartData = new LineData(dataSets);

            // The x range is reset to 0..MaxXValue here, discarding any growth made by
            // AdjustXAxisMaxValue.
            SetLeftAxisRange();
            SetRightAxisRange();
            SetXAxisRange();

            // Percent axes display their stored fractions as percentages; the range methods divide
            // those axes' bounds by 100 to match.
            if (LeftAxisIsPercent) LineChart.AxisLeft.ValueFormatter = new fenreVioPercentFormatter(0);
            if (RightAxisIsPercent) LineChart.AxisRight.ValueFormatter = new fenreVioPercentFormatter(0);

            LineChart.Data = chartData;
        }

        public void StartUpdating()
        {
            updateAndInvalidateChartSub?.Dispose();
            // The first tick fires immediately, then every second. Each tick only queues
            // ApplyChangesAndUpdate without awaiting it, so overlap is prevented only by
            // isUpdatingChart.
            updateAndInvalidateChartSub = Observable.Timer(TimeSpan.Zero, TimeSpan.FromMilliseconds(UpdateDelayMs)).SubscribeWithErrorLogging(_ =>
            {
                Task.Run(ApplyChangesAndUpdate);
            });
        }

        public void StopUpdating()
        {
            updateAndInvalidateChartSub?.Dispose();
            updateAndInvalidateChartSub = null;
        }

        protected override void SetLeftAxisRange()
        {
            // Bounds are applied only when both minimum and maximum are set; on a percent axis a
            // bound of 50 becomes 0.5.
            LineChart.AxisLeft.SetDrawLabels(ShowLeftAxis);
            LineChart.AxisLeft.SetDrawTopYLabelEntry(ShowLeftAxis);

            if (LeftAxisMax.HasValue)
            {
                if (LeftAxisMin.HasValue)
                {
                    LineChart.AxisLeft.SetAxisMaxValue(LeftAxisIsPercent ? LeftAxisMax.Value / 100 : LeftAxisMax.Value);
                    LineChart.AxisLeft.SetAxisMinValue(LeftAxisIsPercent ? LeftAxisMin.Value / 100 : LeftAxisMin.Value);
                }
            }
        }

        protected override void SetRightAxisRange()
        {
            LineChart.AxisRight.SetDrawLabels(ShowRightAxis);

            if (RightAxisMax.HasValue)
            {
                if (RightAxisMin.HasValue)
                {
                    LineChart.AxisRight.SetAxisMaxValue(RightAxisIsPercent ? RightAxisMax.Value / 100 : RightAxisMax.Value);
                    LineChart.AxisRight.SetAxisMinValue(RightAxisIsPercent ? RightAxisMin.Value / 100 : RightAxisMin.Value);
                    // Forces exactly seven evenly spaced labels between the set bounds.
                    LineChart.AxisRight.SetLabelCount(7, true);
                }
            }
        }

        void SetXAxisRange()
        {
            LineChart.XAxis.SetAxisMaxValue((float)MaxXValue);
            LineChart.XAxis.SetAxisMinValue(0);
        }

        public async Task ApplyChangesAndUpdate()
        {
            // Skips the tick when refreshing is off, a refresh is still in progress, or the chart
            // was disposed.
            if (!(DoRefresh && !isUpdatingChart && LineChart != null))
            {
                return;
            }

            isUpdatingChart = true;

            try
            {
                // All metrics apply their pending changes concurrently; ConfigureAwait(false)
                // keeps the continuation off the UI thread, and failures are logged so the flag is
                // still cleared below.
                await Task.WhenAll(metrics.Select(m => m.ApplyDataChanges())).ConfigureAwait(false);
            }
            catch (RuntimeException exc)
            {
                Log.Debug("Charting", "Caught a RuntimeException while updating chart", exc);
            }
            catch (System.Exception exc)
            {
                Log.Debug("Charting", "Caught an exception while updating chart", exc);
            }

            // isUpdatingChart stays true until the UI-thread callback finishes; without an
            // Activity context nothing is posted, so it is cleared here.
            if (ShouldBeInvalidatingChart)
            {
                var activity = LineChart?.Context as Activity;
                if (activity != null)
                {
                    activity.RunOnUiThread(UpdateAndInvalidateChart);
                }
                else
                {
                    isUpdatingChart = false;
                }
            }
            else isUpdatingChart = false;
        }

        void UpdateAndInvalidateChart()
        {
            // Rechecked because refreshing may have been turned off while the callback waited in
            // the UI queue.
            if (ShouldBeInvalidatingChart)
            {
                if (Current1 != null)
                {
                    DrawCurrentLimitLine((int)Current1.Item1);
                }
                LineChart?.NotifyDataSetChanged();
                LineChart?.Invalidate();
            }
            isUpdatingChart = false;
        }

        /// <summary>
        /// Keeps one current-position line from this method: the previous one is removed from the x
        /// axis and disposed before a new one is created at xPosition.
        /// </summary>
        private void DrawCurrentLimitLine(int xPosition)
        {
            if (isDisposing || LineChart == null)
                return;

            if (currentLine != null)
            {
                LineChart.XAxis.RemoveLimitLine(currentLine);
                currentLine.Dispose();
            }

            currentLine = new LimitLine(xPosition) { LineColor = CurrentLimitLineColor };
            LineChart.XAxis.AddLimitLine(currentLine);
        }
    }
}
