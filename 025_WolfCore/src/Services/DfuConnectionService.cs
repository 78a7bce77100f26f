/*
 * Looks for recoverable machines using the pair keys and software numbers that the dormant update
 * checker saved, and offers an update for the one the scan reports. ScanForRecoverableDevices
 * loads the saved list and can show a scanning progress dialog that closes when a subject is
 * signalled. It then runs DfuScanner over the list and shows either the update confirmation dialog
 * or, on request, a "no machine found" dialog. Each dialog is raised on the main thread through
 * the current main view model, which is resolved from the container at call time.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Observable = System.Reactive.Linq.Observable;
using Shire.Core.Ble.Scan;
using Shire.Core.Services.Update.Ble;

namespace Wolf.Core.Services
{
    public class DfuConnectionService : IDfuConnectionService
    {
        private readonly IScanner scanner;
        private readonly IDormantUpdateChecker dormantUpdateService;

        public DfuConnectionService(IDormantUpdateChecker dormantUpdateService, IScanner scanner)
        {
            this.scanner = scanner;
            this.dormantUpdateService = dormantUpdateService;
        }

        /// <summary>
        /// Returns true only when the scan yields a usable pair key and software number and the
        /// update dialog has been requested. It returns false when nothing is saved or nothing is
        /// found.
        /// </summary>
        public async Task<bool> ScanForRecoverableDevices(Action onUpdateComplete = null, bool showNoRecoverableDialog = false,
            bool showScanningDialog = false)
        {
            var pairKeysAndSwNums = await dormantUpdateService.GetSavedPairKeysAndSoftwareNumbers();
            // An empty saved list returns before any scan starts or any progress dialog opens.
            if (pairKeysAndSwNums.CountSafe() == 0)
            {
                if (showNoRecoverableDialog)
                {
                    ShowNoRecoverableDialog();
                }
                return false;
            }

            // The progress dialog is handed this subject's ReactiveSubject. Signalling the subject
            // after the scan lets the dialog close without this method holding a reference to the
            // dialog.
            var obs = new NonGenericSubject();

            if (showScanningDialog && Mvx.TryResolve(out IMvxMainThreadDispatcher mainThreadDispatcher) && Mvx.TryResolve(out IDialogPresenter presenter))
            {
                mainThreadDispatcher.RequestMainThreadAction(() =>
                {
                    if (presenter.CurrentMainViewModel is BaseViewModel vm)
                    {
                        // The dialog is shown only when the current main view model is a
                        // BaseViewModel. Task.Run moves the dialog call onto the thread pool
                        // instead of running it inside the posted main-thread action.
                        Task.Run(() => vm.ShowProgressDialog(AppStrings.firmware_scanning_equipment, obs.ReactiveSubject));

                    }
                });
            }

            var foundDevices = await new DfuScanner(scanner).ScanForDfuPairKeys(pairKeysAndSwNums);
            // The subject is signalled even when no progress dialog was shown. In that case
            // nothing is listening.
            obs.OnNext();//stop dialog

            // A null result, a blank pair key, or a software number of -1 all count as nothing
            // found.
            if (string.IsNullOrWhiteSpace(foundDevices?.Item1) || foundDevices.Item2 == -1)
            {
                if (showNoRecoverableDialog)
                {
                    ShowNoRecoverableDialog();
                }

                return false;
            }

            ShowDialog(foundDevices.Item1, foundDevices.Item2, onUpdateComplete);

            return true;
        }

        /// <summary>
        /// Posts the update confirmation dialog to the main thread. If resolving or posting throws,
        /// it tries again after 500 ms with one fewer attempt. With the default of 3, the counts
        /// run 3, 2, 1 and the call with 0 stops, so there are at most three tries.
        /// </summary>
        private void ShowDialog(string pairKey, int softwareNumber, Action onUpdateComplete = null, int retryAttempts = 3)
        {
            if (retryAttempts <= 0)
            {
                return;
            }
            try
            {
                if (Mvx.TryResolve(out IDialogPresenter presenter) && Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                {
                    // Only exceptions thrown while resolving or posting reach the catch below.
                    // Anything thrown later, inside the posted action on the main thread, does
                    // not.
                    dispatcher.RequestMainThreadAction(() => (presenter?.CurrentMainViewModel as BaseViewModel)?.ShowUpdateConfirmationDialog(pairKey, softwareNumber, false, onUpdateComplete));
                }
            }
            catch (Exception)
            {
                Observable.Timer(TimeSpan.FromMilliseconds(500))
                    .Subscribe(_ => ShowDialog(pairKey, softwareNumber, onUpdateComplete, retryAttempts - 1));
            }
        }

        /// <summary>
        /// Shows the "no machine found" dialog on the main thread. Unlike ShowDialog, a failure
        /// here is swallowed and not retried.
        /// </summary>
        private void ShowNoRecoverableDialog()
        {
            try
            {
                if (Mvx.TryResolve(out IDialogPresenter presenter) && Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                {
                    dispatcher.RequestMainThreadAction(() => (presenter?.CurrentMainViewModel as BaseViewModel)?.ShowSimpleConfirmationDialog(AppStrings.ble_dialog_dfu_no_machine_found_title, AppStrings.ble_dialog_dfu_no_machine_found_desc, (Action)null, confirmButtonText: AppStrings.close, isCancelable: true));
                }
            }
            catch (Exception)
            {
                //app might be backgrounded
            }
        }
    }
}
