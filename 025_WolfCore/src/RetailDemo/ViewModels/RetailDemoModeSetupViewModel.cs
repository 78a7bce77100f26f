/*
 * Drives the screen that downloads retail demo assets and turns demo mode on. The first time the
 * view is shown, it checks connectivity and the service. It then runs the sync on a pool thread,
 * either through the old demo-mode service or, when a delegate was supplied, through the
 * delegate's progress observable; both paths feed the same per-file progress fields. On success it
 * navigates to the screensaver or notifies the delegate. Cancellation hard-resets navigation, and
 * failure shows a retry-or-exit dialog whose retry runs initialization again. The flags isSyncing,
 * hasErrorShown and isNavigatingAway keep each of these steps from running twice.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.FieldBinding;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Util;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.Util.Downloader;

namespace Wolf.Core.RetailDemo.ViewModels
{
    public class RetailDemoModeSetupViewModel : DemoModeViewModelBase
    {
        /// <summary>
        /// Initial status text; later steps overwrite it as the procedure moves through checking
        /// and syncing to complete, cancelled or failed.
        /// </summary>
        public readonly INC<string> ProgressStatus = new NC<string>(AppStrings.strength_mirror_demo_mode_progress_initializing);
        public readonly INC<string> CurrentDownloadingAsset = new NC<string>();
        public readonly INC<long> CurrentAssetDownloadedBytes = new NC<long>();
        public readonly INC<long> CurrentAssetFileBytes = new NC<long>();

        public ICommand CancelSync { get; }
        protected IFatalityService FatalityService { get; }
        protected IWolfTrackingService wolfTrackingService;

        /// <summary>
        /// Progress of the current file from 0 to 100 with one decimal; SetProperty raises the
        /// change notification that Percentage is declared to depend on.
        /// </summary>
        public double CurrentAssetDownloadPercentage
        {
            get { return currentAssetDownloadPercentage; }
            set { SetProperty(ref currentAssetDownloadPercentage, value); }
        }
        private double currentAssetDownloadPercentage;

        /// <summary>
        /// Formatted with one decimal place, so a value of 42 shows as "42.0%".
        /// </summary>
        [DependsOn(nameof(CurrentAssetDownloadPercentage))]
        public string Percentage => $"{CurrentAssetDownloadPercentage:0.0}%";

        /// <summary>
        /// Assigned each time initialization starts a sync; the result of the sync is handled
        /// inside StartSyncProcedure, not by awaiting this task.
        /// </summary>
        protected Task SyncTask { get; private set; }

        /// <summary>
        /// isNavigatingAway lets only the first of completion, reset or disposal leave the screen.
        /// isSyncing stops overlapping sync runs and gates cancellation. hasStartedInitialization
        /// limits automatic startup to the first OnViewShown. hasErrorShown blocks a second error
        /// dialog until StartInitialization clears it.
        /// </summary>
        private bool isNavigatingAway;
        private bool isSyncing;
        private bool hasStartedInitialization;
        private bool hasErrorShown;

        /// <summary>
        /// Created fresh for each sync and disposed and cleared when that sync ends, so a cancel
        /// request while it is null does nothing.
        /// </summary>
        private CancellationTokenSource serviceSyncCTS;
        private IOldRetailDemoMode1Service _oldRetailDemoMode1Service;
        private IDisposable assetDownloadProgressSub;


        public RetailDemoModeSetupViewModel(
            ILocalSettings localSettings,
            IOldRetailDemoMode1Service demoMode1Service,
            IFatalityService fatalityService,
            IWolfTrackingService wolfTrackingService,
            IDelegate vmDelegate =null)
            : base(localSettings, demoMode1Service)
        {
            try
            {
                _oldRetailDemoMode1Service = demoMode1Service;
                FatalityService = fatalityService;
                this.wolfTrackingService = wolfTrackingService;
                Delegate = vmDelegate;

                CancelSync = new MvxCommand(DoCancelSync);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public override async Task OnViewShown()
        {
            if (isDisposed)
            {
                return;
            }

            await base.OnViewShown();

            // Later showings of the view do not restart setup; retries call StartInitialization
            // directly from the error dialog instead.
            if (hasStartedInitialization)
            {
                return;
            }

            hasStartedInitialization = true;
            StartInitialization();
        }

        protected virtual void StartInitialization()
        {
            if (isDisposed)
            {
                return;
            }

            // Cleared here because retry reaches this method as the dialog's cancel action, and a
            // later failure must be able to show a new dialog.
            hasErrorShown = false;

            if (!connectivity.IsConnected)
            {
                ShowWifiErrorRetryDialog();
                return;
            }

            ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_checking_status;

            // Without the service nothing can sync. The error goes to the fatality service when
            // one is present; otherwise a dialog offers only the exit path, which hard-resets
            // navigation.
            if (_oldRetailDemoMode1Service == null)
            {
                Log.Error(LogTag, "The _oldRetailDemoMode1Service was null. This is pretty much a fatal error at this point.");
                if (FatalityService != null)
                {
                    FatalityService.ReportFatalEvent(new NullReferenceException(AppStrings.strength_mirror_demo_mode_error_message_null_service), AppStrings.strength_mirror_demo_mode_error_message_null_service);
                }
                else
                {
                    ShowErrorBeforeHardReset(AppStrings.strength_mirror_demo_mode_error_message_null_service);
                }

                return;
            }

            Log.Trace(LogTag, $"Retail Demo Mode is {(_oldRetailDemoMode1Service.IsInDemoMode ? "already" : "not")} enabled. Beginning sync process.");
            // Runs the sync on a pool thread so this method returns at once.
            SyncTask = Task.Run(StartSyncProcedure);
        }

        /// <summary>
        /// Runs one sync and routes its result. Exceptions are caught and sorted into cancelled or
        /// failed, and the finally block picks exactly one follow-up: completion, hard reset or the
        /// retry prompt.
        /// </summary>
        private async Task StartSyncProcedure()
        {
            if (isSyncing)
            {
                return;
            }

            isSyncing = true;
            var success = false;
            var cancelled = false;
            Exception exception = null;

            try
            {
                success = await BeginServiceSync().ConfigureAwait(false);
            }
            catch (TaskCanceledException ex)
            {
                cancelled = true;
                exception = ex;
            }
            catch (OperationCanceledException ex)
            {
                cancelled = true;
                exception = ex;
            }
            catch (Exception ex)
            {
                exception = ex;
                Log.Trace(LogTag, "Retail Demo Mode asset sync operation encountered an error.", ex);
            }
            finally
            {
                // Cleared before the follow-up, so cancellation is no longer offered and a retry
                // from the dialog can start a new sync.
                isSyncing = false;

                if (success)
                {
                    Log.Trace(LogTag, "Retail Demo Mode successfully enabled.");
                    CompletedSetup();
                }
                else if (cancelled)
                {
                    ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_cancelled;
                    Log.Warn(LogTag, "Retail Demo Mode sync task was cancelled.");
                    HardResetAppNavigation(exception);
                }
                else
                {
                    Log.Error(LogTag, "Retail Demo Mode could not be enabled.");
                    PromptUserToRetryAfterFailedSync(AppStrings.strength_mirror_demo_mode_error_message_unsuccessful, exception);
                }
            }
        }

        /// <summary>
        /// Returns true only when the service returns a non-null result, reports demo mode as on
        /// and finds the stored assets intact. Other errors are logged and yield false, while
        /// cancellations propagate to StartSyncProcedure.
        /// </summary>
        protected virtual async Task<bool> BeginServiceSync()
        {
            ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_syncing;

            // A supplied delegate replaces the service path entirely, including the token source
            // and the progress subscription.
            if (Delegate != null)
            {
                return await BeginServiceSyncWithDelegate();
            }

            serviceSyncCTS?.Dispose();
            serviceSyncCTS = new CancellationTokenSource();

            assetDownloadProgressSub?.Dispose();
            // Bridges the service's ProgressChanged event into an observable; disposing the
            // subscription removes the handler, which the finally block does however the sync
            // ends.
            assetDownloadProgressSub = Observable.FromEventPattern<FileDownloadProgressEventArgs>(
                x => _oldRetailDemoMode1Service.ProgressChanged += x,
                    x => _oldRetailDemoMode1Service.ProgressChanged -= x)
                .SubscribeWithErrorLogging(HandleServiceFileDownloadProgressChanged);
            

            var success = false;

            try
            {
                // Because of short-circuit evaluation, IsInDemoMode and CheckStoredAssetsIntegrity
                // are consulted only after the sync call returns non-null.
                success = await _oldRetailDemoMode1Service.SyncRetailDemoModeFilesFromFeatureFlagAndEnable(serviceSyncCTS?.Token ?? CancellationToken.None).ConfigureAwait(false) != null && _oldRetailDemoMode1Service.IsInDemoMode && _oldRetailDemoMode1Service.CheckStoredAssetsIntegrity();
            }
            catch (TaskCanceledException)
            {
                throw;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, "An error occurred during the Retail Demo Mode asset sync.", ex);
            }
            finally
            {
                assetDownloadProgressSub?.Dispose();
                assetDownloadProgressSub = null;

                serviceSyncCTS?.Dispose();
                serviceSyncCTS = null;
            }

            return success;
        }

        /// <summary>
        /// Adapter for the service path's event pattern; a null pattern or null event args is
        /// ignored.
        /// </summary>
        protected void HandleServiceFileDownloadProgressChanged(EventPattern<FileDownloadProgressEventArgs> eventPattern)
        {
            var eventArgs = eventPattern?.EventArgs;

            if (eventArgs == null)
            {
                return;
            }

            HandleServiceFileDownloadProgressChanged(eventArgs.Filename, eventArgs.DownloadedBytes, eventArgs.FileSizeBytes);
        }

        /// <summary>
        /// Shared by both sync paths. The percentage is 0 when the file size is below 1 byte, which
        /// avoids dividing by zero. Otherwise it is clamped to 0–100 and rounded to one decimal;
        /// for example, 1,234 of 5,000 bytes gives 24.68, stored as 24.7.
        /// </summary>
        private void HandleServiceFileDownloadProgressChanged(string filename, long downloadedBytes, long totalBytes)
        {
            CurrentDownloadingAsset.Value = filename;
            CurrentAssetDownloadedBytes.Value = downloadedBytes;
            CurrentAssetFileBytes.Value = totalBytes;

            CurrentAssetDownloadPercentage = (CurrentAssetFileBytes.Value < 1) ? 0 : Math.Round(MathUtils.Clamp(100d * CurrentAssetDownloadedBytes.Value / CurrentAssetFileBytes.Value, 0d, 100d), 1);
        }

        /// <summary>
        /// Sets the complete status even when navigation is already under way, but leaves the
        /// screen only once. With a delegate, the delegate decides what follows; otherwise the
        /// screensaver navigation helper is called.
        /// </summary>
        private void CompletedSetup()
        {
            ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_complete;

            if (isNavigatingAway)
            {
                return;
            }

            isNavigatingAway = true;

            Log.Trace(LogTag, "Navigating to Retail Mode Screensaver VM.");
            
            if (Delegate != null)
            {
                Delegate.DownloadCompleted();
            }
            else
            {
                GoToRetailDemoModeScreensaverIfInDemoMode(false, null, null);
            }
            DoClose();
        }

        /// <summary>
        /// Error dialog whose confirm action hard-resets navigation; hasErrorShown allows only one
        /// error dialog per attempt.
        /// </summary>
        private void ShowErrorBeforeHardReset(string errorMessage)
        {
            if (hasErrorShown || isDisposed)
            {
                return;
            }

            hasErrorShown = true;
            ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;

#pragma warning disable CS0618 // Type or member is obsolete
            this.ShowSimpleConfirmationDialog(AppStrings.strength_mirror_demo_mode_error_title,
#pragma warning restore CS0618 // Type or member is obsolete
                errorMessage,
                () => HardResetAppNavigation(new InvalidOperationException()), string.Empty, AppStrings.strength_mirror_demo_mode_dialog_exit_demo_mode.ToUpper());
        }

        /// <summary>
        /// Shared by the no-connection path and the failed-sync path. Like
        /// ShowErrorBeforeHardReset, it returns without showing anything once an error dialog has
        /// been shown or the view is disposed.
        /// </summary>
        private void ShowRetryOrExitDialog(string title, string errorMessage, string exitButtonText, string retryButtonText, Action exitButtonAction)
        {
            if (hasErrorShown || isDisposed)
            {
                return;
            }

            hasErrorShown = true;
            ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;

            // The dialog cannot be dismissed. The exit action runs on a pool thread; retry (the
            // cancel button) runs StartInitialization after the dialog closes.
            this.ShowSimpleConfirmationDialog(title, errorMessage, 
                async (C) =>
                {
                    // A null exit action makes the confirm callback return the default result
                    // without running anything.
                    if (exitButtonAction != null)
                    {
                        await Task.Run(exitButtonAction);
                    }

                    return default;
                },
                cancellableOperation: false, onFinished: null,
                (retryButtonText ?? string.Empty).ToUpper(), (exitButtonText ?? string.Empty).ToUpper(), OnConfirmActionTiming.AfterClose,
                onCancel: StartInitialization, dismissible: false, isWarning: true);
        }

        /// <summary>
        /// Exit after a failed sync chooses its destination from connectivity at the time of the
        /// tap, through ResetNavigationAppropriately.
        /// </summary>
        private void PromptUserToRetryAfterFailedSync(string errorMessage, Exception exception)
        {
            ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;

            ShowRetryOrExitDialog(
                AppStrings.strength_mirror_demo_mode_retry_download_title,
                errorMessage,
                AppStrings.strength_mirror_demo_mode_dialog_exit,
                AppStrings.strength_mirror_demo_mode_dialog_retry,
                () => ResetNavigationAppropriately(exception));
        }

        /// <summary>
        /// Shown when there is no connection before syncing. Exit marks first run and returns to
        /// the welcome screen with a WifiException.
        /// </summary>
        private void ShowWifiErrorRetryDialog()
        {
            ProgressStatus.Value = AppStrings.strength_mirror_demo_mode_progress_failed;

            ShowRetryOrExitDialog(
                AppStrings.default_no_wifi_title,
                AppStrings.strength_mirror_demo_mode_no_wifi_message,
                AppStrings.strength_mirror_demo_mode_no_wifi_exit_button,
                AppStrings.strength_mirror_demo_mode_dialog_retry,
                () => SetFirstRunAndGoBackToWelcomeScreen(new Shire.Core.Wifi.WifiException()));
        }

        private void ResetNavigationAppropriately(Exception exception)
        {
            // When the device is offline, Wi-Fi is off, or either service is null, the user is
            // sent back to the welcome screen as a first run; otherwise navigation is hard-reset.
            if (connectivity?.IsConnected != true || wifiService?.IsWifiEnabled != true)
            {
                SetFirstRunAndGoBackToWelcomeScreen(exception);
            }
            else
            {
                HardResetAppNavigation(exception);
            }
        }

        private void SetFirstRunAndGoBackToWelcomeScreen(Exception exception)
        {
            trackingService.FirstRun = true;
            HardResetAppNavigationToWelcomeScreen(exception);
        }

        /// <summary>
        /// Leaves the screen once. With a delegate, the failure is handed to it. Otherwise an
        /// offline device or a first-run state goes to the welcome screen with a cleared stack, and
        /// anything else gets a hard navigation reset. On cancellation, the exception passed in is
        /// the cancellation exception.
        /// </summary>
        private void HardResetAppNavigation(Exception exception)
        {
            if (isNavigatingAway)
            {
                return;
            }

            isNavigatingAway = true;

            if (Delegate != null)
            {
                Delegate.DownloadFailed(exception);
            }
            else
            {
                if (!connectivity.IsConnected || wolfTrackingService.FirstRun )
                {
                    this.GoToViewModelAndClearNavStack<WelcomeViewModel>();

                }
                else
                {
                    HardResetNavigation(false, false);
                }
            }
            DoClose();
        }

        /// <summary>
        /// Uses the same once-only guard as HardResetAppNavigation, but without a delegate it
        /// always goes to the welcome screen.
        /// </summary>
        private void HardResetAppNavigationToWelcomeScreen(Exception exception)
        {
            if (isNavigatingAway)
            {
                return;
            }

            isNavigatingAway = true;

            if (Delegate != null)
            {
                Delegate.DownloadFailed(exception);
            }
            else
            {
                
                this.GoToViewModelAndClearNavStack<WelcomeViewModel>();
            }
            DoClose();
        }

        /// <summary>
        /// Only acts during a sync. The confirm action checks again because the sync may end, or
        /// the view be disposed, while the dialog is open. If the sync throws on the cancelled
        /// token, StartSyncProcedure treats the result as cancelled.
        /// </summary>
        private void DoCancelSync()
        {
            if (isDisposed || !isSyncing)
            {
                return;
            }

#pragma warning disable CS0618 // Type or member is obsolete
            this.ShowSimpleConfirmationDialog(AppStrings.strength_mirror_demo_mode_cancel_sync_title,
#pragma warning restore CS0618 // Type or member is obsolete
                AppStrings.strength_mirror_demo_mode_cancel_sync_message,
                () =>
                    {
                        if (isDisposed || !isSyncing)
                        {
                            return;
                        }

                        serviceSyncCTS?.Cancel();
                    },
                AppStrings.strength_mirror_demo_mode_dialog_continue_download.ToUpper(),
                AppStrings.strength_mirror_demo_mode_dialog_exit_demo_mode.ToUpper());
        }

        /// <summary>
        /// Marks navigation as under way first, so the completion and reset handlers no longer
        /// navigate. It then cancels any running sync and drops the progress subscription before
        /// the base cleanup.
        /// </summary>
        protected override void DisposeDisposableObjects()
        {
            isNavigatingAway = true;
            serviceSyncCTS?.Cancel();
            serviceSyncCTS?.Dispose();
            serviceSyncCTS = null;

            assetDownloadProgressSub?.Dispose();
            assetDownloadProgressSub = null;

            base.DisposeDisposableObjects();
        }

        #region IDelegate

        private IDelegate Delegate { get; }

        /// <summary>
        /// Alternative download source. StartDownloadAsync returns an observable of progress that
        /// completes on success or errors on failure, and DownloadCompleted or DownloadFailed take
        /// over this screen's own navigation.
        /// </summary>
        public interface IDelegate
        {
            Task<IObservable<DownloadProgress>> StartDownloadAsync(CancellationToken cancellationToken);
            void DownloadCompleted();
            void DownloadFailed(Exception exception);
        }

        /// <summary>
        /// Turns the delegate's observable into a task. Completion sets true, and an error faults
        /// the task, so the await rethrows it to StartSyncProcedure. Progress uses the status text
        /// as the file name.
        /// </summary>
        private async Task<bool> BeginServiceSyncWithDelegate()
        {
            serviceSyncCTS?.Dispose();
            serviceSyncCTS = new CancellationTokenSource();

            var tcs = new TaskCompletionSource<bool>();

            assetDownloadProgressSub?.Dispose();
            assetDownloadProgressSub = (await Delegate.StartDownloadAsync(serviceSyncCTS.Token)).Subscribe(
                progress => HandleServiceFileDownloadProgressChanged(progress.Status, progress.BytesReceived, progress.TotalBytes),
                error => tcs.SetException(error),
                () => tcs.SetResult(true)
            );

            // Waits until the observable completes or errors, so a value returned from here is
            // always true.
            var result = await tcs.Task;

            assetDownloadProgressSub?.Dispose();
            assetDownloadProgressSub = null;

            serviceSyncCTS?.Dispose();
            serviceSyncCTS = null;

            return result;
        }

        #endregion
    }
}
