/*
 * Shows a short-lived dialog for fan or volume changes and closes it by itself. The update passed
 * in as ArbitraryData, and each later one from the handler's stream, sets either the fan or the
 * volume level and resets a countdown to DisplayTime. A one-second interval subtracts from that
 * countdown and closes the dialog at zero. A null or unknown-fan update closes it at once.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Services;
using Wolf.Core.Services.FanVolume;

namespace Wolf.Core.ViewModels.Dialog
{
    public class FanVolumeDialogViewModel : BaseViewModel
    {
        private readonly IFanVolumeHandler fanHandler;
        private IDisposable updateSub;
        private IDisposable timeSub;
        /// <summary>
        /// Starts at zero, so if no FanVolumeUpdate arrived on show, the first tick takes it to -1
        /// s and the dialog closes after one second.
        /// </summary>
        private TimeSpan remainingTime;
        public TimeSpan DisplayTime { get; } = TimeSpan.FromSeconds(5);
        public TimeSpan DecrementIntervalLength { get; } = TimeSpan.FromSeconds(1);

        public readonly INC<int> FanLevel = new NC<int>();
        public readonly INC<int> VolumeLevel = new NC<int>();
        public readonly INC<bool> IsFanMode = new NC<bool>();

        [DependsOn(nameof(IsFanMode))]
        public bool IsVolumeMode => !IsFanMode.Value;

        [DependsOn(nameof(IsFanMode), nameof(FanLevel))]
        public bool FanIsAuto => IsFanMode.Value && FanLevel.Value == 4;


        public FanVolumeDialogViewModel(ILocalSettings localSettings, IFanVolumeHandler fanHandler) : base(localSettings)
        {
            this.fanHandler = fanHandler;
            RegisterChangeHandlers();
        }

        public override Task OnViewShown()
        {
            if (ArbitraryData is FanVolumeUpdate update)
            {
                PerformUpdate(update);
                // PerformUpdate has already closed the dialog here, so returning skips the
                // subscriptions and nothing can fire after the close.
                if (update.IsUnknownFanUpdate)
                    return base.OnViewShown();
            }

            updateSub?.Dispose();
            updateSub = fanHandler.WhenFanOrVolumeChange.Subscribe(PerformUpdate);

            timeSub?.Dispose();
            timeSub = Observable.Interval(DecrementIntervalLength, intervalScheduler).Subscribe(Decrement);

            return base.OnViewShown();
        }

        private void Decrement(long x)
        {
            remainingTime -= DecrementIntervalLength;
            // With the 5 s display time and 1 s ticks, 5 becomes 4, 3, 2, 1, then 0 on the fifth
            // tick, which closes the dialog.
            if (remainingTime.TotalMilliseconds <= 0)
                Finished();
        }

        private void PerformUpdate(FanVolumeUpdate update)
        {
            if (update == null || update.IsUnknownFanUpdate)
            {
                Finished();
                return;
            }

            if (update.IsFanUpdate)
            {
                IsFanMode.Value = true;
                FanLevel.Value = update.UpdateValue;
            }
            else 
            {
                IsFanMode.Value = false;
                VolumeLevel.Value = update.UpdateValue;
            }

            // Each update restarts the full display time; an update arriving with 2 s left gives 5
            // more ticks before closing.
            remainingTime = DisplayTime;
        }

        private void Finished()
        {
            // Both subscriptions are disposed before closing, so no later tick or update calls
            // Finished again.
            updateSub?.Dispose();
            timeSub?.Dispose();

            DoClose();
        }
    }
}
