/*
 * Holds one metric as a line data set for a BaseLineChart, building the set from the metric's
 * points, applying the style callback and swapping the set into the chart's data. Pending updates
 * go through its DataThreadConsolidator, after which LineDataSetUpdated is raised and the set is
 * notified of the change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Java.Lang;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using Shire.Core.Charts;

namespace Shire.Android.Controls.Charts
{
    public class ChartMetric : BaseChartMetric
    {
        BaseLineChart chartController;

        public LineDataSet DataSet { get; set; }

        YAxis.AxisDependency _axis;
        /// <summary>
        /// Also pushed to DataSet when one exists; a rebuilt set picks it up in
        /// InitializeMetricDataSet.
        /// </summary>
        public YAxis.AxisDependency Axis
        {
            get => _axis;
            set
            {
                _axis = value;
                if (DataSet != null)
                    DataSet.AxisDependency = _axis;
            }
        }

        public Action<LineDataSet> CustomStyleMetric { get; set; }

        public Action<LineDataSet> LineDataSetUpdated { get; set; }

        public ChartMetric(DataSetId id, BaseLineChart chartController) : base(id)
        {
            this.chartController = chartController;
            ThreadConsolidator = new DataThreadConsolidator(this);
        }

        public override void Dispose()
        {
            chartController = null;

            DataSet?.Dispose();
            DataSet = null;

            Axis = null;

            CustomStyleMetric = null;

            ThreadConsolidator?.Dispose();
            ThreadConsolidator = null;

            base.Dispose();
        }

        public override void AdjustXAxisMaxValue(double newIndex)
        {
            chartController.AdjustXAxisMaxValue(newIndex);
        }

        /// <summary>
        /// LineDataSetUpdated runs even when no consolidator is present, and the data set is
        /// notified last.
        /// </summary>
        public override async Task ApplyDataChanges()
        {
            var consolidator = ThreadConsolidator as DataThreadConsolidator;
            if (consolidator != null)
                await consolidator.ApplyDataChanges(DataSet);
            LineDataSetUpdated?.Invoke(DataSet);
            DataSet?.NotifyDataSetChanged();
        }

        protected override void InitializeMetricDataSet()
        {
            if (DataSet != null)
            {
                // The old set is removed first so a rebuild does not leave two copies in the chart
                // data.
                chartController.LineChart.Data?.RemoveDataSet(DataSet);
            }

            if (metric != null)
            {
                // Points are converted with x truncated to an int and y passed through Scaler when
                // one is set.
                var dataSet = new StrokeCapJoinLineDataSet(metric.ToList().ConvertAll(x =>
                      new Entry((int)x.Item1, (float)(Scaler?.ScaleValue(x.Item2) ?? x.Item2)))
                  , Label);
                dataSet.AxisDependency = Axis;
                DataSet = dataSet;

                CustomStyleMetric?.Invoke(DataSet);
            }

            // When metric is null the existing DataSet is added back, with visibility following ShowMetric.
            if (DataSet != null)
            {
                DataSet.Visible = ShowMetric;
                chartController.LineChart.Data?.AddDataSet(DataSet);
            }

            chartController.LineChart.NotifyDataSetChanged();
        }

        protected override void SetShowMetric(bool value)
        {
            // Only an actual change of value touches DataSet visibility.
            if (_showMetric != value)
            {
                _showMetric = value;

                if (DataSet != null)
                    DataSet.Visible = value;
            }
        }

        public void StyleMetric()
        {
            if (DataSet == null)
                return;

            CustomStyleMetric?.Invoke(DataSet);
        }
    }
}
