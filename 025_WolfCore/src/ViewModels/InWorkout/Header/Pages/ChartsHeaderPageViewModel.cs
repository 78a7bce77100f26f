using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.FieldBinding;
using Shire.Core.FitPro.Console;
using Pelrenia.Core;
using fenreVio.Collections;
using fenreVio.Logger;
using Wolf.Core.Models;
using Wolf.Core.Services;
using Wolf.Core.Services.Charts;
using Wolf.Core.Util;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Shire.Core.Charts;
using Shire.Core.Services.Charts;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;

namespace Wolf.Core.ViewModels.InWorkout.Header.Pages
{
    /// <summary>
    /// Charts header page view model.
    /// </summary>
    public class ChartsHeaderPageViewModel : BaseHeaderPageViewModel
    {
        /// <summary>
        /// The app's theme, for the chart legends' colours (light when no theme service is registered).
        /// </summary>
        public Wolf.Core.Services.Theming.Theme CurrentTheme =>
            MvvmCross.Platform.Mvx.TryResolve(out Wolf.Core.Services.Theming.IThemeService themeService) ? themeService.AppTheme : Wolf.Core.Services.Theming.Theme.Light;

        /// <summary>
        /// The metric1 config.
        /// </summary>
        public ChartMetricConfiguration Metric1Config;
        
        /// <summary>
        /// The metric2 config.
        /// </summary>
        public ChartMetricConfiguration Metric2Config;
        
        /// <summary>
        /// The metric3 config.
        /// </summary>
        public ChartMetricConfiguration Metric3Config;
        
        /// <summary>
        /// The metric4 config.
        /// </summary>
        public ChartMetricConfiguration Metric4Config;
        
        /// <summary>
        /// The metric5 config.
        /// </summary>
        public ChartMetricConfiguration Metric5Config;
        
        /// <summary>
        /// The metric1 scaler.
        /// </summary>
        public IChartAxisScaler Metric1Scaler;
        
        /// <summary>
        /// The metric2 scaler.
        /// </summary>
        public IChartAxisScaler Metric2Scaler;

        /// <summary>
        /// Read once in OnShownAsync to choose metric or imperial units for the speed scaler built
        /// for the first slot.
        /// </summary>
        readonly IPreferenceResolver preferences;

        /// <summary>
        /// Holds one subscription per live current-value feed; Dispose releases them all and
        /// empties the list so a second Dispose does nothing more.
        /// </summary>
        readonly List<IDisposable> Observables = new List<IDisposable> ();

        #region Distinct Implementation

        /// <summary>
        /// Gets the type of the page.
        /// </summary>
        /// <value>The type of the page.</value>
        public override InWorkoutHeaderHudType PageType { get { return InWorkoutHeaderHudType.Charts; } }

        /// <summary>
        /// Gets the chart data.
        /// </summary>
        /// <value>The chart data.</value>
        public InWorkoutChartDataProvider ChartData { get { return localSettings.WorkoutContainer?.ChartData; } }

        /// <summary>
        /// Gets the x axis formatter.
        /// </summary>
        /// <value>The x axis formatter.</value>
        public IChartLabelUtil XAxisFormatter { get { return ChartData.XAxisFormatter; } }

        /// <summary>
        /// Gets a value indicating whether this instance has incline metric.
        /// </summary>
        public bool HasInclineMetric { get { return HasMetricType (ChartMetricConfiguration.MetricType.AvgIncline) || HasMetricType (ChartMetricConfiguration.MetricType.MaxIncline); } }

        /// <summary>
        /// Gets a value indicating whether this instance has resistance metric.
        /// </summary>
        public bool HasResistanceMetric { get { return HasMetricType (ChartMetricConfiguration.MetricType.AvgResistance) || HasMetricType (ChartMetricConfiguration.MetricType.MaxResistance); } }

        /// <summary>
        /// Gets a value indicating whether this instance has gear metric.
        /// </summary>
        public bool HasGearMetric { get { return HasMetricType (ChartMetricConfiguration.MetricType.AvgGear) || HasMetricType (ChartMetricConfiguration.MetricType.MaxGear); } }

        /// <summary>
        /// Gets a value indicating whether this instance has speed metric.
        /// </summary>
        public bool HasSpeedMetric { get { return ChartData?.SupportsSpeed?.Value == true; } }

        /// <summary>
        /// Gets a value indicating whether this instance has resistance or gear metric.
        /// </summary>
        public bool HasResistanceOrGearMetric { get { return HasResistanceMetric || HasGearMetric; } }

        #endregion
        #region INotifyChange
        /// <summary>
        /// Filled from preferences before any slot is assigned, because the first slot's
        /// SpeedScaler is built from this value.
        /// </summary>
        public readonly INC<bool> IsMetric = new NC<bool> ();

        /// <summary>
        /// Gets or sets the metric1.
        /// </summary>
        /// <value>The metric1.</value>
        public ChartDataCollection Metric1 { get; set; }

        /// <summary>
        /// Gets or sets the metric2.
        /// </summary>
        /// <value>The metric2.</value>
        public ChartDataCollection Metric2 { get; set; }

        /// <summary>
        /// Gets or sets the metric3.
        /// </summary>
        /// <value>The metric3.</value>
        public ChartDataCollection Metric3 { get; set; }
        
        /// <summary>
        /// Gets or sets the metric4.
        /// </summary>
        /// <value>The metric4.</value>
        public ChartDataCollection Metric4 { get; set; }
        
        /// <summary>
        /// Gets or sets the metric5.
        /// </summary>
        /// <value>The metric5.</value>
        public ChartDataCollection Metric5 { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> metric1 enabled.
        /// </summary>
        /// <value><c>true</c> if metric1 enabled; otherwise, <c>false</c>.</value>
        public bool Metric1Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> metric2 enabled.
        /// </summary>
        /// <value><c>true</c> if metric2 enabled; otherwise, <c>false</c>.</value>
        public bool Metric2Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> metric3 enabled.
        /// </summary>
        /// <value><c>true</c> if metric3 enabled; otherwise, <c>false</c>.</value>
        public bool Metric3Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> metric4 enabled.
        /// </summary>
        /// <value><c>true</c> if metric4 enabled; otherwise, <c>false</c>.</value>
        public bool Metric4Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> metric5 enabled.
        /// </summary>
        /// <value><c>true</c> if metric5 enabled; otherwise, <c>false</c>.</value>
        public bool Metric5Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> current1 enabled.
        /// </summary>
        /// <value><c>true</c> if current1 enabled; otherwise, <c>false</c>.</value>
        public bool Current1Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> current2 enabled.
        /// </summary>
        /// <value><c>true</c> if current2 enabled; otherwise, <c>false</c>.</value>
        public bool Current2Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> current3 enabled.
        /// </summary>
        /// <value><c>true</c> if current3 enabled; otherwise, <c>false</c>.</value>
        public bool Current3Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> current4 enabled.
        /// </summary>
        /// <value><c>true</c> if current4 enabled; otherwise, <c>false</c>.</value>
        public bool Current4Enabled { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> current5 enabled.
        /// </summary>
        /// <value><c>true</c> if current5 enabled; otherwise, <c>false</c>.</value>
        public bool Current5Enabled { get; set; }

        /// <summary>
        /// Gets or sets the ChartMax
        /// </summary>
        public readonly INC<float> ChartMax = new NC<float> ();
        
        /// <summary>
        /// Gets or sets the ChartMin
        /// </summary>
        public readonly INC<float> ChartMin = new NC<float> ();
        
        /// <summary>
        /// Gets or sets a value indicating whether the viewmodel is initialized and ready
        /// to draw a chart.
        /// </summary>
        /// <value><c>true</c> if the viewmodel is initialized and ready to draw a chart.; otherwise, <c>false</c>.</value>
        public readonly INC<bool> ViewModelInitialized = new NC<bool> ();
        
        /// <summary>
        /// The current1.
        /// </summary>
        public readonly INC<Tuple<double, double>> Current1 = new NC<Tuple<double, double>> ();
        
        /// <summary>
        /// The current2.
        /// </summary>
        public readonly INC<Tuple<double, double>> Current2 = new NC<Tuple<double, double>> ();
        
        /// <summary>
        /// The current3.
        /// </summary>
        public readonly INC<Tuple<double, double>> Current3 = new NC<Tuple<double, double>> ();
        
        /// <summary>
        /// The current4.
        /// </summary>
        public readonly INC<Tuple<double, double>> Current4 = new NC<Tuple<double, double>> ();
        
        /// <summary>
        /// The current5.
        /// </summary>
        public readonly INC<Tuple<double, double>> Current5 = new NC<Tuple<double, double>> ();

        #endregion
        
        /// <summary>
        /// Gets the metrics for workout header.
        /// </summary>
        /// <value>The metrics.</value>
        public List<IMetric> Metrics { get { return localSettings.WorkoutContainer.ConsoleConfiguration.ChartHeaderMetrics; } }

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> class.
        /// </summary>
        /// <param name="localSettings">Local settings.</param>
        /// <param name="preferences">Preferences.</param>
        public ChartsHeaderPageViewModel(ILocalSettings localSettings, IPreferenceResolver preferences) : base(localSettings) 
        {
            this.preferences = preferences;
        }

        /// <summary>
        /// Releases all resource used by the <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose"/> when you are finished using the
        /// <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/>. The
        /// <see cref="Dispose"/> method leaves the
        /// <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> in an unusable state.
        /// After calling <see cref="Dispose"/>, you must release all references to the
        /// <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> so the garbage
        /// collector can reclaim the memory that the
        /// <see cref="Wolf.Core.ViewModels.InWorkout.Header.Pages.ChartsHeaderPageViewModel"/> was occupying.</remarks>
        public override void Dispose()
        {
            // Each subscription keeps a handler that writes into a Current field; disposing stops
            // updates reaching this page after it is gone.
            foreach (var x in Observables)
            {
                x.Dispose();    
            }
            Observables.Clear();
            // Subscriptions are released before the base teardown so no callback runs against a
            // half-disposed instance.
            base.Dispose();
        }

        /// <summary>
        /// Optional implement this for doing custom viewmodel work after the view as loaded (shown for the first time)
        /// </summary>
        /// <returns>The view shown.</returns>
        public override async Task OnViewShown()
        {
            // The base call runs first so viewShownCount is already incremented when it is checked
            // below.
            await base.OnViewShown ();

            // Don't run initialization logic if orientation changes or if view is shown a second time
            if (viewShownCount > 1)
                return;

            // Initialization runs on a pool thread, so every bound value set in OnShownAsync is
            // written off the UI thread.
            await Task.Run(new Func<Task>(OnShownAsync));
        }

        /// <summary>
        /// Determines whether this instance has specified metric type.
        /// </summary>
        /// <returns><c>true</c>, if metric type was hased, <c>false</c> otherwise.</returns>
        /// <param name="metricType">Metric type.</param>
        bool HasMetricType (ChartMetricConfiguration.MetricType metricType)
        {
            // Empty slots have null configs and compare unequal, so a page with no assigned slots
            // reports no metric of any type.
            return Metric1Config?.Metric == metricType ||
            Metric2Config?.Metric == metricType || 
            Metric3Config?.Metric == metricType ||
            Metric4Config?.Metric == metricType ||
            Metric5Config?.Metric == metricType;
        }

        /// <summary>
        /// Raises the view shown async event.
        /// </summary>
        /// <returns>The shown async.</returns>
        public async Task OnShownAsync()
        {
            // Must finish before AssignMetricModel runs, since slot 1's scaler reads IsMetric.
            IsMetric.Value = await preferences.IsMetric ();

            // A missing console or console info throws here; the catch logs it and leaves ChartMin
            // and ChartMax at their defaults instead of aborting initialization.
            try
            {       
				var info = localSettings.Console.ConsoleInfo;

				// Speed is taken in the same units as the chart so one shared axis can hold it; -1
				// is passed through to EnsureMph unchanged.
				var treadmillSpeed = localSettings.IsMetric ? info.MaxKph : UnitUtil.EnsureMph (SpeedUnit.Kph, info.MaxKph, -1);
				var resistance = info.MaxResistanceLevel;
				var incline = info.MaxIncline;
				var decline = info.MinIncline;
				var gears = info.MaxGear;
				var gearsDown = info.MinGear;

                // The axis top is the largest machine limit plus one unit of headroom, e.g. gears
                // 20, speed 12, resistance 16, incline 15 gives 21.
                ChartMax.Value = (float)Math.Max (Math.Max (Math.Max(gears, treadmillSpeed), resistance), incline) + 1;
                // The axis bottom is at most -1 even when no limit goes below zero; with a decline
                // of -3 and gears down to 1 it is -4.
                ChartMin.Value = (float)Math.Min (Math.Min (0, gearsDown), decline) - 1;
            }
            catch(NullReferenceException ex)
            {
				// Distinguishes a missing incline limit from other null causes only for the log
				// message; both paths also log the exception.
				if (localSettings?.Console?.ConsoleInfo?.MaxIncline == null)                
				{
					Log.Error ("Charting", "Null value for ConsoleInfo Incline", null);
				}
				else
				{
					Log.Error ("Charting", "Null value for ChartData", null);
				}
				Log.Error ("Charting", "Null reference when trying to calculate elevation scaler", ex);
            }

            // Every current value starts at (0,0) so bound views have a non-null tuple before any
            // live data arrives.
            Current1.Value = new Tuple<double, double>(0,0);
            Current2.Value = new Tuple<double, double>(0,0);
            Current3.Value = new Tuple<double, double>(0,0);
            Current4.Value = new Tuple<double, double>(0,0);
            Current5.Value = new Tuple<double, double>(0,0);

            // ChartData depends on a workout container; without one no slots are filled, but the
            // page is still marked initialized.
            if (ChartData != null)
            {
                // Belt machines always get both speed series; other machines add speed only when
                // supported and never get max speed.
                if (localSettings.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() == true) // Treadmill
                {
                    // Call order decides slot order: each call fills the first slot that is not
                    // yet enabled.
                    AssignMetricModel(ChartMetricConfiguration.MetricType.AvgSpeed);
                    AssignMetricModel(ChartMetricConfiguration.MetricType.MaxSpeed);

                    if (ChartData?.SupportsIncline?.Value == true)
                    {
                        AssignMetricModel(ChartMetricConfiguration.MetricType.AvgIncline);
                        AssignMetricModel(ChartMetricConfiguration.MetricType.MaxIncline);
                    }
                }
                else // Other machine types
                {
                    if (ChartData?.SupportsSpeed?.Value == true)
                    {
                        AssignMetricModel(ChartMetricConfiguration.MetricType.AvgSpeed);
                    }

                    if (ChartData?.SupportsIncline?.Value == true)
                    {
                        AssignMetricModel(ChartMetricConfiguration.MetricType.AvgIncline);
                        AssignMetricModel(ChartMetricConfiguration.MetricType.MaxIncline);
                    }

                    if (ChartData?.SupportsResistance?.Value == true)
                    {
                        AssignMetricModel(ChartMetricConfiguration.MetricType.AvgResistance);
                        AssignMetricModel(ChartMetricConfiguration.MetricType.MaxResistance);
                    }

                    if (ChartData?.SupportsGear?.Value == true)
                    {
                        AssignMetricModel(ChartMetricConfiguration.MetricType.AvgGear);
                        AssignMetricModel(ChartMetricConfiguration.MetricType.MaxGear);
                    }
                }
            }

            // Set last so the view draws only after the axis range and all slots are final.
            ViewModelInitialized.Value = true;
        }

        //Assign in this order s_avg, s_max, i_avg, i_max, r_avg, r_max, g_avg, g_max
        void AssignMetricModel (ChartMetricConfiguration.MetricType metricType)
        {
            // Returns quietly when the provider has no model for this type, leaving the next free
            // slot for later calls.
            var model = ChartData.MetricModels.FirstOrDefault (cmm => cmm != null && cmm.DataConfig.Metric == metricType);
            if (model == null)
            {
                return;
            }

            ChartDataCollection metric;
            bool currentEnabled;
            // A slot whose data was hidden stays disabled, so the next call may reuse it; a sixth
            // assignment is dropped.
            if (Metric1Enabled == false)
            {
                SetMetricFields(model, Current1, out metric, out Metric1Config, out currentEnabled);
                Metric1 = metric;
                Metric1Enabled = Metric1 != null;
                Current1Enabled = currentEnabled;
                // Slot 1 always gets a speed scaler, whatever metric lands there.
                Metric1Scaler = new SpeedScaler(IsMetric.Value);
            }
            else if (Metric2Enabled == false)
            {
                SetMetricFields(model, Current2, out metric, out Metric2Config, out currentEnabled);
                Metric2 = metric;
                Metric2Enabled = Metric2 != null;
                Current2Enabled = currentEnabled;
                // A treadmill-scaled second series shares slot 1's scaler so both plot on the same
                // scale; otherwise Metric2Scaler keeps its prior value.
                if (Metric2Config?.Scaler == ChartScalerType.BestGuessTreadmillScaler)
                {
                    Metric2Scaler = Metric1Scaler;
                }                
            }
            else if (Metric3Enabled == false)
            {
                SetMetricFields(model, Current3, out metric, out Metric3Config, out currentEnabled);
                Metric3 = metric;
                Metric3Enabled = Metric3 != null;
                Current3Enabled = currentEnabled;
            }
            else if (Metric4Enabled == false)
            {
                SetMetricFields(model, Current4, out metric, out Metric4Config, out currentEnabled);
                Metric4 = metric;
                Metric4Enabled = Metric4 != null;
                Current4Enabled = currentEnabled;
            }
            else if (Metric5Enabled == false)
            {
                SetMetricFields(model, Current5, out metric, out Metric5Config, out currentEnabled);
                Metric5 = metric;
                Metric5Enabled = Metric5 != null;
                Current5Enabled = currentEnabled;
            }
        }

        /// <summary>
        /// Either all three outputs describe a visible metric or all are null/false; callers read
        /// Enabled from whether metric is null.
        /// </summary>
        void SetMetricFields (ChartMetricModel metricModel, INC<Tuple<double, double>> current, out ChartDataCollection metric, out ChartMetricConfiguration metricConfig, out bool currentEnabled)
        {
            var config = metricModel.DataConfig;
            // Goal-based series are plotted without a live current value.
            var showCurrent = config.IsGoalBased == false;
            // Read here, so a missing workout throws while slots are being assigned.
            var target = localSettings.WorkoutContainer.Workout.TargetValue;

            //Hide metric fields if no data lies between zero and the target
            if((config.IsGoalBased && !metricModel.ChartData.Any (t => t.Item1 > 0 && t.Item1 < target))
            || (showCurrent && current == null))
            {
                // A goal-based series with no point strictly between 0 and the target is hidden
                // entirely.
                metric = null;
                metricConfig = null;
                currentEnabled = false;
                return;
            }

            metric = metricModel.ChartData;
            metricConfig = config;
            currentEnabled = showCurrent;
            if(showCurrent && current != null)
            {
                // Only non-goal series subscribe to live updates, so Observables grows by at most
                // one per filled slot.
                RegisterCurrentValue (metric, current, metricModel);
            }
        }

        /// <summary>
        /// Registers to keep updating the current metric value.
        /// </summary>
        /// <param name="chartData">Chart data.</param>
        /// <param name="current">Current.</param>
        /// <param name="model">Model.</param>
        void RegisterCurrentValue (ChartDataCollection chartData, INC<Tuple<double, double>> current, ChartMetricModel model)
        {
            // Each chart change pulls the provider's newest point rather than using the event
            // payload.
            Observables.Add (chartData.ObservableEvent ().Subscribe (e => 
            {
                // With no provider data yet the previous value is kept, so the display never drops
                // back to null.
                current.Value = model.DataProvider.ProviderData.LastOrDefault () ?? current.Value;
            }));
        }
    }
}
