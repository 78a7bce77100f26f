/*
 * Runs the incline calibration dialog. The calibrate command marks the run as started and in
 * progress, asks the console from local settings to calibrate, and subscribes to that console's
 * calibration status stream. A Done or Failed status sets the status text, clears the in-progress
 * flag, marks the run finished with its success result and disposes the subscription. The same
 * release also runs when the view is hidden or the view model is disposed.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Extensions;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Pelrenia.Core;
using Pelrenia.FitPro1.DataObjects;

namespace Wolf.Core.ViewModels.Settings.Maintenance
{
    public class CalibrateInclineDialogViewModel : BaseViewModel
    {
        // Dependencies
        FenreVioProConsole Console;

        // Subscriptions
        System.IDisposable calibrationReceiver;

        public ICommand CalibrateCommand { get { return new MvxCommand(StartCalibrateIncline); } }

        public string Title { get { return AppStrings.settings_calibrate_incline; } }
        public string Instructions
        {
            get
            {
                // The null-conditional chain gives null when settings, console or console info is
                // missing, and null != false is true. So an unknown machine gets the belt
                // instructions, and only a known non-belt machine type gets the no-belt text.
                if (localSettings?.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() != false)
                    return AppStrings.settings_calibrate_instructions;
                return AppStrings.settings_calibrate_instructions_no_belt;
            }
        }
        public readonly INC<string> Status = new NC<string>();
        /// <summary>
        /// Stays null until a run ends, then becomes true for Done and false for Failed, so a
        /// binding can tell "no result yet" apart from failure.
        /// </summary>
        public readonly INC<bool?> SendSuccess = new NC<bool?>();
        public readonly INC<bool> HasStarted = new NC<bool>();
        public readonly INC<bool> IsInProgress = new NC<bool>();
        public readonly INC<bool> IsFinished = new NC<bool>();

        public CalibrateInclineDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            Console = localSettings.Console;
        }

        public override void Dispose()
        {
            base.Dispose();
            StopCalibrationMonitoring();
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            StopCalibrationMonitoring();
        }

        void StartCalibrateIncline()
        {
            IsInProgress.Value = true;
            HasStarted.Value = true;
            if (Console != null)
            {
                Console.StartCalibrateIncline();
                // If the console exposes no status stream, the null-conditional leaves
                // calibrationReceiver null, and StopCalibrationMonitoring then has nothing to
                // release.
                calibrationReceiver = Console.WhenCalibrationStatusChanged?.Subscribe(UpdateUiString);
            }
        }

        void UpdateUiString(CmdStatus status)
        {
            // Only the terminal statuses Done and Failed are acted on. Any other status value
            // leaves the dialog unchanged.
            switch (status)
            {
                case CmdStatus.Done:
                    Status.Value = AppStrings.calibration_complete;
                    CalibrationComplete();
                    break;

                case CmdStatus.Failed:
                    Status.Value = AppStrings.calibration_failed;
                    CalibrationFailed();
                    break;
            }
        }

        void CalibrationComplete()
        {
            StopCalibrationMonitoring();
            IsInProgress.Value = false;
            IsFinished.Value = true;
            Status.Value = AppStrings.calibration_complete;
            SendSuccess.Value = true;
        }

        void CalibrationFailed()
        {
            StopCalibrationMonitoring();
            IsInProgress.Value = false;
            IsFinished.Value = true;
            Status.Value = AppStrings.calibration_failed;
            SendSuccess.Value = false;
        }

        /// <summary>
        /// Nulling the field after disposing it means later calls from completion, hiding or
        /// Dispose do nothing.
        /// </summary>
        void StopCalibrationMonitoring()
        {
            if (calibrationReceiver != null)
            {
                calibrationReceiver.Dispose();
                calibrationReceiver = null;
            }
        }
    }
}
