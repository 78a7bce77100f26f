/*
 * Exposes the strings, command and two bindable flags for a prompt about turning on ActivePulse.
 * The constructor subscribes to scaling-mode changes from the workout feature service and to
 * ActivePulse setting changes, and every notification recomputes both flags through RefreshFlags.
 * The enable command writes the setting, turns the ActivePulse scaling mode on and refreshes.
 * Dispose releases both subscriptions.
 */
using System;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
    public class EnableActivePulseViewModel : BaseViewModel
    {
        private IDisposable scalingModeChangedSub;
        private IDisposable activePulseChangedSub;

        public string EnableActivePulseTitle => AppStrings.enable_activepulse_title;
        public string EnableActivePulseDesc => AppStrings.enable_activepulse_desc;
        public string EnableActivePulseButtonText => AppStrings.enable_activepulse_button;
        public string NoHRMText => AppStrings.enable_activepulse_no_hrm_text;

        /// <summary>
        /// A new command object is built each time the property is read.
        /// </summary>
        public IMvxCommand EnableActivePulse => new MvxCommand(
            new System.Action(DoEnableActivePulse));

        private readonly IWorkoutFeatureService workoutFeatureService;

        public INC<bool> ActivePulseDisabled = new NC<bool>(false);
        public INC<bool> ActivePulseEnabledButOff = new NC<bool>(false);

        public EnableActivePulseViewModel(
            ILocalSettings localSettings,
            IWorkoutFeatureService workoutFeatureService) : base(localSettings)
        {
            this.workoutFeatureService = workoutFeatureService;
            this.scalingModeChangedSub = workoutFeatureService.WhenScalingModeChanged.Subscribe(this.ScalingModeChanged);
            this.activePulseChangedSub = personalTrainingSettings.WhenActivePulseEnabledChanged.Subscribe(this.ActivePulseEnabledChanged);
            // Sets the flags from current state, since the subscriptions only fire on later
            // changes.
            this.RefreshFlags();
        }

        private void ActivePulseEnabledChanged(bool activePulseEnabled)
        {
            this.RefreshFlags();
        }

        private void ScalingModeChanged(ScalingMode mode)
        {
            this.RefreshFlags();
        }

        private void RefreshFlags()
        {
            // True only when the ActivePulse setting is on, ZoneRange scaling is enabled and no
            // heart rate monitor is connected; for example, setting on, ZoneRange on and a monitor
            // connected gives false.
            this.ActivePulseEnabledButOff.Value = 
                this.personalTrainingSettings.ActivePulseEnabled &&
                this.workoutFeatureService.IsScalingModeEnabled(ScalingMode.ZoneRange) &&
                !this.workoutFeatureService.HeartRateMonitorConnected;
            // Always the inverse of ActivePulseEnabledButOff, so exactly one of the two flags is
            // true.
            this.ActivePulseDisabled.Value = !this.ActivePulseEnabledButOff.Value;
        }

        private void DoEnableActivePulse()
        {
            this.personalTrainingSettings.ActivePulseEnabled = true;
            this.workoutFeatureService.TurnMode(ScalingMode.ActivePulse, true);
            this.RefreshFlags();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Nulling each field after disposing makes a second Dispose call skip it through the
            // null-conditional.
            this.scalingModeChangedSub?.Dispose();
            this.scalingModeChangedSub = null;
            this.activePulseChangedSub?.Dispose();
            this.activePulseChangedSub = null;
        }
    }
}
