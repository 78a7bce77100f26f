/*
 * Starts incline calibration on the connected console and tracks its progress through a status
 * subscription. The view binds to HasStarted, IsInProgress, IsFinished, Status text and
 * SendSuccess, which stays null until an outcome arrives and then becomes true on Done or false on
 * Failed. Either outcome ends the subscription, and a new start replaces any earlier one.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Extensions;
using Shire.Core.Util.Extensions;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Pelrenia.FitPro1.DataObjects;
using static Pelrenia.Core.ConsoleTypeExtensions;

namespace Wolf.Core.ViewModels
{
    public class PhoneCalibrateInclineViewModel : BaseViewModel
    {
        private IDisposable calibrationReceiver;

        /// <summary>
        /// A new command instance is created on each read of the property.
        /// </summary>
        public ICommand CalibrateCommand => new MvxCommand(StartCalibrateIncline);

        public readonly INC<string> Status = new NC<string>();

        public readonly INC<bool?> SendSuccess = new NC<bool?>();

        public readonly INC<bool> HasStarted = new NC<bool>();
        public readonly INC<bool> IsInProgress = new NC<bool>();
        public readonly INC<bool> IsFinished = new NC<bool>();

        public string Title => AppStrings.settings_calibrate_incline;

        public string InstructionsTitle => AppStrings.settings_calibrate_instructions_title;

        /// <summary>
        /// Parsed as (value ?? true) ? first : second, so missing settings, console or console info
        /// select the first paragraph.
        /// </summary>
        public string InstructionDetails => localSettings?.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() ?? true ? AppStrings.settings_calibrate_instructions_no_belt_paragraph : AppStrings.settings_calibrate_instructions_paragraph;

        public PhoneCalibrateInclineViewModel(ILocalSettings localSettings) : base(localSettings)
        {
        }

        private void StartCalibrateIncline()
        {
            // The flags are set before the console check, so they change even when no console is
            // present and no calibration starts.
            IsInProgress.Value = true;
            HasStarted.Value = true;
            if (localSettings.Console != null)
            {
                // Drops any earlier subscription so repeated taps leave only one receiver.
                StopCalibrationMonitoring();
                localSettings.Console.StartCalibrateIncline();
                // The subscription is made after the start command; it stays null if the console
                // exposes no status stream.
                calibrationReceiver = localSettings.Console.WhenCalibrationStatusChanged?.Subscribe(UpdateUiString);
            }
        }

        /// <summary>
        /// Any status other than Done, Failed or InProgress leaves Status unchanged.
        /// </summary>
        private void UpdateUiString(CmdStatus status)
        {
            switch (status)
            {
                // Done and Failed are terminal and end monitoring; InProgress only updates the
                // text.
                case CmdStatus.Done:
                    Status.Value = AppStrings.calibration_complete;
                    CalibrationComplete();
                    break;
                case CmdStatus.Failed:
                    Status.Value = AppStrings.calibration_failed;
                    CalibrationFailed();
                    break;
                case CmdStatus.InProgress:
                    Status.Value = AppStrings.calibrating_incline;
                    break;
            }
        }

        private void CalibrationFailed()
        {
            // Unsubscribing first stops further status updates from changing the finished state.
            StopCalibrationMonitoring();
            IsInProgress.Value = false;
            IsFinished.Value = true;
            Status.Value = AppStrings.calibration_failed;
            SendSuccess.Value = false;
        }

        private void CalibrationComplete()
        {
            StopCalibrationMonitoring();
            IsInProgress.Value = false;
            IsFinished.Value = true;
            Status.Value = AppStrings.calibration_complete;
            SendSuccess.Value = true;
        }


        /// <summary>
        /// Safe to call repeatedly, since the field is nulled after disposal.
        /// </summary>
        private void StopCalibrationMonitoring()
        {
            if (calibrationReceiver != null)
            {
                calibrationReceiver.Dispose();
                calibrationReceiver = null;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            StopCalibrationMonitoring();
        }
    }
}
