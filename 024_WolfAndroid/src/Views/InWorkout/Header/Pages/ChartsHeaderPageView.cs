/*
 * Builds a workout-header page that shows a line chart beside up to four metric tiles, and sets it
 * up only when the page is first shown. InflateView awaits the view model's OnShownAsync, inflates
 * a ViewStub and then calls ApplyBindings. ApplyBindings fills the tiles, runs CheckIfTreadmill,
 * creates an InWorkoutLineChart, styles it through StyleChart and binds its series and axis values
 * to the view model with MvvmCross. The flag from CheckIfTreadmill decides the axis colors and
 * which legends show. CleanUp detaches ApplyBindings from ViewModelInitialized.Changed and
 * disposes the chart, the tiles and the stub.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using MikePhil.Charting.Animation;
using MikePhil.Charting.Components;
using MikePhil.Charting.Renderer;
using MikePhil.Charting.Util;

using Shire.Android.Controls.Charts;
using Shire.Core.Charts;
using Shire.Core.Extensions;
using Wolf.Android.Controls;
using Wolf.Core;
using Wolf.Core.Controls;
using Wolf.Core.Resources;
using Wolf.Core.Services.Theming;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Splat;

namespace Wolf.Android.Views.InWorkout.Header.Pages
{
    /// <summary>
    /// Gives the Java-side class name under which this type is registered with the Android runtime.
    /// </summary>
    [global::Android.Runtime.Register("wolf.android.views.inworkout.header.pages.ChartsHeaderPageView")]
    public class ChartsHeaderPageView : BaseHeaderPageView<ChartsHeaderPageViewModel>
    {
        #region Fields

        /// <summary>
        /// Created in ApplyBindings; it is null before the page is inflated and after CleanUp, so
        /// every member that uses it checks for null first.
        /// </summary>
        private InWorkoutLineChart chartController;
        private ViewStub chartHeaderViewStub;
        /// <summary>
        /// Four tile slots in a fixed order, where slot i shows ViewModel.Metrics[i]; any slot is
        /// null if its id is not in the inflated layout.
        /// </summary>
        private List<TabletStatsFlipperItem> metricViews;

        /// <summary>
        /// Set once ApplyBindings has run, so repeated InflateView calls neither inflate the stub
        /// again nor create a second chart.
        /// </summary>
        private bool isViewInflated;

        #endregion

        #region Properties

        public override InWorkoutHeaderHudType PageType
        {
            get { return InWorkoutHeaderHudType.Chart; }
        }

        protected override int LayoutId
        {
            get { return Resource.Layout.layout_line_charts; }
        }

        /// <summary>
        /// Passes straight through to the chart: it reads false and ignores writes while no chart
        /// exists.
        /// </summary>
        public bool ShouldBeInvalidatingChart
        {
            get
            {
                return this.chartController?.ShouldBeInvalidatingChart ?? false;
            }
            set
            {
                if (this.chartController != null)
                {
                    this.chartController.ShouldBeInvalidatingChart = value;
                }
            }
        }

        /// <summary>
        /// Bound one-way from ChartData.EnableAddLabels; only a true value acts, handing the chart
        /// the last label and the X-axis formatter, while false leaves the chart unchanged.
        /// </summary>
        public bool AddLabelsEnabled
        {
            get { return this.chartController?.AddLabelsEnabled ?? false; }
            set
            {
                if(value)
                {
                    this.chartController?.EnableAddLabels(this.ViewModel.ChartData.LastLabel, this.ViewModel.XAxisFormatter);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Releases in order: the event handler, then the chart, then the tiles, then the stub; the
        /// fields are nulled so later calls see no chart.
        /// </summary>
        protected override void CleanUp()
        {
            if (this.ViewModel?.ViewModelInitialized != null)
            {
                this.ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
            }
            if (this.chartController != null)
            {
                // The style actions are lambdas that hold the chart and a metric configuration
                // (see ConfigureMetricStyle), so they are cleared before the chart is disposed.
                this.chartController.ClearCustomStyleActions();
                this.chartController.Dispose();
                this.chartController = null;
            }

            if (this.metricViews != null)
            {
                this.metricViews.ClearWithDisposal((obj) =>
                {
                    obj.Dispose();
                });
                this.metricViews = null;
            }

            this.chartHeaderViewStub = this.chartHeaderViewStub?.DisposeSafe();
        }

        /// <summary>
        /// The optional parameters let this serve both as an event handler and as a direct call
        /// from InflateView; it needs the inflated layout, and each call builds a new chart and
        /// binding set.
        /// </summary>
        void ApplyBindings(object sender = null, EventArgs e = null)
        {
             this.metricViews = new List<TabletStatsFlipperItem>()
            {
                this.View.FindViewById<TabletStatsFlipperItem>(Resource.Id.LineChartLine1),
                this.View.FindViewById<TabletStatsFlipperItem>(Resource.Id.LineChartLine2),
                this.View.FindViewById<TabletStatsFlipperItem>(Resource.Id.LineChartLine3),
                this.View.FindViewById<TabletStatsFlipperItem>(Resource.Id.LineChartLine4)
            };

            // On phone layouts the second tile is hidden, but the loop below still assigns it a
            // metric.
            if(this.Resources.GetBoolean(Resource.Boolean.isPhone) || this.Resources.GetBoolean(Resource.Boolean.isPhoneLandscape))
            {
                this.metricViews[1].Visibility = ViewStates.Gone;
            }

            // Only as many tiles as there are metrics get one; with four tiles and two metrics,
            // slots 0 and 1 are filled and slots 2 and 3 keep no metric.
            for (int i = 0; i < Math.Min(this.metricViews.Count, ViewModel.Metrics.Count); i++)
            {
                if (this.metricViews[i] != null)
                {
                    this.metricViews[i].Metric = (MetricBase)ViewModel.Metrics[i];
                }
            }

			// Must run after metricViews is filled, because it inspects those tiles and may draw
			// pill legends on them.
			bool isTreadmill = this.CheckIfTreadmill();

            // Chart
            var chartContainer = this.View.FindViewById<FrameLayout>(Resource.Id.LineChart);
			this.chartController = new InWorkoutLineChart(this.Activity);
            // Inserting at index 0 puts the chart at the bottom of the container's child order, so
            // the container's other children draw over it.
            chartContainer.AddView(this.chartController.LineChart, 0);
            // Style chart
            this.StyleChart(isTreadmill);

            // The Metric1 series and its current-value marker share one scaler and always rebuild
            // when units change.
            this.chartController.Metric1.Scaler = ViewModel.Metric1Scaler;
            this.chartController.Metric1.ReconstructOnUnitChange = true;
            this.chartController.CurrentMetric.Scaler = ViewModel.Metric1Scaler;
            this.chartController.CurrentMetric.ReconstructOnUnitChange = true;

            // The second series and its marker rebuild on unit change only when the view model
            // supplies a scaler for them.
            this.chartController.Metric2.Scaler = ViewModel.Metric2Scaler;
            this.chartController.CurrentMetric2.Scaler = ViewModel.Metric2Scaler;
            if(this.chartController.Metric2.Scaler != null)
            {
                this.chartController.Metric2.ReconstructOnUnitChange = true;
                this.chartController.CurrentMetric2.ReconstructOnUnitChange = true;
            }

            // None of the bindings declared on this set take effect until set.Apply at the end.
            var set = this.CreateBindingSet<ChartsHeaderPageView, ChartsHeaderPageViewModel>();

            set.Bind(this.chartController.Metric1)
               .For(x => x.Metric)
               .To(vm => vm.Metric1);
            set.Bind(this.chartController.Metric2)
                .For(x => x.Metric)
                .To(vm => vm.Metric2);
            set.Bind(this.chartController.Metric3)
                .For(x => x.Metric)
                .To(vm => vm.Metric3);
            set.Bind(this.chartController.Metric4)
                .For(x => x.Metric)
                .To(vm => vm.Metric4);
            set.Bind(this.chartController.Metric5)
                .For(x => x.Metric)
                .To(vm => vm.Metric5);

            set.Bind(this.chartController)
               .For(x => x.Current1)
               .To(vm => vm.Current1);
            set.Bind(this.chartController)
               .For(x => x.Current2)
               .To(vm => vm.Current2);
            set.Bind(this.chartController)
               .For(x => x.Current3)
               .To(vm => vm.Current3);
            set.Bind(this.chartController)
               .For(x => x.Current4)
               .To(vm => vm.Current4);
            set.Bind(this.chartController)
               .For(x => x.Current5)
               .To(vm => vm.Current5);
			set.Bind(this.chartController)
			   .For(x => x.LeftAxisMax)
			   .To(vm => vm.ChartMax);
            set.Bind(this.chartController)
			   .For(x => x.LeftAxisMin)
			   .To(vm => vm.ChartMin);
			// The X-axis maximum follows the target value of the chart data.
			set.Bind(this.chartController)
			   .For(x => x.MaxXValue)
			   .To(vm => vm.ChartData.TargetValue);
			set.Bind(this.chartController)
			   .For(x => x.IsMetric)
			   .To(vm => vm.IsMetric);

            // The incline and speed legends appear only when CheckIfTreadmill returned false; the
            // resistance legend below does not depend on that flag.
            if(ViewModel.HasInclineMetric && !isTreadmill)
            {
                // Add Chart Legend Items
			    var inclineLegend = this.View.FindViewById<TextView>(Resource.Id.legendInclineText);
			    inclineLegend.Text = AppStrings.incline.ToUpper();
			    inclineLegend.Visibility = ViewStates.Visible;
				// Color
				var inclineColor = ViewModel.ChartData.GetColorForChartGroup(ChartGroupType.Incline, ViewModel.CurrentTheme)?.ToNative() ?? global::Android.Graphics.Color.Gray;
				inclineLegend.Background.SetTint(inclineColor);
			}

            if (ViewModel.HasResistanceOrGearMetric)
            {
                // Add Chart Legend Items
                var resistanceLegend = this.View.FindViewById<TextView>(Resource.Id.legendResistanceText);
                resistanceLegend.Text = AppStrings.resistance.ToUpper();
                resistanceLegend.Visibility = ViewStates.Visible;
                // Color
                var resistanceColor = (ViewModel.ChartData.GetColorForChartGroup(ChartGroupType.Resistance, ViewModel.CurrentTheme) ?? ViewModel.ChartData.GetColorForChartGroup(ChartGroupType.Gear, ViewModel.CurrentTheme))?.ToNative() ?? global::Android.Graphics.Color.Gray;
				resistanceLegend.Background.SetTint(resistanceColor);
            }

            if(ViewModel.HasSpeedMetric && !isTreadmill)
            {
                // Add Chart Legend Items
                var speedLegend = this.View.FindViewById<TextView>(Resource.Id.legendSpeedText);
                speedLegend.Text = AppStrings.speed.ToUpper();
                speedLegend.Visibility = ViewStates.Visible;
                // Color
                var speedColor = ViewModel.ChartData.GetColorForChartGroup(ChartGroupType.Speed, ViewModel.CurrentTheme)?.ToNative() ?? global::Android.Graphics.Color.Gray;
				speedLegend.Background.SetTint(speedColor);
            }

            set.Bind(this.chartController)
               .For(x => x.IsChartInitialized)
               .To(vm => vm.ChartData.DataInitialized);

            // Binds onto this view rather than the chart, so changes arrive through the
            // AddLabelsEnabled setter.
            set.Bind(this)
                .For(x => x.AddLabelsEnabled)
                .To(vm => vm.ChartData.EnableAddLabels);

            set.Apply();
        }

	    /// <summary>
	    /// Returns false if any tile slot with a view holds an RPMMetric, or if the view model has
	    /// a resistance or gear metric. Otherwise it hides the speed legend and, for each
	    /// TabletChartsFlipperItem tile, draws a pill legend, tinting it with the speed or incline
	    /// color when the tile's metric is of that kind; then it returns true.
	    /// </summary>
	    private bool CheckIfTreadmill()
        {
			// If there are Run settings, override the values to show treadmill styled stats
			bool shouldShowTreadmill = false;
			
			// Only sets the flag and does not stop early; one RPM tile anywhere in the shown range
			// is enough.
			for (int i = 0; i < Math.Min(this.metricViews.Count, ViewModel.Metrics.Count); i++)
            {
                if (this.metricViews[i] != null && ViewModel.Metrics[i] is Wolf.Core.Services.WorkoutContainer.Metrics.RPM.RPMMetric)
                {
                    shouldShowTreadmill = true;
                }
            }
			if (shouldShowTreadmill || ViewModel.HasResistanceOrGearMetric)
			{
				return false;
			}
			// When this method returns true, ApplyBindings skips its speed-legend block, so the
			// speed legend stays hidden.
			var speedLegend = this.View.FindViewById<TextView>(Resource.Id.legendSpeedText);
            speedLegend.Visibility = ViewStates.Gone;
            for (int i = 0; i < Math.Min(this.metricViews.Count, ViewModel.Metrics.Count); i++)
            {
                if (this.metricViews[i] != null && this.metricViews[i] is TabletChartsFlipperItem)
                {
                    // The pill is drawn for every chart tile, but it is tinted only for speed and
                    // incline metrics.
                    this.metricViews[i].DrawPillLegend();
                    var metric = ViewModel.Metrics[i];
					if(metric is Wolf.Core.Services.WorkoutContainer.Metrics.Speed.SpeedMetric)
                    {
                        var speedColor = ViewModel.ChartData.GetColorForChartGroup(ChartGroupType.Speed, ViewModel.CurrentTheme)?.ToNative() ?? global::Android.Graphics.Color.Gray;
                        this.metricViews[i].PillLegend.TintColor = speedColor;
                    } else if (metric is Wolf.Core.Services.WorkoutContainer.Metrics.Incline.InclineMetric)
		            {
						var inclineColor = ViewModel.ChartData.GetColorForChartGroup(ChartGroupType.Incline, ViewModel.CurrentTheme)?.ToNative() ?? global::Android.Graphics.Color.Gray;
		                this.metricViews[i].PillLegend.TintColor = inclineColor;
                    }
                }
            }

			return true;
        }

        /// <summary>
        /// Swaps in custom renderers, sets axis look and colors, shows or hides each series, and
        /// installs per-series style callbacks.
        /// </summary>
        private void StyleChart(bool isTreadmill = false)
	    {
            
            var viewPortHandler = this.chartController.LineChart.ViewPortHandler;

            var yAxis = this.chartController.LineChart.AxisLeft;
			var trans = this.chartController.LineChart.RendererLeftYAxis.Transformer;
			var animator = this.chartController.LineChart.Animator;
			// Draw line caps/joins
			this.chartController.LineChart.Renderer = new StrokeCapJoinLineChartRenderer(this.chartController.LineChart, animator, viewPortHandler);

            this.chartController.LineChart.RendererLeftYAxis = new ChartHeaderYAxisRenderer(this.Resources, viewPortHandler, yAxis, trans);

            this.chartController.ShowLeftAxis = true;
            this.chartController.ShowRightAxis = false;

            this.chartController.LineChart.XAxis.SetDrawLabels(false);
            // Reserves a left margin of 50 for the Y-axis labels and none on the other sides,
            // since the X labels are turned off.
            this.chartController.LineChart.SetViewPortOffsets(50f, 0, 0, 0);

            this.chartController.StyleAxisLabels(this.chartController.LineChart.AxisLeft);
            this.chartController.LineChart.AxisLeft.SetDrawGridLines(true);


            // Need the ability to compose theme resource files to Android projects to do this efficiently
            if (isTreadmill && this.ViewModel.CurrentTheme == Theme.Dark)
            {
                this.chartController.LineChart.AxisLeft.GridColor = Colors.NamedD7D5D6.ToNative();
                this.chartController.LineChart.AxisLeft.AxisLineColor = Colors.NamedD7D5D6.ToNative();
                this.chartController.CurrentLimitLineColor = Colors.NamedD7D5D6.ToNative();
                yAxis.TextColor = Colors.NamedD7D5D6.ToNative();
            }
            else
            {
                this.chartController.LineChart.AxisLeft.GridColor = Colors.Named9797972E.ToNative();
                this.chartController.LineChart.AxisLeft.AxisLineColor = Colors.Named9797972E.ToNative();
                this.chartController.CurrentLimitLineColor = Colors.NamedBFBFC0.ToNative();
            }
            this.chartController.LineChart.AxisLeft.GridLineWidth = 1;
            this.chartController.LineChart.AxisLeft.SetDrawAxisLine(true);
            this.chartController.LineChart.AxisLeft.AxisLineWidth = 1;

            // Forces exactly five evenly spaced labels; turning off the top entry is honored by
            // ChartHeaderYAxisRenderer, which stops before the last label.
            this.chartController.LineChart.AxisLeft.SetLabelCount(5, true);
            this.chartController.LineChart.AxisLeft.SetDrawTopYLabelEntry(false);

            // All five series use the left axis, which is the only one shown.
            this.chartController.Metric1.Axis = YAxis.AxisDependency.Left;
            this.chartController.Metric2.Axis = YAxis.AxisDependency.Left;
            this.chartController.Metric3.Axis = YAxis.AxisDependency.Left;
            this.chartController.Metric4.Axis = YAxis.AxisDependency.Left;
            this.chartController.Metric5.Axis = YAxis.AxisDependency.Left;

            // Set show metric
            this.chartController.Metric1.ShowMetric = ViewModel.Metric1Enabled;
            this.chartController.Metric2.ShowMetric = ViewModel.Metric2Enabled;
            this.chartController.Metric3.ShowMetric = ViewModel.Metric3Enabled;
            this.chartController.Metric4.ShowMetric = ViewModel.Metric4Enabled;
            this.chartController.Metric5.ShowMetric = ViewModel.Metric5Enabled;

            this.chartController.CurrentMetric.ShowMetric = ViewModel.Current1Enabled;
            this.chartController.CurrentMetric2.ShowMetric = ViewModel.Current2Enabled;
            this.chartController.CurrentMetric3.ShowMetric = ViewModel.Current3Enabled;
            this.chartController.CurrentMetric4.ShowMetric = ViewModel.Current4Enabled;
            this.chartController.CurrentMetric5.ShowMetric = ViewModel.Current5Enabled;

            this.ConfigureMetricStyle(this.chartController.Metric1, this.chartController, ViewModel.Metric1Config);
            this.ConfigureMetricStyle(this.chartController.Metric2, this.chartController, ViewModel.Metric2Config);
            this.ConfigureMetricStyle(this.chartController.Metric3, this.chartController, ViewModel.Metric3Config);
            this.ConfigureMetricStyle(this.chartController.Metric4, this.chartController, ViewModel.Metric4Config);
            this.ConfigureMetricStyle(this.chartController.Metric5, this.chartController, ViewModel.Metric5Config);

            // Each current-value marker takes the same configuration as its matching series, for
            // example CurrentMetric with Metric1Config.
            this.ConfigureCurrentStyle(this.chartController.CurrentMetric, this.chartController, ViewModel.Metric1Config);
            this.ConfigureCurrentStyle(this.chartController.CurrentMetric2, this.chartController, ViewModel.Metric2Config);
            this.ConfigureCurrentStyle(this.chartController.CurrentMetric3, this.chartController, ViewModel.Metric3Config);
            this.ConfigureCurrentStyle(this.chartController.CurrentMetric4, this.chartController, ViewModel.Metric4Config);
            this.ConfigureCurrentStyle(this.chartController.CurrentMetric5, this.chartController, ViewModel.Metric5Config);

            // Touch is off, so the chart never handles gestures; EvaluateClick also returns false.
            this.chartController.LineChart.SetTouchEnabled(false);
        }

        /// <summary>
        /// Draws the Y labels shifted by a density-scaled offset of -8; at density 2 that is -16
        /// pixels, moving each label up on the canvas.
        /// </summary>
        private class ChartHeaderYAxisRenderer : YAxisRenderer
        {
            private readonly float avoidClippedLabelOffset;
            public ChartHeaderYAxisRenderer(Resources resources, ViewPortHandler viewPortHandler, YAxis yAxis, Transformer trans)
                : base(viewPortHandler, yAxis, trans)
            {
                avoidClippedLabelOffset = resources.DisplayMetrics.Density * -8f;
            }

            protected override void DrawYLabels(global::Android.Graphics.Canvas canvas, float fixedPosition, float[] positions, float offset)
            {
                // The positions array holds x,y pairs, so positions[i * 2 + 1] is the y of entry
                // i.
                for (int i = 0; i < this.MYAxis.MEntryCount; i++)
                {
                    string text = this.MYAxis.GetFormattedLabel(i);
                    // With five entries and the top entry turned off, i = 4 returns before
                    // drawing, so four labels appear.
                    if (!this.MYAxis.IsDrawTopYLabelEntryEnabled && i >= this.MYAxis.MEntryCount - 1)
                    {
                        return;
                    }

                    canvas.DrawText(text, fixedPosition, positions[i * 2 + 1] + offset + avoidClippedLabelOffset, this.MAxisLabelPaint);
                }
            }
        }

        /// <summary>
        /// Stores a lambda that holds the chart and the configuration, and it calls StyleMetric
        /// whenever the chart invokes it with a line data set.
        /// </summary>
        private void ConfigureMetricStyle(ChartMetric metric, InWorkoutLineChart chart, ChartMetricConfiguration config)
        {
            metric.CustomStyleMetric = (lineSet) =>
            {
                chart.StyleMetric(lineSet, config);
            };
        }

        /// <summary>
        /// Same as ConfigureMetricStyle, except it styles the set as a current-value marker through
        /// StyleCurrentValue.
        /// </summary>
        private void ConfigureCurrentStyle(ChartMetric metric, InWorkoutLineChart chart, ChartMetricConfiguration config)
        {
            metric.CustomStyleMetric = (lineSet) =>
            {
                chart.StyleCurrentValue(lineSet, config);
            };
        }

        /// <summary>
        /// Reports every gesture as not handled by this page.
        /// </summary>
        public override bool EvaluateClick(MotionEvent start, MotionEvent end)
        {
            return false;
        }

        /// <summary>
        /// Does nothing when no chart exists. The controller is copied to a local first, so the
        /// background task keeps its reference even if CleanUp later nulls the field. The update
        /// runs on the thread pool and is not awaited.
        /// </summary>
        public void ForceUpdateChart()
        {
			if (this.chartController != null)
			{
			    var controller = this.chartController;
			    _ = Task.Run(async () =>
			    {
			        await controller.ApplyChangesAndUpdate().ConfigureAwait(false);
			    });
			}
        }

        /// <summary>
        /// Awaits OnShownAsync before touching views, so ApplyBindings reads view model state only
        /// after that call has finished.
        /// </summary>
        public async Task InflateView()
        {
            if(this.isViewInflated)
            {
                return;
            }

            await this.ViewModel.OnShownAsync();

            this.chartHeaderViewStub = this.View.FindViewById<ViewStub>(Resource.Id.ViewStubChartHud);
            // If the stub is not found, inflation is skipped and ApplyBindings still runs against
            // the current layout.
            this.chartHeaderViewStub?.Inflate();

            this.ApplyBindings();
            // The flag is set only after bindings succeed, so an exception above leaves the page
            // open to another InflateView attempt.
            this.isViewInflated = true;
        }
        #endregion
    }
}
