/*
 * Builds a stepped line chart for a pre-workout page once the view model reports its chart is
 * ready, then binds axis limits, x-axis formatting and the title to that view model. OnViewCreated
 * either applies the bindings at once or waits on ChartInitialized.Changed, and CleanUp detaches
 * that handler and disposes the chart controller. Subclasses say whether the left axis shows
 * percentages and which line color to use, and override BindControls to add their own data
 * bindings before calling the base version. The incline page also draws a second, filled series on
 * the same left axis.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Shire.Android.Controls.Charts;
using Shire.Core.Charts;
using Splat;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Android.Views.PreWorkout
{
    public abstract class PreWorkoutGraphPageView<TViewModel> : BaseFragment<TViewModel>
        where TViewModel : PreWorkoutGraphPageViewModel
    {
        /// <summary>
        /// Created in ApplyBindings, so it stays null until the chart is initialized; subclasses
        /// read it inside BindControls, which runs only after it is set.
        /// </summary>
        protected Shire.Android.Controls.Charts.BaseLineChart chartController;
        protected override int LayoutId => Resource.Layout.view_prework_graph;
        protected FenrevioTextView ChartTitle { get; private set; }
        protected FrameLayout ChartContainer { get; private set; }
        private bool _isMetric;
        public bool IsMetric
        {
            get => _isMetric;
            set
            {
                if (_isMetric != value)
                {
                    _isMetric = value;
                }
            }
        }

        protected override void CleanUp()
        {
            // Detaching here stops a later Changed event from building a chart into a view that
            // has been cleaned up.
            if (ViewModel?.ChartInitialized != null) ViewModel.ChartInitialized.Changed -= ApplyBindings;
            if (chartController != null)
            {
                chartController.Dispose();
                chartController = null;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // If the chart is already initialized, the bindings are built now; otherwise
            // ApplyBindings runs when Changed fires.
            if (ViewModel.ChartInitialized.Value)
                ApplyBindings();
            else ViewModel.ChartInitialized.Changed += ApplyBindings;
        }

        /// <summary>
        /// The optional parameters let the same method be called directly and be used as the
        /// Changed event handler. It reads View, so it only works after the fragment's view exists.
        /// </summary>
        private void ApplyBindings(object sender = null, EventArgs e = null)
        {
            ChartTitle = View.FindViewById<FenrevioTextView>(Resource.Id.chart_title);
            ChartContainer = View.FindViewById<FrameLayout>(Resource.Id.chart_container);

            chartController = new BaseLineChart(Activity);

            chartController.LineChart.SetScaleEnabled(false);
            chartController.LineChart.SetTouchEnabled(false);

            ChartContainer.AddView(chartController.LineChart);

            chartController.XAxisFormatter = new XAxisValueFormatter(ViewModel.XAxisFormatter);
            chartController.ShowLeftAxis = true;
            chartController.ShowRightAxis = false;
            // Taken from the subclass's IsPercent.
            chartController.LeftAxisIsPercent = IsPercent;
            // Metric1 gets its line style from StyleLine, which uses the subclass's LineColor.
            chartController.Metric1.CustomStyleMetric = StyleLine;
            chartController.Metric1.ShowMetric = true;
            chartController.Metric1.Axis = YAxis.AxisDependency.Left;

            chartController.LineChart.AxisLeft.SetDrawAxisLine(false);
            chartController.LineChart.AxisLeft.SetDrawGridLines(true);
            chartController.LineChart.AxisLeft.SetDrawLabels(true);

            chartController.LineChart.AxisLeft.AxisLineColor = Core.Controls.Colors.Named15151520.ToArgb();
            chartController.LineChart.AxisLeft.GridColor = Core.Controls.Colors.Named15151520.ToArgb();
            chartController.LineChart.AxisLeft.TextColor = Core.Controls.Colors.Named1515158A.ToArgb();

            chartController.LineChart.XAxis.TextColor = Core.Controls.Colors.Named1515158A.ToArgb();

            // With granularity enabled, left-axis labels are spaced at least 0.01 apart, so a
            // narrow range such as 0 to 0.03 gets at most four labels instead of repeated ones.
            chartController.LineChart.AxisLeft.Granularity = 0.01f;
            chartController.LineChart.AxisLeft.GranularityEnabled = true;

            // BindControls adds every binding to this set, so each binding has to be registered
            // before Apply is called.
            var bindingSet = this.CreateBindingSet<PreWorkoutGraphPageView<TViewModel>, TViewModel>();

            BindControls(bindingSet);

            bindingSet.Apply();
        }

        /// <summary>
        /// Binds the shared chart properties and the title. Overrides add their series bindings
        /// first and then call this method, so both sets land in the same binding set.
        /// </summary>
        protected virtual void BindControls(MvxFluentBindingDescriptionSet<PreWorkoutGraphPageView<TViewModel>, TViewModel> bindingSet)
        {
            bindingSet.Bind(chartController).For(x => x.LeftAxisMin).To(vm => vm.MinValue);
            bindingSet.Bind(chartController).For(x => x.LeftAxisMax).To(vm => vm.MaxValue);
            bindingSet.Bind(chartController).For(x => x.MaxXValue).To(vm => vm.MaxXValue);
            bindingSet.Bind(chartController.XAxisFormatter).For(x => x.IsMetric).To(vm => vm.IsMetric);
            bindingSet.Bind(chartController).For(x => x.IsChartInitialized).To(vm => vm.ChartInitialized);

            bindingSet.Bind(ChartTitle).For(x => x.Text).To(vm => vm.Title);
        }

        protected void StyleLine(LineDataSet set)
        {
            // The second argument passes LineColor's alpha channel along with its ARGB value.
            set.SetColor(LineColor.ToArgb(), LineColor.A);
            set.SetDrawCircles(false);
            set.SetDrawValues(false);
            // Stepped mode holds each value flat until the next point.
            set.SetMode(LineDataSet.Mode.Stepped);
        }

        protected abstract bool IsPercent { get; }
        protected abstract SplatColor LineColor { get; }
    }

    public class PreWorkoutInclinePageView : PreWorkoutGraphPageView<PreWorkoutInclinePageViewModel>
    {
        protected override bool IsPercent => true;

        protected override SplatColor LineColor => Core.Controls.Colors.Named28E1A5;

        /// <summary>
        /// Metric2 carries AlternateData, styled as a filled area with ElevationScalar as its
        /// scaler; Metric1 carries Data.
        /// </summary>
        protected override void BindControls(MvxFluentBindingDescriptionSet<PreWorkoutGraphPageView<PreWorkoutInclinePageViewModel>, PreWorkoutInclinePageViewModel> bindingSet)
        {
            try
            {
                chartController.Metric2.CustomStyleMetric = StylePredictedElevation;
                chartController.Metric2.ShowMetric = true;
                chartController.Metric2.Scaler = ViewModel.ElevationScalar;
                chartController.Metric2.Axis = YAxis.AxisDependency.Left;

                chartController.Metric1.ShowMetric = true;
                chartController.Metric1.Axis = YAxis.AxisDependency.Left;
                chartController.Metric1.CustomStyleMetric = StyleLine;

                bindingSet.Bind(chartController.Metric2).For(x => x.Metric).To(vm => vm.AlternateData);
                bindingSet.Bind(chartController.Metric1).For(x => x.Metric).To(vm => vm.Data);
            }
            catch (NullReferenceException nre)
            {
                // Each object is interpolated with its string form, and a null one shows as empty
                // text, which points to the object that was missing. After logging, the base
                // bindings still run.
                var message = $"{nre.Message}\nPossible null objects: chartController ({chartController}), Metric1 ({chartController?.Metric1}), ";
                message += $"ViewModel ({ViewModel}), Metric2 ({chartController?.Metric2})";
                fenreVio.Logger.Log.Error("Workout", message, null);
            }

            base.BindControls(bindingSet);
        }

        public void StylePredictedElevation(LineDataSet set)
        {
            // ToNative gives a platform color, so its own A value is used for both the line and
            // the fill alpha.
            var color = Core.Controls.Colors.Named032C39.ToNative();

            set.SetColor(color, color.A);
            set.FillColor = color;
            set.FillAlpha = color.A;
            // The lower edge of the filled area is decided by CustomChartFillFormatter.
            set.FillFormatter = new CustomChartFillFormatter();

            set.SetDrawFilled(true);
            set.SetDrawCircles(false);
            set.SetDrawValues(false);
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
