/*
 * Runs a background loop, started in the constructor and stopped by a shared token source, that
 * alternates the dialog between a spinner phase and a filling progress bar. The loop, the Cancel
 * command and Dispose all share that one token source.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using System.Windows.Input;
using fenreVio.Logger;
using Acr.DeviceInfo;
using Wolf.Core.Utils;

namespace Wolf.Core.ViewModels.Settings.Firmware
{
    /// <summary>
    /// Drives its progress state from a loop started in the constructor, not from any real update
    /// source; Cancel stops the loop and closes the dialog, and disposing stops it too.
    /// </summary>
    public class FirmwareUpdatingDialogViewModel : BaseViewModel
    {
        public readonly INC<bool> CancellationPermitted = new NC<bool>();

        public readonly INC<bool> IndeterminateProgressShown = new NC<bool>();
        /// <summary>
        /// This is the inverse of IndeterminateProgressShown, so at any moment exactly one of the
        /// two progress styles is shown.
        /// </summary>
        [DependsOn("IndeterminateProgressShown")]
        public bool DeterminateProgressShown => !IndeterminateProgressShown.Value;


        public readonly INC<float> DeterminateProgress = new NC<float>();

        public readonly INC<int> MessageId = new NC<int>();

        public readonly INC<string> ProgressMessage = new NC<string>();

        /// <summary>
        /// A new command object is built on every read of this property.
        /// </summary>
        public ICommand Cancel => new MvvmCross.Core.ViewModels.MvxCommand(DoCancel);

        private readonly CancellationTokenSource _loopCts = new CancellationTokenSource();


        public FirmwareUpdatingDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            ProgressMessage.Value = AppStrings.downloading_firmware_title_text;

            // The loop runs on the thread pool until Cancel or Dispose stops it.
            Task.Run(TestLoop);
        }

        /// <summary>
        /// The flag starts false, so the first pass shows the spinner with cancel disabled. Each
        /// later pass flips the phase: it shows the bar with cancel allowed, fills it in steps of
        /// 0.05 every 100 ms (about 20 steps, roughly 2 s), and then pauses 3 s.
        /// </summary>
        private async Task TestLoop()
        {
            var token = _loopCts.Token;
            while (!token.IsCancellationRequested)
            {
                if(IndeterminateProgressShown.Value)
                {
                    CancellationPermitted.Value = true;
                    IndeterminateProgressShown.Value = false;
                    DeterminateProgress.Value = 0;
                    // The token is checked inside this inner loop too, so cancelling stops the bar
                    // partway rather than after the full fill.
                    while (DeterminateProgress.Value < 1 && !token.IsCancellationRequested)
                    {
                        DeterminateProgress.Value += 0.05f;
                        await Task.Delay(100);
                    }
                }
                else
                {
                    CancellationPermitted.Value = false;
                    IndeterminateProgressShown.Value = true;
                }
                await Task.Delay(3000);
            }
        }

        void DoCancel()
        {
            // The loop is cancelled before the dialog closes so that it stops writing to
            // properties of a closed view.
            _loopCts.Cancel();
            DoClose();
        }

        public override void Dispose()
        {
            _loopCts.Cancel();
            base.Dispose();
        }


    }
}
