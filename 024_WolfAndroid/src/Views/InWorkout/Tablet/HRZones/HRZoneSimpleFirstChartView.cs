/*
 * Shows a tablet in-workout heart-rate line chart with pulse status text, a status icon and actual
 * and projected bpm labels, all bound to the view model. If the view model is already initialized,
 * OnViewCreated calls ApplyBindings at once; otherwise it waits for the ViewModelInitialized
 * Changed event. ApplyBindings builds an HRZoneLineChart, places it in the chart_layout frame,
 * styles it, binds its series and labels, and follows the view model's chart time range through
 * change events. The left axis range starts from the user's HR zones and grows when MaxHeartRate
 * nears its top. CleanUp runs once, guarded by isDisposed, and detaches callbacks and handlers
 * before disposing the chart and icon.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MvvmCross.Binding.BindingContext;
using MvvmCross.FieldBinding;
using Shire.Android.Controls;
using Shire.Core.Charts;
using Splat;
using System;
using System.Linq;
using Wolf.Android.Controls.InWorkout.HRZones;
using Wolf.Android.Converters.InWorkout;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using VM = Wolf.Core.ViewModels.InWorkout.HRZones.HRZoneSimpleFirstChartViewModel;
using BindableV = Wolf.Android.Views.InWorkout.Tablet.HRZones;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class HRZoneSimpleFirstChartView:BaseFragment<VM>
    {

        protected override int LayoutId => Resource.Layout.in_workout_hr_zone_pulse_first_chart;
        HRZoneLineChart chartController;

        private BasicImageView statusIcon;
        bool isDisposed = false;

        private Color _targetZoneColor;
        /// <summary>
        /// Margin used by MaxHeartRate: the axis is raised once a value comes within this many
        /// units of the top, and is then set twice this margin above that value.
        /// </summary>
        private readonly int maxHeartRateChartUpdateDelta = 2;

        public Splat.SplatColor TargetZoneColor
        {
            // The getter rebuilds a SplatColor from the stored native color's ARGB parts. The
            // setter stores the color and tints the icon with Multiply; before ApplyBindings has
            // found statusIcon, only the stored color changes.
            get => SplatColor.FromArgb(_targetZoneColor.A, _targetZoneColor.R, _targetZoneColor.G, _targetZoneColor.B);
            set
            {
                _targetZoneColor = value.ToNative();
                statusIcon?.SetColorFilter(_targetZoneColor, PorterDuff.Mode.Multiply);
            }
        }
        public int MaxHeartRate
        {
            // Serves only as a binding target; the getter always returns 0.
            get => 0;
            set
            {

                // Example: with LeftAxisMax 195, a value of 194 exceeds 193, so the axis becomes
                // 198, while a value of 190 leaves it at 195. This setter can only raise the axis,
                // never lower it.
                if (value > (chartController.LeftAxisMax - maxHeartRateChartUpdateDelta))
                {
                    chartController.LeftAxisMax = value + maxHeartRateChartUpdateDelta * 2;
                }
            }
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Bindings need the view model's data, so they are applied now only if initialization
            // has finished.
            if (ViewModel?.ViewModelInitialized?.Value == true)
            {
                ApplyBindings();
            }
            else
            {
                // Removing the handler before adding it keeps one subscription if the view is
                // created again.
                if (((HRZoneLineChartViewModel)ViewModel)?.ViewModelInitialized != null)
                {
                    ((HRZoneLineChartViewModel)ViewModel).ViewModelInitialized.Changed -= ApplyBindings;
                    ((HRZoneLineChartViewModel)ViewModel).ViewModelInitialized.Changed += ApplyBindings;
                }

            }
        }

        /// <summary>
        /// The default parameters let this be called directly and also used as an EventHandler. The
        /// isDisposed check stops a late Changed event from building a chart after CleanUp.
        /// </summary>
        void ApplyBindings(object sender = null, EventArgs e = null)
        {
            if (isDisposed)
                return;


            ((HRZoneLineChartViewModel)ViewModel).ViewModelInitialized.Changed -= ApplyBindings;
            // A second run replaces the previous chart controller, disposing it first.
            chartController?.Dispose();
            chartController = new HRZoneLineChart(Activity, ViewModel.HrTrainingService);

            var chartLayout = View.FindViewById<FrameLayout>(Resource.Id.chart_layout);
            chartController.LineChart.SetTouchEnabled(false);
            chartLayout.AddView(chartController.LineChart);
            // Copies the chart's current layout parameters into FrameLayout parameters so Fill
            // gravity can be set.
            var layoutParams = new FrameLayout.LayoutParams(chartController.LineChart.LayoutParameters);
            layoutParams.Gravity = GravityFlags.Fill;
            chartController.LineChart.LayoutParameters = layoutParams;

            // Styling runs before the bindings, so the axis range and metric callbacks are in
            // place before any bound data reaches the chart.
            StyleChart();


            var set = this.CreateBindingSet<BindableV.HRZoneSimpleFirstChartView, VM>();
            set.Bind(chartController.Metric1).For(x => x.Metric).To(vm => vm.HRCurrentMetric);
            set.Bind(chartController.Metric2).For(t => t.Metric).To(vm => vm.HRPredictedMetricModel.ChartData);
            set.Bind(chartController).For(x => x.Current1).To(vm => vm.HRCurrent);
            set.Bind(chartController).For(x => x.IsChartInitialized).To(vm => vm.ChartData.DataInitialized);

            var pulse_status = View.FindViewById<TextView>(Resource.Id.pulse_status);
            set.Bind(pulse_status).For(x => x.Text).To(vm => vm.PulseStatusMessage);

            statusIcon = View.FindViewById<BasicImageView>(Resource.Id.status_icon);
            set.Bind(statusIcon).For(x => x.ResourceId).To(vm => vm.CenterIcon).WithConversion(new CenterImageToResourceIdConverter());

            set.Bind(this).For(x => x.TargetZoneColor).To(vm => vm.TargetZoneColor);


            var actualPulse = View.FindViewById<TextView>(Resource.Id.actual_pulse);
            set.Bind(actualPulse).For(x => x.Text).To(vm => vm.ActualBpm);

            var predictedPulse = View.FindViewById<TextView>(Resource.Id.predicted_pulse);
            set.Bind(predictedPulse).For(x => x.Text).To(vm => vm.ProjectedBpm);

            // This binding comes after StyleChart has set LeftAxisMax from the zones, so the
            // MaxHeartRate setter compares against that starting value.
            set.Bind(this).For(x => x.MaxHeartRate).To(vm => vm.MaxHeartRate);

            ((HRZoneLineChartViewModel)ViewModel).ChartMinTime.Changed -= ChartMinTime_Changed;
            ((HRZoneLineChartViewModel)ViewModel).ChartMinTime.Changed += ChartMinTime_Changed;

            ((HRZoneLineChartViewModel)ViewModel).ChartMaxTime.Changed -= ChartMaxTime_Changed;
            ((HRZoneLineChartViewModel)ViewModel).ChartMaxTime.Changed += ChartMaxTime_Changed;

            // Nothing bound above reaches its target until Apply runs.
            set.Apply();


            // Reapplies the time range now that the change handlers are attached, so a change made
            // after StyleChart read the values is not lost.
            chartController.LineChart.XAxis.AxisMinimum = ((HRZoneLineChartViewModel)ViewModel).ChartMinTime.Value;
            chartController.LineChart.XAxis.AxisMaximum = ((HRZoneLineChartViewModel)ViewModel).ChartMaxTime.Value;
            // Set last, after the chart is fully configured and bound.
            chartController.ShouldBeInvalidatingChart = true;
        }

        private void StyleChart()
        {
            chartController.Metric1.ReconstructOnUnitChange = true;
            chartController.LineChart.XAxis.AxisMinimum = ((HRZoneLineChartViewModel)ViewModel).ChartMinTime.Value;
            chartController.LineChart.XAxis.AxisMaximum = ((HRZoneLineChartViewModel)ViewModel).ChartMaxTime.Value;

            chartController.LineChart.XAxis.SetDrawAxisLine(false);
            chartController.ShowLeftAxis = false;
            chartController.ShowRightAxis = false;
            chartController.LineChart.SetBorderColor(Color.Transparent.ToArgb());
            chartController.LineChart.AxisLeft.TextColor = Color.Transparent.ToArgb();

            chartController.LineChart.XAxis.SetDrawLabels(false);
            chartController.LineChart.AxisLeft.SetDrawGridLines(false);
            chartController.LineChart.AxisLeft.SetDrawLabels(true);


            chartController.Metric1.Axis = YAxis.AxisDependency.Left;
            chartController.Metric2.Axis = YAxis.AxisDependency.Left;
            chartController.Metric3.Axis = YAxis.AxisDependency.Left;
            chartController.CurrentMetric.Axis = YAxis.AxisDependency.Left;
            chartController.Metric1.ShowMetric = true;
            chartController.Metric2.ShowMetric = true;
            chartController.Metric3.ShowMetric = true;
            chartController.CurrentMetric.ShowMetric = true;
            // Each chart callback is posted to the UI thread. The null-conditional call covers a
            // chart that CleanUp has disposed and nulled before the posted action runs.
            chartController.CurrentMetric.LineDataSetUpdated = set =>
            {
                Activity.RunOnUiThread(() =>
                {
                    chartController?.UpdateCurrentCircle(set);
                });
            };

            chartController.Metric1.CustomStyleMetric = set =>
            {
                Activity.RunOnUiThread(() =>
                                 {
                                     chartController?.StyleHistoricalHRMetric(set);
                                 });

            };
            chartController.Metric1.LineDataSetUpdated = set =>
            {
                Activity.RunOnUiThread(() =>
                                 {
                                     chartController?.SetHistoricalHRMetricColors(set);
                                 });
            };
            chartController.Metric3.CustomStyleMetric = set =>
            {
                Activity.RunOnUiThread(() =>
                {
                    chartController?.StyleBaseLine(set);
                });
            };
            chartController.Metric2.CustomStyleMetric = set =>
            {
                Activity.RunOnUiThread(() =>
                {
                    chartController?.StylePredictedMetric(set);
                });
            };


            // A null zone makes the arithmetic null, so the fallback applies. Example: zones from
            // 90 to 185 bpm give an axis of 88 to 187, and no zones give 65 to 195.
            chartController.LeftAxisMin = ((HRZoneLineChartViewModel)ViewModel).UserHRZones.FirstOrDefault()?.MinBpm - 2 ?? 65;
            chartController.LeftAxisMax = ((HRZoneLineChartViewModel)ViewModel).UserHRZones.LastOrDefault()?.MaxBpm + 2 ?? 65 + 130;
            // Makes the current-value limit line invisible.
            chartController.CurrentLimitLineColor = Color.Transparent;
        }

        /// <summary>
        /// Keeps the X axis start in step with the view model's ChartMinTime.
        /// </summary>
        private void ChartMinTime_Changed(object sender, EventArgs e)
        {
            chartController.LineChart.XAxis.AxisMinimum = ((HRZoneLineChartViewModel)ViewModel).ChartMinTime.Value;
        }


        /// <summary>
        /// Keeps the X axis end in step with the view model's ChartMaxTime.
        /// </summary>
        private void ChartMaxTime_Changed(object sender, EventArgs e)
        {
            chartController.LineChart.XAxis.AxisMaximum = ((HRZoneLineChartViewModel)ViewModel).ChartMaxTime.Value;
        }
        /// <summary>
        /// The isDisposed flag makes repeated calls harmless and also blocks any later
        /// ApplyBindings.
        /// </summary>
        protected override void CleanUp()
        {
            if (isDisposed)
                return;
            isDisposed = true;

            if (chartController != null)
            {
                // Clearing the callbacks before disposing stops the metrics from calling back into
                // a chart that is being torn down.
                chartController.CurrentMetric.LineDataSetUpdated = null;
                chartController.Metric1.CustomStyleMetric = null;
                chartController.Metric1.LineDataSetUpdated = null;
                chartController.Metric3.CustomStyleMetric = null;
                chartController.Metric2.CustomStyleMetric = null;
                chartController?.Dispose();
                chartController = null;
            }

            if (ViewModel != null)
            {
                ((HRZoneLineChartViewModel)ViewModel).ChartMinTime.Changed -= ChartMinTime_Changed;
                ((HRZoneLineChartViewModel)ViewModel).ChartMaxTime.Changed -= ChartMaxTime_Changed;
                // ViewModelInitialized may be null, so the unsubscription is guarded; the time
                // handlers are detached without such a check.
                if (((HRZoneLineChartViewModel)ViewModel).ViewModelInitialized != null)
                    ((HRZoneLineChartViewModel)ViewModel).ViewModelInitialized.Changed -= ApplyBindings;
            }
            // The icon is nulled so the TargetZoneColor setter skips tinting after cleanup.
            statusIcon?.Dispose();
            statusIcon = null;
        }

    }
}
