/*
 * Lets the user pick metric or US standard units during onboarding and saves the choice in
 * localSettings.IsMetric. Two shared MeasurementInfo items, Std and Met, make up the list.
 * DoSelectUnit sets their SelectedMeasurement flags and writes the setting, and the list command
 * and both box commands all go through it. OnViewShown rebuilds the list from the stored setting
 * each time the view appears.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using fenreVio.Logger;
using Shire.Core.Extensions;
using MvvmCross.FieldBinding;
using MvvmCross;
using System.Threading.Tasks;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.Onboarding.TimeZone;

namespace Wolf.Core.ViewModels.Onboarding.Measurements
{
    /// <summary>
    /// One unit option. SelectedMeasurement is a plain auto-property and raises no change event of
    /// its own.
    /// </summary>
    public class MeasurementInfo
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public bool IsMetric { get; set; }
        public bool SelectedMeasurement { get; set; }

        public MeasurementInfo()
        {
        }
    }

    public class MeasurementSelectionViewModel : BaseViewModel
    {
        private List<MeasurementInfo> _measurements;

        public ICommand SelectUnit { get { return new MvxCommand<MeasurementInfo>(DoSelectUnit); } }

        /// <summary>The two unit boxes: each saves its units and shows them selected (IsMetric).</summary>
        public ICommand SelectMetricCommand => new MvxCommand(() => SelectUnits(true));

        public ICommand SelectUSStandardCommand => new MvxCommand(() => SelectUnits(false));

        /// <summary>The units are chosen: set-up goes on to the time zone step, as its own next button does from here.</summary>
        public ICommand NextComamnd => new MvxCommand(() => ShowViewModel<OnBoardingSetupViewModel>(null, ShireViewParams.ChildView<TimeZoneViewModel>()));

        /// <summary>
        /// Sets IsMetric and then applies the matching item. For example, true selects Met and
        /// saves metric.
        /// </summary>
        private void SelectUnits(bool metric)
        {
            IsMetric.Value = metric;
            DoSelectUnit(metric ? Met : Std);
        }

        public List<MeasurementInfo> Measurements
        {
            get { return _measurements; }
            set
            {
                _measurements = value;
                RaisePropertyChanged(() => Measurements);
            }
        }

        public readonly INC<bool> IsMetric = new NC<bool>();
        /// <summary>
        /// Std must stay first and Met second, because DoSelectUnit treats Measurements[0] as
        /// standard and Measurements[1] as metric.
        /// </summary>
        private MeasurementInfo Std = new MeasurementInfo { IsMetric = false, Title = AppStrings.measurement_standard, SubTitle = AppStrings.measurement_standard_unit };
        private MeasurementInfo Met = new MeasurementInfo { IsMetric = true, Title = AppStrings.measurement_metric, SubTitle = AppStrings.measurement_metric_unit };

        public MeasurementSelectionViewModel(ILocalSettings localSettings)
            : base(localSettings)
        {
            IsMetric.Value = localSettings.IsMetric;
            Measurements = new List<MeasurementInfo> { Std, Met };
        }

        /// <summary>
        /// Marks the metric item selected exactly when IsMetric is true, and the standard item in
        /// the opposite case.
        /// </summary>
        private void SetMeasurements()
        {
            Measurements.ForEach(x =>
            {
                if (x.IsMetric)
                {
                    x.SelectedMeasurement = IsMetric.Value;
                    return;
                }
                x.SelectedMeasurement = !IsMetric.Value;
            });
        }

        public override Task OnViewShown()
        {
            Measurements = new List<MeasurementInfo> { Std, Met };
            IsMetric.Value = localSettings.IsMetric;
            SetMeasurements();
            // SetMeasurements marks exactly one of the two items, so FirstOrDefault finds it.
            // Passing it to DoSelectUnit writes the stored choice back and logs it.
            DoSelectUnit(Measurements.Where(x => x.SelectedMeasurement).Select(x => x).FirstOrDefault());
            return base.OnViewShown();
        }

        /// <summary>
        /// Whichever item comes in, the flags are set by list position and the setting is written.
        /// info must not be null.
        /// </summary>
        private void DoSelectUnit(MeasurementInfo info)
        {
            RaisePropertyChanged(() => Measurements);
            if (info.IsMetric)
            {
                Log.Trace("Settings", "Units selected => Metric");
                Measurements[0].SelectedMeasurement = false;
                Measurements[1].SelectedMeasurement = true;
                localSettings.IsMetric = true;
                return;
            }
            Log.Trace("Settings", "Units selected => Standard");
            Measurements[0].SelectedMeasurement = true;
            Measurements[1].SelectedMeasurement = false;
            localSettings.IsMetric = false;
        }
    }
}
