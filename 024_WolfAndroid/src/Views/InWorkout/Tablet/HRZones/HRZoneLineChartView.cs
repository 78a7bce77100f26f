/*
 * Hosts a heart-rate line chart for the in-workout tablet screen and wires it to its view model
 * once that view model reports it is initialized. OnViewCreated either builds the chart at once or
 * waits for the ViewModelInitialized change event, and ApplyBindings then creates the chart
 * controller, styles it and binds its metrics, current value, zone and axis limits. The chart
 * controller field is shared state: style callbacks, axis handlers and CleanUp all read it.
 * CleanUp sets isDisposed so that a late initialization event cannot rebuild the chart after
 * teardown.
 */
using System;
using System.Linq;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Logger;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Controls.InWorkout.HRZones;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class HRZoneLineChartView : BaseFragment<HRZoneLineChartViewModel>
    {
        protected override int LayoutId => Resource.Layout.in_workout_hr_zones_line_chart_view;

        HRZoneLineChart chartController;
        HRCurrentZoneView currentZone;
        bool isDisposed;

        /// <summary>
        /// Margin in bpm used both to trigger and to size a raise of the upper Y-axis limit.
        /// </summary>
        readonly int maxHeartRateChartUpdateDelta = 2;

        public int MaxHeartRate
        {
            get => 0; 
            // Raises LeftAxisMax only when the value comes within 2 bpm of it, and never lowers
            // it. With LeftAxisMax at 195, a value of 194 (above 193) sets it to 198, while 190
            // leaves it at 195.
            set
            {
                if (value > chartController.LeftAxisMax - maxHeartRateChartUpdateDelta)
                {
                    chartController.LeftAxisMax = value + (maxHeartRateChartUpdateDelta * 2);
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            currentZone = view.FindViewById<HRCurrentZoneView>(Resource.Id.current_zone);

            // When ViewModel or its ViewModelInitialized is null, neither branch runs and no chart
            // is built.
            if (ViewModel?.ViewModelInitialized?.Value == true)
            {
                ApplyBindings();
            }
            else if (ViewModel?.ViewModelInitialized != null)
            {
                // Removing the handler before adding it keeps repeated view creation from
                // subscribing ApplyBindings twice.
                ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
                ViewModel.ViewModelInitialized.Changed += ApplyBindings;
            }
        }

        /// <summary>
        /// The optional parameters let this method serve both as the Changed event handler and as a
        /// direct call.
        /// </summary>
        void ApplyBindings(object sender = null, EventArgs e = null)
        {
            // A Changed event that fires after CleanUp must not recreate the chart.
            if (isDisposed) return;
            // Unsubscribing here means one initialization event triggers one build.
            ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
            // Any earlier controller is disposed before it is replaced, so a rebuild does not keep
            // two charts alive.
            chartController?.Dispose();
            chartController = new HRZoneLineChart(Activity, ViewModel.HrTrainingService);
            var chartFrameLayout = View.FindViewById<FrameLayout>(Resource.Id.line_chart_frame_layout);
            chartController.LineChart.SetTouchEnabled(false);
            chartFrameLayout.AddView(chartController.LineChart);
            StyleChart();
            currentZone.CurrentZone = ViewModel.CurrentTargetZoneNum.Value;

            var set = this.CreateBindingSet<HRZoneLineChartView, HRZoneLineChartViewModel>();
            set.Bind(chartController.Metric1).For(x => x.Metric).To(vm => vm.HRCurrentMetric);
            set.Bind(chartController.Metric2).For(x => x.Metric).To(vm => vm.HRPredictedMetricModel.ChartData);
            set.Bind(chartController).For(x => x.Current1).To(vm => vm.HRCurrent);
            set.Bind(chartController).For(x => x.IsChartInitialized).To(vm => vm.ChartData.DataInitialized);
            set.Bind(currentZone).For(x => x.CurrentZone).To(vm => vm.CurrentTargetZoneNum);
            set.Bind(this).For(x => x.MaxHeartRate).To(vm => vm.MaxHeartRate);
            ViewModel.ChartMinTime.Changed -= ChartMinTime_Changed;
            ViewModel.ChartMinTime.Changed += ChartMinTime_Changed;

            ViewModel.ChartMaxTime.Changed -= ChartMaxTime_Changed;
            ViewModel.ChartMaxTime.Changed += ChartMaxTime_Changed;

            set.Apply();

            // The X-axis range is set again after the bindings apply, and only then is
            // invalidation switched on.
            chartController.LineChart.XAxis.AxisMinimum = ViewModel.ChartMinTime.Value;
            chartController.LineChart.XAxis.AxisMaximum = ViewModel.ChartMaxTime.Value;
            chartController.ShouldBeInvalidatingChart = true;
        }

        void StyleChart()
        {
            chartController.Metric1.ReconstructOnUnitChange = true;
            chartController.LineChart.XAxis.AxisMinimum = ViewModel.ChartMinTime.Value;
            chartController.LineChart.XAxis.AxisMaximum = ViewModel.ChartMaxTime.Value;
            chartController.ShowLeftAxis = false;
            chartController.ShowRightAxis = false;
            chartController.LineChart.SetBorderColor((int)Color.White);
            chartController.LineChart.AxisLeft.TextColor = (int)Color.Transparent;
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

            // The chart raises these callbacks through Activity.RunOnUiThread, and each posted
            // action reads chartController with ?. so it does nothing if CleanUp has nulled the
            // field in the meantime.
            chartController.CurrentMetric.LineDataSetUpdated = (set) =>
            {
                Activity.RunOnUiThread(() =>
                {
                    chartController?.UpdateCurrentCircle(set);
                });
            };
            chartController.Metric1.CustomStyleMetric = (set) =>
            {
                Activity.RunOnUiThread(() =>
                {
                    chartController?.StyleHistoricalHRMetric(set);
                });
            };
            chartController.Metric1.LineDataSetUpdated = (set) =>
            {
                Activity.RunOnUiThread(() => { chartController?.SetHistoricalHRMetricColors(set); });
            };
            chartController.Metric3.CustomStyleMetric = (set) =>
            {
                Activity.RunOnUiThread(() =>
                {
                    chartController?.StyleBaseLine(set);
                });
            };
            chartController.Metric2.CustomStyleMetric = (set) =>
            {
                Activity.RunOnUiThread(() => { chartController?.StylePredictedMetric(set); });
            };
            // The Y range comes from the first zone's MinBpm and the last zone's MaxBpm, so the
            // order of the list decides the range. A first zone at 100 bpm gives a minimum of 99,
            // and an empty list falls back to 65 and 195.
            chartController.LeftAxisMin = ViewModel.UserHRZones.FirstOrDefault()?.MinBpm - 1 ?? 65;
            chartController.LeftAxisMax = ViewModel.UserHRZones.LastOrDefault()?.MaxBpm + 1 ?? 195;
        }

        /// <summary>
        /// These handlers dereference chartController without a check; they are attached only after
        /// the controller exists and are removed in CleanUp before the view model is released.
        /// </summary>
        void ChartMinTime_Changed(object sender, EventArgs e)
        {
            chartController.LineChart.XAxis.AxisMinimum = ViewModel.ChartMinTime.Value;
        }

        void ChartMaxTime_Changed(object sender, EventArgs e)
        {
            chartController.LineChart.XAxis.AxisMaximum = ViewModel.ChartMaxTime.Value;
        }

        protected override void CleanUp()
        {
            // The flag makes teardown idempotent and also blocks ApplyBindings from running
            // afterwards.
            if (isDisposed) return;
            isDisposed = true;
            if (chartController != null)
            {
                // The callbacks are cleared before Dispose so the controller no longer holds
                // delegates that capture this fragment.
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
                ViewModel.ChartMinTime.Changed -= ChartMinTime_Changed;
                ViewModel.ChartMaxTime.Changed -= ChartMaxTime_Changed;
                if (ViewModel.ViewModelInitialized != null)
                    ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
            }
        }
    }
}
