/*
 * Holds bindable constant-watts state for a page. It mirrors the machine's watt goal and
 * constant-watts mode from two facade change streams into properties, and sends user requests back
 * through the same facades. Targets are bounded to 50–250. IncreaseWattsAvailable and
 * DecreaseWattsAvailable follow whether the current target is below the maximum or above the
 * minimum. Dispose ends both subscriptions.
 */
using System;
using System.Reactive.Linq;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Facades;

namespace Wolf.Core.Services.WorkoutContainer.Pages
{
    public class ConstantWattsModel : MvxNotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Kept so that later requests can reach the watt-goal and constant-watts-mode facades.
        /// </summary>
        private readonly IReadWriteFacadeFactoryDependencies facadeFactoryDependencies;
        private readonly IDisposable targetWattsChangedSub;
        private readonly IDisposable toggleConstantWattsModeChangedSub;

        /// <summary>
        /// These bounds gate RequestTargetWattsChange and drive the increase and decrease
        /// availability flags.
        /// </summary>
        public int MinTarget => 50;
        public int MaxTarget => 250;
        public int StepInterval => 5;

        /// <summary>
        /// Shown as the target until the first watt-goal change arrives from the facade.
        /// </summary>
        private int _targetWattsValue = 100;

        /// <summary>
        /// Current target watts value (for display)
        /// </summary>
        public int TargetWattsValue
        {
            get => _targetWattsValue;
            // The value is stored without clamping, and the change is raised on every set, even
            // when the value is the same. For example, setting 250 turns IncreaseWattsAvailable
            // off and DecreaseWattsAvailable on, and 50 does the reverse.
            set
            {
                _targetWattsValue = value;

                IncreaseWattsAvailable = _targetWattsValue < MaxTarget;
                DecreaseWattsAvailable = _targetWattsValue > MinTarget;

                RaisePropertyChanged(nameof(TargetWattsValue));
            }
        }

        private bool _constantWattsEnabled;

        /// <summary>
        /// Is constant watts enabled
        /// </summary>
        public bool ConstantWattsEnabled
        {
            get => _constantWattsEnabled;
            set
            {
                _constantWattsEnabled = value;
                RaisePropertyChanged(nameof(ConstantWattsEnabled));
            }
        }

        private bool _increaseWattsAvailable = true;

        public bool IncreaseWattsAvailable
        {
            get => _increaseWattsAvailable;
            set
            {
                // The change is raised only when the flag actually flips, so repeated target
                // updates do not spam bindings.
                if (value == _increaseWattsAvailable)
                {
                    return;
                }

                _increaseWattsAvailable = value;
                RaisePropertyChanged(nameof(IncreaseWattsAvailable));
            }
        }

        private bool _decreaseWattsAvailable = true;

        public bool DecreaseWattsAvailable
        {
            get => _decreaseWattsAvailable;
            set
            {
                if (value == _decreaseWattsAvailable)
                {
                    return;
                }

                _decreaseWattsAvailable = value;
                RaisePropertyChanged(nameof(DecreaseWattsAvailable));
            }
        }

        public ConstantWattsModel(IReadWriteFacadeFactoryDependencies facadeFactoryDependencies)
        {
            this.facadeFactoryDependencies = facadeFactoryDependencies;

            // Each change notification is reduced to its Current value, so the model only ever
            // sees the latest value.
            targetWattsChangedSub = facadeFactoryDependencies.WattGoalFacade.ObserveWattGoalChanges().Select(x => x.Current).Subscribe(UpdatedTargetWatts);
            toggleConstantWattsModeChangedSub = facadeFactoryDependencies.IsConstantWattsModeFacade.ObserveIsConstantWattsModeChanges().Select(x => x.Current).Subscribe(UpdateConstantWattsEnabled);
        }
        
        /// <summary>
        /// Tells the service to request a new constant watts enabled or disabled
        /// </summary>
        /// <param name="enable"></param>
        public void RequestConstantWattsChange(bool enable)
        {
            Log.Debug("CONSTANT_WATTS", $"Requesting constant watts change to {enable}");
            
            // The local flag is set right away without waiting for the machine, and a later report
            // through UpdateConstantWattsEnabled can overwrite it.
            facadeFactoryDependencies.IsConstantWattsModeFacade.SetIsConstantWattsMode(enable);
            ConstantWattsEnabled = enable;
            
            // Enabling resends the current target. This must come after ConstantWattsEnabled is
            // set, because RequestTargetWattsChange ignores requests while that flag is false.
            if (enable)
            {
                RequestTargetWattsChange(_targetWattsValue);
            }
        }

        /// <summary>
        /// Tells the service to request a change of the target watts value
        /// </summary>
        /// <param name="target"></param>
        public void RequestTargetWattsChange(int target)
        {
            // Requests are dropped silently while the mode is off or when the target is out of
            // range, so 255 is ignored while 250 is sent. TargetWattsValue is not updated here;
            // the display changes only when the facade reports the new goal.
            if(!ConstantWattsEnabled)
                return;

            if (target < MinTarget || target > MaxTarget)
                return;

            Log.Debug("CONSTANT_WATTS", $"Requesting Target watts change to {target}");
            facadeFactoryDependencies.WattGoalFacade.SetWattGoal(target);
        }

        /// <summary>
        /// Applies the machine's reported mode, overriding any value set locally by
        /// RequestConstantWattsChange.
        /// </summary>
        private void UpdateConstantWattsEnabled(bool enabled)
        {
            Log.Debug("CONSTANT_WATTS", $"Machine returned constant watts enabled as {enabled}");
            ConstantWattsEnabled = enabled;
        }
        
        /// <summary>
        /// Setting through the property also recalculates the increase and decrease availability
        /// flags.
        /// </summary>
        private void UpdatedTargetWatts(int watts)
        {
            Log.Debug("CONSTANT_WATTS", $"Machine returned target watts as {watts}");
            TargetWattsValue = watts;
        }

        /// <summary>
        /// Stops both facade subscriptions so the machine's later changes no longer update this
        /// model.
        /// </summary>
        public void Dispose()
        {
            targetWattsChangedSub?.Dispose();
            toggleConstantWattsModeChangedSub?.Dispose();
        }
    }
}
