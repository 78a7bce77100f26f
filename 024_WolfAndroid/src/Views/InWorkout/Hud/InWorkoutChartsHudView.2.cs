/*
 * Builds the in-workout charts HUD page: a line chart with up to eight history series and six
 * current-value series, a legend, heart-rate zone lines, metric group toggles and a stats header
 * fragment. OnViewCreated collects the toggles, then runs ApplyBindings at once or when the view
 * model reports it is initialized. ApplyBindings creates and styles the chart, builds the zone
 * lines, then binds chart, legend and toggles to the view model's ChartData in one binding set.
 * The switch subscriptions, zone lines and chart are owned by this view and released in CleanUp.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using Java.Lang;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Renderer;
using MikePhil.Charting.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android;
using Shire.Android.Controls.Charts;
using Wolf.Android.Controls;
using Wolf.Android.Views.InWorkout.Header.Pages;
using Wolf.Core;
using Wolf.Core.Controls;
using Wolf.Core.Models;
using Wolf.Core.ViewModels.InWorkout.HUD;

using Wolf.Android.Converters.InWorkout;
namespace Wolf.Android.Views.InWorkout.HUD
{
    /// <summary>
    /// A HUD page whose chart and bindings are only created after the view model is initialized, so
    /// chartController, zoneLines and statsView stay null until ApplyBindings has run.
    /// </summary>
    public class InWorkoutChartsHudView : BaseHudView<InWorkoutChartsHudViewModel>
    {
        StatsHeaderPageView statsView;
        InWorkoutLineChart   chartController;
        /// <summary>
        /// One limit line per heart-rate zone, built by GenerateZoneLines before ShowZoneLines is
        /// bound, because the setter iterates this list.
        /// </summary>
        List<BackgroundLimitLine> zoneLines;
        /// <summary>
        /// Subscriptions to switch CheckedChange events, disposed in CleanUp to detach the
        /// handlers.
        /// </summary>
        List<IDisposable>    Observables    = new List<IDisposable>();
        /// <summary>
        /// Toggles in a fixed order; the position in this list is matched to the group index in
        /// ApplyBindings.
        /// </summary>
        List<FenrevioSwitch>     switches       = new List<FenrevioSwitch>();
        bool                 _showZoneLines = false;
        public override Wolf.Core.ViewModels.InWorkout.Header.Pages.InWorkoutHeaderHudType PageType => Wolf.Core.ViewModels.InWorkout.Header.Pages.InWorkoutHeaderHudType.Charts;
        protected override int LayoutId => Resource.Layout.InWorkoutHud_Charts;
        /// <summary>
        /// Bound to ChartData.EnableAddLabels; the getter reads the chart directly, so it needs
        /// chartController to exist.
        /// </summary>
        public bool AddLabelsEnabled
        {
            get => chartController.AddLabelsEnabled;
            set
            {
                // Only a true value reaches the chart, passing the last label and the x-axis
                // formatter; a false value makes no call.
                if( value )
                    chartController.EnableAddLabels( ViewModel.ChartData.LastLabel, ViewModel.XAxisFormatter );
            }
        }
        /// <summary>
        /// Bound to ChartData.HeartRateEnabled; true adds every zone line to the right axis and
        /// false removes them. With no HR zones both branches do nothing.
        /// </summary>
        public bool ShowZoneLines {
            get => _showZoneLines;
            set {
                if( value ) {
                    foreach( var zone in zoneLines )
                        chartController.AddLimitLine( YAxis.AxisDependency.Right, zone );
                } else {
                    foreach( var zone in zoneLines )
                        chartController.RemoveLimitLine( YAxis.AxisDependency.Right, zone );
                }
            }
        }

        /// <summary>
        /// Gathers the six toggles, then defers all chart and binding work until the view model is
        /// ready.
        /// </summary>
        public override void OnViewCreated (View view, Bundle savedInstanceState) {
            base.OnViewCreated (view, savedInstanceState);
            // Order matters: switches[0] serves Groups[0], switches[1] serves Groups[1], and so
            // on.
            switches.Add (View.FindViewById<FenrevioSwitch> (Resource.Id.SpeedToggle));
            switches.Add (View.FindViewById<FenrevioSwitch> (Resource.Id.RPMToggle));
            switches.Add (View.FindViewById<FenrevioSwitch> (Resource.Id.ResistanceToggle));
            switches.Add (View.FindViewById<FenrevioSwitch> (Resource.Id.GearToggle));
            switches.Add (View.FindViewById<FenrevioSwitch> (Resource.Id.InclineToggle));
            switches.Add (View.FindViewById<FenrevioSwitch> (Resource.Id.FiveHundredSplitToggle));
			
            // If initialization already happened, bindings are applied now; otherwise
            // ApplyBindings waits for the Changed event and unhooks itself when it fires.
            if( ViewModel.ViewModelInitialized.Value )
                ApplyBindings();
            else
                ViewModel.ViewModelInitialized.Changed += ApplyBindings;
        }

        /// <summary>
        /// Each step checks for null, so this runs without error before ApplyBindings has created
        /// anything or when called a second time.
        /// </summary>
        protected override void CleanUp()
        {
            // Detaches the pending handler in case the view goes away before the view model ever
            // reported initialization.
            if (ViewModel?.ViewModelInitialized != null)
                ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
            if (zoneLines != null) {
                zoneLines.Clear ();
                zoneLines = null;
            }
            // Disposing each subscription removes its CheckedChange handler from the toggle, so
            // toggle events no longer execute group commands.
            if (Observables != null) {
                foreach (var observable in Observables)
                    observable.Dispose ();
                Observables.Clear ();
                Observables = null;
            }
            if (chartController != null) {
                // Drops the style lambdas set by ConfigureMetricStyle and ConfigureCurrentStyle,
                // which hold this view, before the chart is disposed.
                chartController.ClearCustomStyleActions ();
                chartController.Dispose ();
                chartController = null;
            }            
        }
		
        /// <summary>
        /// Signature matches the Changed event so it can serve as its handler; the defaults let
        /// OnViewCreated call it directly.
        /// </summary>
        void ApplyBindings(object sender = null, EventArgs e = null)
        {		
            // Unsubscribing first keeps a later Changed event from building a second chart and
            // binding set.
            ViewModel.ViewModelInitialized.Changed -= ApplyBindings;
			
            var chartContainerView = View.FindViewById<FrameLayout> (Resource.Id.hudChartContainerView);
			
            // The header fragment is created here so HandleTouchedInHeader has a stats view once
            // bindings exist.
            AddHeaderFragment ();
			
            chartController = new InWorkoutLineChart (Activity);
            // Touch and scaling are off, so the chart only displays data.
            chartController.LineChart.SetTouchEnabled (false);
            chartController.LineChart.SetScaleEnabled (false);
            chartContainerView.AddView (chartController.LineChart);
            // StyleChart must follow chart creation and precede the bindings, since it swaps
            // renderers and sets each series' axis and style lambdas that bound data will use.
            StyleChart ();
            // Zone lines must exist before the ShowZoneLines binding is applied, since that setter
            // iterates zoneLines.
            GenerateZoneLines ();
			
            //Sets the scaler for the metric
            chartController.Metric1.Scaler = ViewModel.ScalerForMetric ( 0 );		
            chartController.Metric2.Scaler = ViewModel.ScalerForMetric ( 1 );	
            chartController.Metric3.Scaler = ViewModel.ScalerForMetric ( 2 );		
            chartController.Metric4.Scaler = ViewModel.ScalerForMetric ( 3 );	
            chartController.Metric5.Scaler = ViewModel.ScalerForMetric ( 4 );		
            chartController.Metric6.Scaler = ViewModel.ScalerForMetric ( 5 );	
            chartController.Metric7.Scaler = ViewModel.ScalerForMetric ( 6 );		
            chartController.Metric8.Scaler = ViewModel.ScalerForMetric ( 7 );	
            chartController.CurrentMetric.Scaler = ViewModel.ScaleForCurrent ( 0 );
            chartController.CurrentMetric2.Scaler = ViewModel.ScaleForCurrent ( 1 );
            chartController.CurrentMetric3.Scaler = ViewModel.ScaleForCurrent ( 2 );
            chartController.CurrentMetric4.Scaler = ViewModel.ScaleForCurrent ( 3 );
            chartController.CurrentMetric5.Scaler = ViewModel.ScaleForCurrent ( 4 );
            chartController.CurrentMetric6.Scaler = ViewModel.ScaleForCurrent ( 5 );

            // Only the first two history series take a reconstruct-on-unit-change flag from the
            // view model.
            chartController.Metric1.ReconstructOnUnitChange = ViewModel.ShouldReconstructMetric(0);
            chartController.Metric2.ReconstructOnUnitChange = ViewModel.ShouldReconstructMetric(1);

            // All bindings below go into one set and take effect together at bindings.Apply.
            var bindings = this.CreateBindingSet<InWorkoutChartsHudView, InWorkoutChartsHudViewModel>();
			
            ConfigureLegend(bindings);

            // A single converter serves every switch; each binding passes its group's GroupType as
            // the parameter to pick the drawable.
            var converter = new ChartsHudSwitchConverter(Resource.Drawable.toggle_hud_speed_switch_resource);
            bindings.Bind (chartController.Metric1).For(x => x.Metric).To (vm => vm.ChartData.Metric1);
            bindings.Bind (chartController.Metric2).For(x => x.Metric).To (vm => vm.ChartData.Metric2);
            bindings.Bind (chartController.Metric3).For(x => x.Metric).To (vm => vm.ChartData.Metric3);
            bindings.Bind (chartController.Metric4).For(x => x.Metric).To (vm => vm.ChartData.Metric4);
            bindings.Bind (chartController.Metric5).For(x => x.Metric).To (vm => vm.ChartData.Metric5);
            bindings.Bind (chartController.Metric6).For(x => x.Metric).To (vm => vm.ChartData.Metric6);
            bindings.Bind (chartController.Metric7).For(x => x.Metric).To (vm => vm.ChartData.Metric7);
            bindings.Bind (chartController.Metric8).For(x => x.Metric).To (vm => vm.ChartData.Metric8);
            bindings.Bind (chartController)        .For(x => x.Current1).To (vm => vm.ChartData.Current1);
            bindings.Bind (chartController)        .For(x => x.Current2).To (vm => vm.ChartData.Current2);
            bindings.Bind (chartController)        .For(x => x.Current3).To (vm => vm.ChartData.Current3);
            bindings.Bind (chartController)        .For(x => x.Current4).To (vm => vm.ChartData.Current4);
            bindings.Bind (chartController)        .For(x => x.Current5).To (vm => vm.ChartData.Current5);
            bindings.Bind (chartController)        .For(x => x.Current6).To (vm => vm.ChartData.Current6);
            bindings.Bind (chartController.CurrentMetric)    .For(x => x.ShowMetric).To (vm => vm.ChartData.Current1Enabled);
            bindings.Bind (chartController.CurrentMetric2)   .For(x => x.ShowMetric).To (vm => vm.ChartData.Current2Enabled);
            bindings.Bind (chartController.CurrentMetric3)   .For(x => x.ShowMetric).To (vm => vm.ChartData.Current3Enabled);
            bindings.Bind (chartController.CurrentMetric4)   .For(x => x.ShowMetric).To (vm => vm.ChartData.Current4Enabled);
            bindings.Bind (chartController.CurrentMetric5)   .For(x => x.ShowMetric).To (vm => vm.ChartData.Current5Enabled);
            bindings.Bind (chartController.CurrentMetric6)   .For(x => x.ShowMetric).To (vm => vm.ChartData.Current6Enabled);
            bindings.Bind (chartController)        	 .For(x => x.MaxXValue)	.To (vm => vm.ChartData.TargetValue);
            bindings.Bind (chartController.XAxisFormatter)	 .For(x => x.IsMetric)	.To (vm => vm.IsMetric);
            // Binds this view rather than the chart, so zone lines are added or removed through
            // the ShowZoneLines setter.
            bindings.Bind (this)    					 .For(x => x.ShowZoneLines).To (vm => vm.ChartData.HeartRateEnabled);
            // Left axis limits come from LeftMax and LeftMin; right axis limits from the
            // heart-rate range, the same axis the zone lines sit on.
            bindings.Bind (chartController)        	 .For(x => x.LeftAxisMax)	.To (vm => vm.LeftMax);
            bindings.Bind (chartController)        	 .For(x => x.LeftAxisMin)	.To (vm => vm.LeftMin); 
            bindings.Bind (chartController)        	 .For(x => x.RightAxisMax)	.To (vm => vm.HeartRateMax);
            bindings.Bind (chartController)        	 .For(x => x.RightAxisMin)	.To (vm => vm.HeartRateMin);
            // One switch per chart group: it is made visible, labelled and wired to the group's
            // toggle command, then Checked and the switch drawable follow GroupEnabled.
            // Groups.Count must not exceed the six switches collected in OnViewCreated.
            for( int i = 0; i < ViewModel.ChartData.Groups.Count; i++) {
                switches[i].Visibility = ViewStates.Visible;
                SetupSwitch (switches[i], ViewModel.ChartData.Groups[i].ToggleGroup, ViewModel.ChartData.Groups[i].DisplayName());
                bindings.Bind (switches[i]).For(x => x.Checked).To (vm => vm.ChartData.Groups[i].GroupEnabled);
                // Binds by the target name "SwitchFromResource" as a string; the converter turns
                // GroupEnabled plus the GroupType into the switch's drawable.
                bindings.Bind (switches[i]).For("SwitchFromResource")
                    .To (vm => vm.ChartData.Groups[i].GroupEnabled)
                    .WithConversion(converter, ViewModel.ChartData.Groups[i].GroupType);
            }
			
            bindings.Bind (chartController.Metric1).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric1Enabled);
            bindings.Bind (chartController.Metric2).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric2Enabled);
            bindings.Bind (chartController.Metric3).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric3Enabled);
            bindings.Bind (chartController.Metric4).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric4Enabled);
            bindings.Bind (chartController.Metric5).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric5Enabled);
            bindings.Bind (chartController.Metric6).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric6Enabled);
            bindings.Bind (chartController.Metric7).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric7Enabled);
            bindings.Bind (chartController.Metric8).For(x => x.ShowMetric).To (vm => vm.ChartData.Metric8Enabled);
            // IsChartInitialized and AddLabelsEnabled are added to the set after every series
            // binding.
            bindings.Bind (chartController)        .For(x => x.IsChartInitialized).To (vm => vm.ChartData.DataInitialized);
            bindings.Bind (this)   .For(x => x.AddLabelsEnabled).To (vm => vm.ChartData.EnableAddLabels);
            // Apply pushes current view model values into every target once and keeps them updated
            // afterwards.
            bindings.Apply ();
        }

        /// <summary>
        /// Sets upper-cased legend texts and adds visibility bindings to the caller's set, so they
        /// take effect when that set is applied.
        /// </summary>
        public void ConfigureLegend(MvvmCross.Binding.BindingContext.MvxFluentBindingDescriptionSet<InWorkoutChartsHudView, InWorkoutChartsHudViewModel> bindingSet)
        {
            var speedLabel = View.FindViewById<TextView>(Resource.Id.speedLegendTextView);
            var cadenceLabel = View.FindViewById<TextView>(Resource.Id.cadenceLegendTextView);
            var resistLabel  = View.FindViewById<TextView>(Resource.Id.resistanceLegendTextView);
            var rpmResistanceLabel  = View.FindViewById<TextView>(Resource.Id.rpmResistanceLegendTextView);
            var inclineLabel = View.FindViewById<TextView>(Resource.Id.inclineLegendTextView);
            var hrLabel = View.FindViewById<TextView>(Resource.Id.hrLegendTextView);
            var fiveHundredLabel = View.FindViewById<TextView>(Resource.Id.fiveHundredLegendTextView);

            var speedColor = View.FindViewById<ImageView>(Resource.Id.speedLegendImageView);
            var cadenceColor = View.FindViewById<ImageView>(Resource.Id.cadenceLegendImageView);
            var resistColor = View.FindViewById<ImageView>(Resource.Id.resistanceLegendImageView);
            var rpmResistanceColor = View.FindViewById<ImageView>(Resource.Id.rpmResistanceLegendImageViewResistance);
            var inclineColor = View.FindViewById<ImageView>(Resource.Id.inclineLegendImageView);
            var hrColor = View.FindViewById<ImageView>(Resource.Id.hrLegendImageView);
            var fiveHundredColor = View.FindViewById<ImageView>(Resource.Id.fiveHundredLegendImageView);

            // ToUpper uses the current culture on the localized strings.
            speedLabel.Text = Wolf.Core.Resources.AppStrings.speed.ToUpper();
            cadenceLabel.Text = Wolf.Core.Resources.AppStrings.cadence.ToUpper();
            resistLabel.Text = Wolf.Core.Resources.AppStrings.resistance.ToUpper();
            // This label shows the resistance text but its visibility follows GearEnabled, as does
            // its colour swatch.
            rpmResistanceLabel.Text = Wolf.Core.Resources.AppStrings.resistance.ToUpper();
            inclineLabel.Text = Wolf.Core.Resources.AppStrings.incline.ToUpper();
            hrLabel.Text = Wolf.Core.Resources.AppStrings.heart_rate.ToUpper();
            fiveHundredLabel.Text = Wolf.Core.Resources.AppStrings.flipper_five_hundred_split.ToUpper();

            // Each text label and its colour swatch share one boolean flag, turned into a view
            // visibility by the converter registered as "Visibility".
            bindingSet.Bind(speedLabel).For(x => x.Visibility).To(vm => vm.ChartData.SpeedEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(cadenceLabel).For(x => x.Visibility).To(vm => vm.ChartData.RpmEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(resistLabel).For(x => x.Visibility).To(vm => vm.ChartData.ResistanceEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(rpmResistanceLabel).For(x => x.Visibility).To(vm => vm.ChartData.GearEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(inclineLabel).For(x => x.Visibility).To(vm => vm.ChartData.InclineEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(fiveHundredLabel).For(x => x.Visibility).To(vm => vm.ChartData.FiveHundredSplitEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(speedColor).For(x => x.Visibility).To(vm => vm.ChartData.SpeedEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(cadenceColor).For(x => x.Visibility).To(vm => vm.ChartData.RpmEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(resistColor).For(x => x.Visibility).To(vm => vm.ChartData.ResistanceEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(rpmResistanceColor).For(x => x.Visibility).To(vm => vm.ChartData.GearEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(inclineColor).For(x => x.Visibility).To(vm => vm.ChartData.InclineEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(fiveHundredColor).For(x => x.Visibility).To(vm => vm.ChartData.FiveHundredSplitEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(hrLabel).For(x => x.Visibility).To(vm => vm.ChartData.HeartRateEnabled).WithConversion("Visibility", null);
            bindingSet.Bind(hrColor).For(x => x.Visibility).To(vm => vm.ChartData.HeartRateEnabled).WithConversion("Visibility", null);
        }

        /// <summary>
        /// Passes the touch start and end to the stats header; returns false while the header does
        /// not exist yet.
        /// </summary>
        public override bool HandleTouchedInHeader(MotionEvent start, MotionEvent end)
        {
            return statsView?.EvaluateClick(start, end) ?? false;
        }

        void AddHeaderFragment()
        {
            // Resolves StatsHeaderPageView by full name in the assembly that holds BaseFragment
            // and creates it with its parameterless constructor.
            var type    = typeof(BaseFragment).Assembly.GetType(typeof(StatsHeaderPageView).FullName);
            statsView = Activator.CreateInstance(type) as StatsHeaderPageView;
            // The header's view model comes from the MvvmCross IoC container rather than from this
            // page's view model.
            statsView.ViewModel = MvvmCross.Platform.Mvx.IocConstruct<Wolf.Core.ViewModels.InWorkout.Header.Pages.StatsHeaderPageViewModel>();
            var ft = ChildFragmentManager.BeginTransaction();
            // The fragment goes into headerContainer in this page's layout, through this
            // fragment's child FragmentManager, replacing any header placed there earlier.
            ft.Replace(Resource.Id.headerContainer, statsView);
            ft.Commit();
        }
        /// <summary>
        /// Labels the toggle and forwards each checked change to the group's command.
        /// </summary>
        void SetupSwitch(FenrevioSwitch toggle, System.Windows.Input.ICommand toggleCommand, string text)
        {
            toggle.Text = text;
			
            // The subscription is kept in Observables so CleanUp can dispose it; each change
            // executes the command with the new IsChecked value and true.
            Observables.Add(
                Observable.FromEventPattern<CompoundButton.CheckedChangeEventArgs>(
                    h => toggle.CheckedChange += h,
                    h => toggle.CheckedChange -= h
                ).Subscribe(e => {
                    toggleCommand.Execute(new Wolf.Core.EventArguments.ToggleViewToggledEventArgs(e.EventArgs.IsChecked, true));
                })
            );	
        }		

        /// <summary>
        /// Replaces the chart's renderers and styles its axes and series; it reads and writes
        /// chartController, so it must run after the chart is created.
        /// </summary>
        void StyleChart()
        {
            // The viewport, right axis, transformer and animator are read from the existing
            // renderers before those renderers are replaced, since the new ones are built from
            // them.
            var viewPortHandler    = chartController.LineChart.ViewPortHandler;
            var axisRight          = chartController.LineChart.AxisRight;
            var transformerRight   = chartController.LineChart.RendererRightYAxis.Transformer;
            var chartAnimator      = chartController.LineChart.Animator;

            // The right Y axis renderer takes the BackgroundLimitLine type, which is what
            // GenerateZoneLines creates for that axis.
            chartController.LineChart.RendererRightYAxis = new BackgroundLimitLineYAxisRenderer(viewPortHandler, axisRight, transformerRight);
            chartController.LineChart.Renderer = new StrokeCapJoinLineChartRenderer(chartController.LineChart, chartAnimator, viewPortHandler);
            chartController.XAxisFormatter = new XAxisValueFormatter(ViewModel.XAxisFormatter);
            chartController.ShowLeftAxis = true;
            chartController.ShowRightAxis = true;
            chartController.CurrentLimitLineColor = Colors.NamedBFBFC0.ToNativeBrush ();
            // Metric1–8 take style and axis from MetricModels[0–7]; CurrentMetric–CurrentMetric6
            // take them from CurrentMetrics[0–5].
            ConfigureMetricStyle(chartController.Metric1, chartController, 0);
            ConfigureMetricStyle(chartController.Metric2, chartController, 1);
            ConfigureMetricStyle(chartController.Metric3, chartController, 2);
            ConfigureMetricStyle(chartController.Metric4, chartController, 3);
            ConfigureMetricStyle(chartController.Metric5, chartController, 4);
            ConfigureMetricStyle(chartController.Metric6, chartController, 5);
            ConfigureMetricStyle(chartController.Metric7, chartController, 6);
            ConfigureMetricStyle(chartController.Metric8, chartController, 7);
            ConfigureCurrentStyle(chartController.CurrentMetric, chartController, 0);
            ConfigureCurrentStyle(chartController.CurrentMetric2, chartController, 1);
            ConfigureCurrentStyle(chartController.CurrentMetric3, chartController, 2);
            ConfigureCurrentStyle(chartController.CurrentMetric4, chartController, 3);
            ConfigureCurrentStyle(chartController.CurrentMetric5, chartController, 4);
            ConfigureCurrentStyle(chartController.CurrentMetric6, chartController, 5);
            ConfigureMetricAxis(chartController.Metric1,chartController, 0);
            ConfigureMetricAxis(chartController.Metric2,chartController, 1);
            ConfigureMetricAxis(chartController.Metric3,chartController, 2);
            ConfigureMetricAxis(chartController.Metric4,chartController, 3);
            ConfigureMetricAxis(chartController.Metric5,chartController, 4);
            ConfigureMetricAxis(chartController.Metric6,chartController, 5);
            ConfigureMetricAxis(chartController.Metric7,chartController, 6);
            ConfigureMetricAxis(chartController.Metric8,chartController, 7);
            ConfigureCurrentAxis(chartController.CurrentMetric,chartController, 0);
            ConfigureCurrentAxis(chartController.CurrentMetric2,chartController, 1);
            ConfigureCurrentAxis(chartController.CurrentMetric3,chartController, 2);
            ConfigureCurrentAxis(chartController.CurrentMetric4,chartController, 3);
            ConfigureCurrentAxis(chartController.CurrentMetric5,chartController, 4);
            ConfigureCurrentAxis(chartController.CurrentMetric6,chartController, 5);

            // Adds 4 units of extra space below the chart before the axis labels are styled.
            chartController.LineChart.ExtraBottomOffset = 4f;
            chartController.StyleAxisLabels(chartController.LineChart.AxisLeft);
            chartController.StyleAxisLabels(chartController.LineChart.AxisRight);
            chartController.StyleAxisLabels(chartController.LineChart.XAxis);
        }

        /// <summary>
        /// Installs a lambda, not a fixed style: the model at index is read each time the series is
        /// styled, so a model replaced later is used then. A null model passes a null config to
        /// StyleMetric.
        /// </summary>
        void ConfigureMetricStyle(ChartMetric metric, InWorkoutLineChart chart, int index)
        {                   
            metric.CustomStyleMetric = (lineSet) => chartController.StyleMetric(lineSet, ViewModel.ChartData.MetricModels[index]?.DataConfig);
        }
        /// <summary>
        /// Same deferred lookup as ConfigureMetricStyle, but over CurrentMetrics and through
        /// StyleCurrentValue.
        /// </summary>
        void ConfigureCurrentStyle(ChartMetric metric, InWorkoutLineChart chart, int index)
        {                   
            metric.CustomStyleMetric = (lineSet) => chartController.StyleCurrentValue(lineSet, ViewModel.ChartData.CurrentMetrics[index]?.DataConfig);
        }
        /// <summary>
        /// Unlike the style lambdas, the axis is chosen once. When MetricModels[index] is null the
        /// expression gives null, ?? turns it into true, and the series goes on the left axis.
        /// </summary>
        void ConfigureMetricAxis(ChartMetric metric, InWorkoutLineChart chart, int index)
        {                   
            metric.Axis = chart.GetMetricAxis( ViewModel.ChartData.MetricModels[index]?.DataConfig.IsLeftAxis ?? true);
        }
        /// <summary>
        /// Picks the axis once from CurrentMetrics[index]; a null entry defaults to the left axis.
        /// </summary>
        void ConfigureCurrentAxis(ChartMetric metric, InWorkoutLineChart chart, int index)
        {                   
            metric.Axis = chart.GetMetricAxis( ViewModel.ChartData.CurrentMetrics[index]?.DataConfig.IsLeftAxis ?? true );
        }

        /// <summary>
        /// Builds a fresh zone line list from ViewModel.HRZones in their given order; an empty zone
        /// list gives an empty list.
        /// </summary>
        void GenerateZoneLines()
        {
            zoneLines = new List<BackgroundLimitLine>();
            foreach (var zone in ViewModel.HRZones) {
                // Each line sits at the zone's floor value, converted to float, and shows the zone
                // name.
                var zoneLine = new BackgroundLimitLine ((float)zone.ZoneFloor, zone.ZoneName);
                // Line colour comes from the zone; background, white text, bold typeface and size
                // are the same for every zone.
                zoneLine.LineColor = (int)zone.ZoneColor.ToNativeBrush ();
                zoneLine.BackgroundColor = Colors.Named585A5C57.ToNativeBrush ();
                zoneLine.TextColor = (int)global::Android.Graphics.Color.White;
                zoneLine.Typeface = FenrevioTypeface.GetCustomTypeface (FenrevioTypeface.Type.SourceSansProBold);
                // Text size and paddings are integer resources cast to float, so fractional values
                // cannot be set through them.
                zoneLine.TextSize = (float)Resources.GetInteger (Resource.Integer.chart_limit_line_text_size);
                zoneLine.PaddingVertical = (float)Resources.GetInteger (Resource.Integer.chart_limit_line_vertical_padding);
                zoneLine.PaddingHorizontal = (float)Resources.GetInteger (Resource.Integer.chart_limit_line_horizontal_padding);
                zoneLine.LineWidth = 2f;
                zoneLines.Add (zoneLine);
            }
        }
    }
}
