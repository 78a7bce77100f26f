/*
 * Shows a live in-workout line chart panel with a stats header fragment above it and toggle
 * switches for the chart groups. OnViewCreated reads theme colors. SetupViewAndBind collects the
 * switches and runs ApplyBindings once the view model reports it is initialized. ApplyBindings
 * builds the InWorkoutLineChart, styles it, assigns scalers and binds every series, current value,
 * axis bound and heart-rate zone property. HRZones and ShowZoneLines add or remove zone limit
 * lines on the right axis, MadeActive and MadeInactive switch chart invalidation on and off, and
 * CleanUp releases the subscriptions, zone lines and chart.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Extensions.Android;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Renderer;
using MikePhil.Charting.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Platform;
using Shire.Android;
using Shire.Core.Extensions;
using Shire.Core.Util;
using Splat;
using Wolf.Android.Controls;
using Wolf.Android.Views.InWorkout.Header.Pages;
using Wolf.Core.Controls;
using Wolf.Core.EventArguments;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Wolf.Core.ViewModels.InWorkout.Hud;
using Wolf.Core.Services.Charts;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using BackgroundLimitLine = Shire.Android.Controls.Charts.BackgroundLimitLine;
using ChartMetric = Shire.Android.Controls.Charts.ChartMetric;
using Stroke = Shire.Android.Controls.Charts.StrokeCapJoinLineChartRenderer;
using XAxisValueFormatter = Shire.Android.Controls.Charts.XAxisValueFormatter;

namespace Wolf.Android.Views.InWorkout.Hud
{
    /// <summary>
    /// The view model type parameter gives ViewModel its typed access to ChartData, the scalers and
    /// the heart-rate zone data used throughout the binding code.
    /// </summary>
    public class InWorkoutChartsHudView : BaseHudView<InWorkoutChartsHudViewModel>
    {
        /// <summary>
        /// Created by AddHeaderFragment during ApplyBindings; until then it is null and
        /// HandleTouchedInHeader returns false.
        /// </summary>
        Wolf.Android.Views.InWorkout.Header.Pages.StatsHeaderPageView statsView;
        /// <summary>
        /// Holds the six group switches in layout order. ApplyBindings indexes it by group
        /// position, so a ChartData with more than six groups would throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        readonly List<FenrevioSwitch> switches = new List<FenrevioSwitch>();
        /// <summary>
        /// Starts as true, so OnHRZonesUpdated adds the zone lines straight away unless
        /// ShowZoneLines has already been set to false.
        /// </summary>
        bool _showZoneLines = true;
        InWorkoutLineChart chartController;
        
        /// <summary>
        /// Collects the subscription handles made in SetupSwitch. CleanUp disposes them and sets
        /// the list to null, so SetupSwitch must not run again after CleanUp.
        /// </summary>
        List<IDisposable> Observables = new List<IDisposable>();
        /// <summary>
        /// Null until HRZones is first set. The built lines are kept here so they can be removed or
        /// added again without rebuilding them.
        /// </summary>
        List<BackgroundLimitLine> zoneLines;

        public override Wolf.Core.ViewModels.InWorkout.Header.Pages.InWorkoutHeaderHudType PageType
        {
            get
            {
                return Wolf.Core.ViewModels.InWorkout.Header.Pages.InWorkoutHeaderHudType.Charts;
            }
        }

        /// <summary>
        /// Passes through to the chart; it reads as false and ignores writes while no chart exists.
        /// </summary>
        public bool ShouldBeInvalidatingChart
        {
            get
            {
                return chartController?.ShouldBeInvalidatingChart ?? false;
            }
            set
            {
                if (chartController != null)
                {
                    chartController.ShouldBeInvalidatingChart = value;
                }
            }
        }

        protected override int LayoutId => Resource.Layout.in_workout_charts_hud_view;

        protected override int? viewStubId => Resource.Id.hud_header_stub;

        /// <summary>
        /// The getter needs chartController to exist. The setter only acts on true, enabling labels
        /// from the current last label and the view model's formatter, and setting false does
        /// nothing.
        /// </summary>
        public bool AddLabelsEnabled
        {
            get
            {
                return chartController.AddLabelsEnabled;
            }
            set
            {
                if (value)
                {
                    chartController.EnableAddLabels(ViewModel.ChartData.LastLabel, ViewModel.XAxisFormatter);
                }
            }
        }

        public bool ShowZoneLines
        {
            get
            {
                return _showZoneLines;
            }
            set
            {
                // Lines are only added or removed on a real change and once zone lines exist.
                // Otherwise the flag is just stored, and OnHRZonesUpdated reads it when it later
                // builds the lines.
                if (value != _showZoneLines && zoneLines != null)
                {
                    if (value)
                    {
                        foreach (var line in zoneLines)
                        {
                            chartController.AddLimitLine(YAxis.AxisDependency.Right, line);
                        }
                    }
                    else
                    {
                        foreach (var line in zoneLines)
                        {
                            chartController.RemoveLimitLine(YAxis.AxisDependency.Right, line);
                        }
                    }
                }

                // Stored in every case, so a value set before zones arrive still decides whether
                // the first lines are shown.
                _showZoneLines = value;
            }
        }

        private global::Android.Graphics.Color inWorkoutChartHudTextColor;
        private global::Android.Graphics.Color inWorkoutChartAxisColor;
        private global::Android.Graphics.Color inWorkoutChartHudLimitColor;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Reads the InWorkoutChartsHud styleable attributes from the activity theme; the
            // result is null when no Activity is attached.
            TypedArray obtainStyledAttributes = Activity?.ObtainStyledAttributes((int[])Resource.Styleable.InWorkoutChartsHud);
            if(obtainStyledAttributes != null)
            {
                // Each color falls back to its color resource when the theme does not define the
                // attribute.
                inWorkoutChartHudTextColor = obtainStyledAttributes.GetColor(Resource.Styleable.InWorkoutChartsHud_inWorkoutChartHudTextColor, Activity.GetColorCompat(Resource.Color.IwChartHudTextColor));
                inWorkoutChartAxisColor = obtainStyledAttributes.GetColor(Resource.Styleable.InWorkoutChartsHud_inWorkoutChartAxisColor, Activity.GetColorCompat(Resource.Color.IwChartAxisColorIosHack));
                inWorkoutChartHudLimitColor = obtainStyledAttributes.GetColor(Resource.Styleable.InWorkoutChartsHud_inWorkoutChartHudLimitColor, Activity.GetColorCompat(Resource.Color.IwChartHudLimitColor));
                // The TypedArray is returned to the system only after all three colors have been
                // read from it.
                obtainStyledAttributes.Recycle();
            } else
            {
                // With no Activity the colors fall back to black for text and axis and to
                // transparent for the limit color.
                inWorkoutChartHudTextColor = Activity?.GetColorCompat(Resource.Color.IwChartHudTextColor) ?? Color.Black;
                inWorkoutChartAxisColor = Activity?.GetColorCompat(Resource.Color.IwChartAxisColorIosHack) ?? Color.Black;
                inWorkoutChartHudLimitColor = Activity?.GetColorCompat(Resource.Color.IwChartHudLimitColor) ?? Color.Transparent;
            }
            
        }

        private IReadOnlyList<UserHeartRateZone> _hrZones;

        /// <summary>
        /// Setting this rebuilds the zone lines at once. The setter needs a non-null list and, for
        /// a non-empty list, an existing chartController, which the binding in ApplyBindings
        /// provides.
        /// </summary>
        public IReadOnlyList<UserHeartRateZone> HRZones
        {
            get
            {
                return _hrZones;
            }
            set
            {
                _hrZones = value;
                OnHRZonesUpdated(_hrZones);
            }
        }

        /// <summary>
        /// The getter always returns (0, 0). Only the setter matters: for example (60, 190) sets
        /// the right axis to span 60 to 190.
        /// </summary>
        public (int, int) HRBounds
        {
            get
            {
                return (0, 0);
            }

            set
            {
                chartController.RightAxisMin = value.Item1;
                chartController.RightAxisMax = value.Item2;
            }
        }

        protected override void SetupViewAndBind()
        {
            
            // The order of these lookups decides which switch serves which group index in
            // ApplyBindings.
            switches.Add(View.FindViewById<FenrevioSwitch>(Resource.Id.charts_switch_1));
            switches.Add(View.FindViewById<FenrevioSwitch>(Resource.Id.charts_switch_2));
            switches.Add(View.FindViewById<FenrevioSwitch>(Resource.Id.charts_switch_3));
            switches.Add(View.FindViewById<FenrevioSwitch>(Resource.Id.charts_switch_4));
            switches.Add(View.FindViewById<FenrevioSwitch>(Resource.Id.charts_switch_5));
            switches.Add(View.FindViewById<FenrevioSwitch>(Resource.Id.charts_switch_6));
            // Stays in its layout visibility unless the heart-rate zone feature turns it visible
            // in ApplyBindings.
            predictedHRswitch = View.FindViewById<FenrevioSwitch>(Resource.Id.charts_hr_prediciton);

            // Binds now if the view model is ready. Otherwise it waits for the Changed event, and
            // ApplyBindings then removes that handler so it runs only once.
            if(ViewModel.ViewModelInitialized.Value)
            {
                ApplyBindings();
            } else
            {
                ViewModel.ViewModelInitialized.Changed += ApplyBindings;                
            }
        }

        protected override void CleanUp()
        {
            // Drops the pending handler in case the view model never became initialized.
            if (this.ViewModel?.ViewModelInitialized != null)
            {
                this.ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
            }
            // Disposes each zone line before the list is dropped, so a later HRZones update starts
            // from nothing.
            zoneLines?.ClearWithDisposal(obj => obj?.DisposeSafe());
            zoneLines = null;
            if (Observables != null)
            {
                foreach (var observable in Observables)
                {
                    observable.Dispose();
                }

                Observables.Clear();
                Observables = null;
            }
            // Clearing the custom style actions first drops the callbacks set in StyleChart, which
            // capture this view and its ViewModel, before the chart itself is disposed.
            if(chartController != null)
            {
                chartController.ClearCustomStyleActions();
                chartController.Dispose();
                chartController = null;
            }
            
        }

        /// <summary>
        /// The optional parameters let the same method serve as the Changed event handler and as a
        /// direct call.
        /// </summary>
        void ApplyBindings(object sender = null, EventArgs e = null)
        {
            // Unsubscribing first makes the deferred path run only once, and it does no harm when
            // no handler was attached.
            ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
            FrameLayout chartContainer = View.FindViewById<FrameLayout>(Resource.Id.chart_container);

            AddHeaderFragment();

            //Setup the chart
            chartController = new InWorkoutLineChart(Activity);
            // Touch and scaling are turned off, so the chart only displays data.
            chartController.LineChart.SetTouchEnabled(false);
            chartController.LineChart.SetScaleEnabled(false);
            chartContainer.AddView(chartController.LineChart);
            // StyleChart has to run before the bindings below, because it creates
            // chartController.XAxisFormatter, which the IsMetric binding targets.
            StyleChart();
            // Metric scalers use indices 0 to 9 for Metric1 to Metric10, and current-value scalers
            // use 0 to 5 for CurrentMetric to CurrentMetric6.
            chartController.Metric1.Scaler = ViewModel.ScalerForMetric(0);
            chartController.Metric2.Scaler = ViewModel.ScalerForMetric(1);
            chartController.Metric3.Scaler = ViewModel.ScalerForMetric(2);
            chartController.Metric4.Scaler = ViewModel.ScalerForMetric(3);
            chartController.Metric5.Scaler = ViewModel.ScalerForMetric(4);
            chartController.Metric6.Scaler = ViewModel.ScalerForMetric(5);
            chartController.Metric7.Scaler = ViewModel.ScalerForMetric(6);
            chartController.Metric8.Scaler = ViewModel.ScalerForMetric(7);
            chartController.Metric9.Scaler = ViewModel.ScalerForMetric(8);
            chartController.Metric10.Scaler = ViewModel.ScalerForMetric(9);
            chartController.CurrentMetric.Scaler = ViewModel.ScaleForCurrent(0);
            chartController.CurrentMetric2.Scaler = ViewModel.ScaleForCurrent(1);
            chartController.CurrentMetric3.Scaler = ViewModel.ScaleForCurrent(2);
            chartController.CurrentMetric4.Scaler = ViewModel.ScaleForCurrent(3);
            chartController.CurrentMetric5.Scaler = ViewModel.ScaleForCurrent(4);
            chartController.CurrentMetric6.Scaler = ViewModel.ScaleForCurrent(5);
            // Only the first two metrics get a ReconstructOnUnitChange setting; the others keep
            // the chart's default.
            chartController.Metric1.ReconstructOnUnitChange = ViewModel.ShouldReconstructMetric(0);
            chartController.Metric2.ReconstructOnUnitChange = ViewModel.ShouldReconstructMetric(1);
            // The bindings gathered in this set take effect only when Apply is called below.
            var set = this.CreateBindingSet<InWorkoutChartsHudView, InWorkoutChartsHudViewModel>();
            set.Bind(chartController.Metric1).For(x => x.Metric).To(vm => vm.ChartData.Metric1);
            set.Bind(chartController.Metric2).For(x => x.Metric).To(vm => vm.ChartData.Metric2);
            set.Bind(chartController.Metric3).For(x => x.Metric).To(vm => vm.ChartData.Metric3);
            set.Bind(chartController.Metric4).For(x => x.Metric).To(vm => vm.ChartData.Metric4);
            set.Bind(chartController.Metric5).For(x => x.Metric).To(vm => vm.ChartData.Metric5);
            set.Bind(chartController.Metric6).For(x => x.Metric).To(vm => vm.ChartData.Metric6);
            set.Bind(chartController.Metric7).For(x => x.Metric).To(vm => vm.ChartData.Metric7);
            set.Bind(chartController.Metric8).For(x => x.Metric).To(vm => vm.ChartData.Metric8);
            set.Bind(chartController.Metric9).For(x => x.Metric).To(vm => vm.ChartData.Metric9);
            if(ViewModel.IsHeartRateZoneFeatureEnabled)
            {
                set.Bind(chartController.Metric10).For(x => x.Metric).To(vm => vm.HRPredictedModel.ChartData);
            }
            
            set.Bind(chartController).For(x => x.Current1).To(vm => vm.ChartData.Current1);
            set.Bind(chartController).For(x => x.Current2).To(vm => vm.ChartData.Current2);
            set.Bind(chartController).For(x => x.Current3).To(vm => vm.ChartData.Current3);
            set.Bind(chartController).For(x => x.Current4).To(vm => vm.ChartData.Current4);
            set.Bind(chartController).For(x => x.Current5).To(vm => vm.ChartData.Current5);
            set.Bind(chartController).For(x => x.Current6).To(vm => vm.ChartData.Current6);
            set.Bind(chartController.CurrentMetric).For(x => x.ShowMetric).To(vm => vm.ChartData.Current1Enabled);
            set.Bind(chartController.CurrentMetric2).For(x => x.ShowMetric).To(vm => vm.ChartData.Current2Enabled);
            set.Bind(chartController.CurrentMetric3).For(x => x.ShowMetric).To(vm => vm.ChartData.Current3Enabled);
            set.Bind(chartController.CurrentMetric4).For(x => x.ShowMetric).To(vm => vm.ChartData.Current4Enabled);
            set.Bind(chartController.CurrentMetric5).For(x => x.ShowMetric).To(vm => vm.ChartData.Current5Enabled);
            set.Bind(chartController.CurrentMetric6).For(x => x.ShowMetric).To(vm => vm.ChartData.Current6Enabled);
            // The x axis stretches to the workout's target value.
            set.Bind(chartController).For(x => x.MaxXValue).To(vm => vm.ChartData.TargetValue);
            set.Bind(chartController.XAxisFormatter).For(x => x.IsMetric).To(vm => vm.IsMetric);
            // Goes through the ShowZoneLines setter, so a change in the view model adds or removes
            // the zone lines.
            set.Bind(this).For(x => x.ShowZoneLines).To(vm => vm.ShowHRZoneLabels);
            set.Bind(chartController).For(x => x.LeftAxisMax).To(vm => vm.LeftMax);
            set.Bind(chartController).For(x => x.LeftAxisMin).To(vm => vm.LeftMin);
            // HRBounds and HRZones bind to this view's setters, which use chartController, so
            // these bindings must be made after the chart exists.
            set.Bind(this).For(x => x.HRBounds).To(vm => vm.HRBounds);
            set.Bind(this).For(x => x.HRZones).To(vm => vm.HRZones);

            // One switch is shown for each group, and switches beyond the group count keep their
            // layout visibility.
            for (int i = 0; i < ViewModel.ChartData.Groups.Count; i++)
            {
                switches[i].Visibility = global::Android.Views.ViewStates.Visible;
                // Wires the switch's label, track colors and toggle command from the group at the
                // same index.
                SetupSwitch(switches[i], ViewModel.ChartData.Groups[i].ToggleGroup, ViewModel.ChartData.Groups[i].DisplayName(), ViewModel.ChartData.Groups[i].GroupColor);
                set.Bind(switches[i]).For(x => x.Checked).To(vm => vm.ChartData.Groups[i].GroupEnabled);
            }

            set.Bind(chartController.Metric1).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric1Enabled);
            set.Bind(chartController.Metric2).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric2Enabled);
            set.Bind(chartController.Metric3).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric3Enabled);
            set.Bind(chartController.Metric4).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric4Enabled);
            set.Bind(chartController.Metric5).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric5Enabled);
            set.Bind(chartController.Metric6).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric6Enabled);
            set.Bind(chartController.Metric7).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric7Enabled);
            set.Bind(chartController.Metric8).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric8Enabled);
            set.Bind(chartController.Metric9).For(x => x.ShowMetric).To(vm => vm.ChartData.Metric9Enabled);
            if (ViewModel.IsHeartRateZoneFeatureEnabled)
            {
                set.Bind(chartController.Metric10).For(x => x.ShowMetric).To(vm => vm.ChartData.HRPredictedModelEnabled);
            }
            set.Bind(chartController).For(x => x.IsChartInitialized).To(vm => vm.ChartData.DataInitialized);

            set.Bind(this).For(x => x.AddLabelsEnabled).To(vm => vm.ChartData.EnableAddLabels);

            if (ViewModel.IsHeartRateZoneFeatureEnabled)
            {
                set.Bind(chartController.Metric10).For(x => x.Metric).To(vm => vm.HRPredictedModel.ChartData);
                set.Bind(chartController.Metric10).For(x => x.ShowMetric).To(vm => vm.ChartData.HRPredictedModelEnabled);
                predictedHRswitch.Visibility = global::Android.Views.ViewStates.Visible;
                SetupSwitch(predictedHRswitch, ViewModel.ChartData.PredictedHRGroup.ToggleGroup, ViewModel.ChartData.PredictedHRGroup.DisplayName(), ViewModel.ChartData.PredictedHRGroup.GroupColor);
                set.Bind(predictedHRswitch).For(x => x.Checked).To(vm => vm.ChartData.PredictedHRGroup.GroupEnabled);
            }

            set.Apply();

            // Runs after Apply, so groups that start disabled are switched off through the live
            // bindings and their switches show as off.
            foreach (var item in ViewModel.ChartData.Groups)
            {
                if (ViewModel.ChartData.IsInitiallyDisabled(item))
                {
                    item.GroupEnabled.Value = false;
                }
            }
        }

        /// <summary>
        /// Resolves the group color for the current theme, falling back to black when the view
        /// model, its chart data or the color is missing.
        /// </summary>
        global::Android.Graphics.Color GetTintForMetric(ChartGroupType chartGroup)
        {
            return ViewModel?.ChartData?.GetColorForChartGroup(chartGroup, ViewModel.CurrentTheme)?.ToNative() ?? Color.Black;
        }

        /// <summary>
        /// Header taps go to the stats header view; the result is false before it has been created.
        /// </summary>
        public override bool HandleTouchedInHeader(global::Android.Views.MotionEvent start, global::Android.Views.MotionEvent end)
        {
            return statsView?.EvaluateClick(start, end) ?? false;
        }

        void AddHeaderFragment()
        {
            // Looks up the StatsHeaderPageView type by its full name in the assembly that defines
            // BaseFragment and creates it with Activator. The as cast gives null if the type does
            // not match.
            var type = typeof(BaseFragment).Assembly.GetType(typeof(Wolf.Android.Views.InWorkout.Header.Pages.StatsHeaderPageView).FullName);
            statsView = Activator.CreateInstance(type) as Wolf.Android.Views.InWorkout.Header.Pages.StatsHeaderPageView;
            // Builds the header view model through the MvvmCross IoC container, so its constructor
            // dependencies are filled in.
            statsView.ViewModel = (Wolf.Core.ViewModels.InWorkout.Header.Pages.StatsHeaderPageViewModel)Mvx.IocConstruct(typeof(Wolf.Core.ViewModels.InWorkout.Header.Pages.StatsHeaderPageViewModel));

            // Puts the header fragment into the container view. Commit schedules the transaction
            // instead of running it at once.
            var transaction = ChildFragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.container, statsView);
            transaction.Commit();
        }

        void SetupSwitch(FenrevioSwitch toggle, ICommand toggleCommand, string text, SplatColor color)
        {
            toggle.Text = text;
            toggle.TrackTintMode = PorterDuff.Mode.SrcIn;
            // The checked state comes first because the empty state set matches any state. Checked
            // switches take the group color, and all others take a fixed grey.
            int[] onState = new int[] {global::Android.Resource.Attribute.StateChecked};
            int[] offState = new int[0];

            var stateList = new global::Android.Content.Res.ColorStateList(new int[][] {onState, offState}, new int[] {color.ToNative().ToArgb(), HexColorCache.Get("DFE2E4").ToNative().ToArgb()});

            toggle.TrackTintList = stateList;
            // Each checked change runs the group's toggle command with the new checked value and
            // true.
            var observable = Observable.FromEventPattern<EventHandler<CompoundButton.CheckedChangeEventArgs>, CompoundButton.CheckedChangeEventArgs>(h => toggle.CheckedChange += h,
                h => toggle.CheckedChange -= h)
                .Subscribe(e =>
                    toggleCommand.Execute(
                        new ToggleViewToggledEventArgs(e.EventArgs.IsChecked, true)));
           
            // The subscription is kept so CleanUp can dispose it.
            Observables.Add(observable);
        }

        void StyleChart()
        {
            ViewPortHandler viewPortHandler = chartController.LineChart.ViewPortHandler;
            YAxis rightAxis = chartController.LineChart.AxisRight;
            Transformer transformer = chartController.LineChart.RendererRightYAxis.Transformer;
            var animator = chartController.LineChart.Animator;
            // Replaces the right axis renderer with one that draws heart-rate zone backgrounds. It
            // reuses the chart's viewport and transformer so it maps values like the default
            // renderer, and it gets the view model's HrMax.
            chartController.LineChart.RendererRightYAxis = new BackgroundHeartRateZonesYAxisRenderer(viewPortHandler, rightAxis, transformer, ViewModel.HrMax);
            // Swaps in the stroke cap and join line renderer, built on the chart's existing
            // animator and viewport.
            chartController.LineChart.Renderer = new Stroke(chartController.LineChart, animator, viewPortHandler);
            // Wraps the view model's x formatter. Later bindings set IsMetric on this instance.
            chartController.XAxisFormatter = new XAxisValueFormatter(ViewModel.XAxisFormatter);
            chartController.ShowLeftAxis = true;
            chartController.ShowRightAxis = true;

            //Render the axes lines.
            chartController.LineChart.AxisLeft.AxisLineColor = inWorkoutChartAxisColor;
            // Both axis lines use the theme axis color read in OnViewCreated, so that color has to
            // be loaded before this runs.
            chartController.LineChart.AxisLeft.AxisLineWidth = 1;
            chartController.LineChart.AxisLeft.SetDrawAxisLine(true);
            chartController.LineChart.AxisRight.AxisLineColor = inWorkoutChartAxisColor;
            chartController.LineChart.AxisRight.AxisLineWidth = 1;
            chartController.LineChart.AxisRight.SetDrawAxisLine(true);
            chartController.CurrentLimitLineColor = Colors.NamedBFBFC0.ToNative();

            // Style callbacks are stored here and run later, so the indices 0 to 8 pick the view
            // model's MetricModels entries at the time each series is styled.
            ConfigureMetricStyle(chartController.Metric1, chartController, 0);
            ConfigureMetricStyle(chartController.Metric2, chartController, 1);
            ConfigureMetricStyle(chartController.Metric3, chartController, 2);
            ConfigureMetricStyle(chartController.Metric4, chartController, 3);
            ConfigureMetricStyle(chartController.Metric5, chartController, 4);
            ConfigureMetricStyle(chartController.Metric6, chartController, 5);
            ConfigureMetricStyle(chartController.Metric7, chartController, 6);
            ConfigureMetricStyle(chartController.Metric8, chartController, 7);
            ConfigureMetricStyle(chartController.Metric9, chartController, 8);
            if (ViewModel.IsHeartRateZoneFeatureEnabled)
            {
                ConfigureMetricStyle(chartController.Metric10, chartController, 9);
            }
            // Current-value series get their own style callbacks, indexed 0 to 5 into
            // CurrentMetrics.
            ConfigureCurrentStyle(chartController.CurrentMetric, chartController, 0);
            ConfigureCurrentStyle(chartController.CurrentMetric2, chartController, 1);
            ConfigureCurrentStyle(chartController.CurrentMetric3, chartController, 2);
            ConfigureCurrentStyle(chartController.CurrentMetric4, chartController, 3);
            ConfigureCurrentStyle(chartController.CurrentMetric5, chartController, 4);
            ConfigureCurrentStyle(chartController.CurrentMetric6, chartController, 5);

            // Sets which y axis each metric plots against. Metric10 is not set here and gets its
            // axis in the heart-rate block below.
            ConfigureMetricAxis(chartController.Metric1, chartController, 0);
            ConfigureMetricAxis(chartController.Metric2, chartController, 1);
            ConfigureMetricAxis(chartController.Metric3, chartController, 2);
            ConfigureMetricAxis(chartController.Metric4, chartController, 3);
            ConfigureMetricAxis(chartController.Metric5, chartController, 4);
            ConfigureMetricAxis(chartController.Metric6, chartController, 5);
            ConfigureMetricAxis(chartController.Metric7, chartController, 6);
            ConfigureMetricAxis(chartController.Metric8, chartController, 7);
            ConfigureMetricAxis(chartController.Metric9, chartController, 8);

            ConfigureCurrentAxis(chartController.CurrentMetric, chartController, 0);
            ConfigureCurrentAxis(chartController.CurrentMetric2, chartController, 1);
            ConfigureCurrentAxis(chartController.CurrentMetric3, chartController, 2);
            ConfigureCurrentAxis(chartController.CurrentMetric4, chartController, 3);
            ConfigureCurrentAxis(chartController.CurrentMetric5, chartController, 4);
            ConfigureCurrentAxis(chartController.CurrentMetric6, chartController, 5);

            chartController.LineChart.ExtraBottomOffset = 4;
            // Left, right and x axis labels all use the theme text color.
            chartController.StyleAxisLabels(chartController.LineChart.AxisLeft, inWorkoutChartHudTextColor);
            chartController.StyleAxisLabels(chartController.LineChart.AxisRight, inWorkoutChartHudTextColor);
            chartController.StyleAxisLabels(chartController.LineChart.XAxis, inWorkoutChartHudTextColor);

            if (ViewModel.IsHeartRateZoneFeatureEnabled)
            {
                ConfigureMetricStyle(chartController.Metric10, chartController, 9);

                // This replaces the callback set just above, so Metric10 is styled from
                // HRPredictedModel.DataConfig instead of MetricModels[9].
                chartController.Metric10.CustomStyleMetric = (lineSet) => chartController.StyleMetric(lineSet, ViewModel.HRPredictedModel.DataConfig);
                chartController.Metric10.Axis = chartController.GetMetricAxis(!ViewModel.HRPredictedModel.DataConfig.IsLeftAxis);
            }
        }

        /// <summary>
        /// The lambda reads MetricModels[index] each time it runs, so it uses whichever model is
        /// current then. A null model passes a null config to StyleMetric.
        /// </summary>
        void ConfigureMetricStyle(ChartMetric metric, InWorkoutLineChart chart, int index)
        {
            metric.CustomStyleMetric = (lineSet) => chartController.StyleMetric(lineSet, ViewModel.ChartData.MetricModels[index]?.DataConfig);
        }

        void ConfigureCurrentStyle(ChartMetric metric, InWorkoutLineChart chart, int index)
        {
            // Same lazy pattern for current values, styled through the chart passed in with the
            // CurrentMetrics entry at index.
            metric.CustomStyleMetric = (lineSet) => chart.StyleCurrentValue(lineSet, ViewModel.ChartData.CurrentMetrics[index]?.DataConfig);
        }

        void ConfigureMetricAxis(ChartMetric metric, InWorkoutLineChart chart, int index)
        {
            // A null model defaults to the left axis. The null check covers only the model, not
            // its DataConfig.
            metric.Axis = chart.GetMetricAxis(ViewModel.ChartData.MetricModels[index]?.DataConfig.IsLeftAxis ?? true);
        }

        void ConfigureCurrentAxis(ChartMetric metric, InWorkoutLineChart chart, int index)
        {
            metric.Axis = chart.GetMetricAxis(ViewModel.ChartData.CurrentMetrics[index]?.DataConfig.IsLeftAxis ?? true);
        }

        /// <summary>
        /// Removes the previous zone lines from the right axis, builds one new line per zone, and
        /// adds them only when zone lines are shown.
        /// </summary>
        void OnHRZonesUpdated(IReadOnlyList<UserHeartRateZone> zones)
        {
            zoneLines?.ForEach(
                x => chartController.RemoveLimitLine(YAxis.AxisDependency.Right, x)
            );
            zoneLines = new List<BackgroundLimitLine>();
            foreach (UserHeartRateZone zone in zones)
            {
                // The zone number is formatted into the localized zone label and upper-cased with
                // invariant culture.
                string label = string.Format(AppStrings.zone_num, zone.ZoneNumber).ToUpperInvariant();
                BackgroundLimitLine zoneLine = new BackgroundLimitLine((float) zone.MinBpm, label)
                {
                    LineColor = zones.GetPosition(zone) % 2 == 1
                        ? Color.Transparent
                        : inWorkoutChartHudLimitColor,
                    BackgroundColor = zone.GetColorForTargetWidget().ToNative(),
                    TextColor = Color.White,
                    Typeface = FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.AudiRegular),
                    TextSize = Resources.GetInteger(Resource.Integer.in_workout_data_hud_architecture_text_size),
                    PaddingVertical = Resources.GetInteger(Resource.Integer.y_hr_zones_padding_vertical),
                    PaddingHorizontal = Resources.GetInteger(Resource.Integer.y_hr_zones_padding_horizontal),
                    LineWidth = 2
                };

                zoneLines.Add(zoneLine);
            }
            // When hidden, the lines are still built and kept so the ShowZoneLines setter can add
            // them later.
            if (_showZoneLines)
            {
                zoneLines?.ForEach(x => chartController.AddLimitLine(YAxis.AxisDependency.Right, x));
            }
        }

        /// <summary>
        /// The predicted heart-rate switch is handled apart from the group switches and is only
        /// wired up when the heart-rate zone feature is on.
        /// </summary>
        FenrevioSwitch predictedHRswitch;

        public void ForceUpdateChart()
        {
            if (chartController != null)
            {
                // The controller is copied to a local so the background task keeps its reference
                // even if CleanUp sets the field to null meanwhile.
                var controller = chartController;
                // ApplyChangesAndUpdate runs on the thread pool, and the task is not awaited, so
                // the caller returns at once.
                Task.Run(async () =>
                {
                    await controller.ApplyChangesAndUpdate().ConfigureAwait(false);
                });
            }
        }

        protected override void MadeInactive()
        {
            base.MadeInactive();
            // Stops chart invalidation while the page is not active.
            ShouldBeInvalidatingChart = false;
        }

        protected override void MadeActive()
        {
            base.MadeActive();
            // Turns invalidation back on before forcing an update, so the refreshed data is
            // redrawn.
            ShouldBeInvalidatingChart = true;
            ForceUpdateChart();
        }
    }
}
