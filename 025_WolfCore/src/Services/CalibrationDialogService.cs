/*
 * Shows incline calibration dialogs for whichever console the local settings currently hold. Each
 * time the console changes, it rewires two subscriptions on the new console. The first tracks when
 * calibration starts, records IsCalibrating and shows an attention notice. The second fires on a
 * failed calibration status and offers to open the calibration dialog. Both dialog paths resolve a
 * dialog presenter and a main-thread dispatcher from the container and run on the main thread.
 * They do nothing when the calibration dialog is already open or the current main view model is
 * not a BaseViewModel.
 */
using System;
using Shire.Core.FitPro.Console;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using MvvmCross.Platform;
using Wolf.Core.ViewModels.Settings.Maintenance;
using Wolf.Core.Resources;
using Shire.Core.ShireMvx;
using MvvmCross.Platform.Core;
using Wolf.Core.ViewModels;
using Shire.Core.Wifi;
using Pelrenia.FitPro1.DataObjects;

namespace Wolf.Core.Services
{
    public class CalibrationDialogService : ICalibrationDialogService, IDisposable
    {
        #region Member variables

        /// <summary>
        /// Null when localSettings is null, in which case no console is ever watched.
        /// </summary>
        readonly IDisposable consoleSub;
        IDisposable calibratingSub;
        IDisposable calibrationFailSub;

        public bool IsCalibrating { get; private set; }
        
        #endregion

        public CalibrationDialogService(ILocalSettings localSettings)
        {
            consoleSub = localSettings?.WhenConsoleChanged.Subscribe(ConsoleChanged);
            // Applies the console already set at construction, so its calibration events are
            // watched without waiting for a change notification.
            if (localSettings?.Console != null)
            {
                ConsoleChanged(localSettings.Console);
            }
        }

        void ConsoleChanged(FenreVioProConsole console)
        {
            // Ends the previous console's subscriptions so its events stop reaching the handlers;
            // when the new console is null, nothing new is attached.
            calibratingSub?.Dispose();
            calibrationFailSub?.Dispose();

            if (console != null)
            {
                calibratingSub = console.WhenConsoleStartsCalibration.Subscribe(CalibrationChanged);
                // Only Failed statuses reach the handler; other statuses are ignored.
                calibrationFailSub = console.WhenCalibrationStatusChanged.Where(x => x == CmdStatus.Failed).Subscribe(OnFailedCalibration);
            }
        }

        void OnFailedCalibration(CmdStatus status)
        {
            // If either service cannot be resolved, the failure passes without any dialog.
            if (Mvx.TryResolve(out IDialogPresenter presenter) && Mvx.TryResolve(out IMvxMainThreadDispatcher mainThread))
            {
                mainThread.RequestMainThreadAction(() => {
                    if (presenter.IsDialogShown<CalibrateInclineDialogViewModel>())
                        return;
                 
                    if (!(presenter.CurrentMainViewModel is BaseViewModel baseViewModel))
                        return;
                  
                    // Confirming opens the incline calibration dialog so the user can retry;
                    // cancelling just closes the prompt.
                    baseViewModel.ShowSimpleConfirmationDialog(AppStrings.calibration_failed, AppStrings.calibration_failed_message,
                        onConfirm: () => presenter.ShowDialog<CalibrateInclineDialogViewModel>(), 
                        confirmButtonText: AppStrings.ok, cancelButtonText: AppStrings.cancel);
                });
            }
        }
        
        void CalibrationChanged(bool isCalibrating)
        {
            // Recorded before the early return so that a false value also clears the flag.
            IsCalibrating = isCalibrating;

            if (!isCalibrating)
                return;

            if (Mvx.TryResolve(out IDialogPresenter presenter) && Mvx.TryResolve(out IMvxMainThreadDispatcher mainThread))
            {
                mainThread.RequestMainThreadAction(() => {
                    if (presenter.IsDialogShown<CalibrateInclineDialogViewModel>())
                        return;

                    if (!(presenter.CurrentMainViewModel is BaseViewModel baseViewModel))
                        return;

                    // Acts as a notice: confirming does nothing, the confirm label is empty, and
                    // OK is supplied as the cancel button text.
                    baseViewModel.ShowSimpleConfirmationDialog(AppStrings.calibrating_incline_attention, AppStrings.calibrating_incline_attention_message,
                        onConfirm: () => {},
                        confirmButtonText: string.Empty, cancelButtonText: AppStrings.ok);
                });
            }
        }

        public void Dispose()
        {
            consoleSub?.Dispose();
            calibratingSub?.Dispose();
            calibrationFailSub?.Dispose();
        }
    }
}
