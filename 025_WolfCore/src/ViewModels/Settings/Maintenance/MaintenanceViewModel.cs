/*
 * Backs the maintenance settings screen, which checks for and launches updates for the connected
 * machine and offers incline calibration, a recoverable-device scan, network diagnostics, deletion
 * of retail demo assets and an app data reset. The constructor picks how calibration availability
 * is tracked: from console changes on a built-in unit, or from the BLE connection state otherwise.
 * If neither applies, it closes the screen. Showing the view, and each Wi-Fi, console or
 * connection change, starts an update check on the thread pool. Resetting app data replaces the
 * secure blob cache and passes the new cache to the services that hold it.
 */
using System;
using System.IO;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using Akavache.Sqlite3;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using PCLStorage;
using Shire.Core;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.ShireMvx;
using Shire.Core.Services.Update;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using Splat;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.InAppPurchase;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Dialogs;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.Settings.Maintenance
{
    public class MaintenanceViewModel : AutoUpdateViewModel
    {
        // Dependencies
        readonly ICheckUpdateService checkUpdateService;
        readonly ILaunchUpdate launchUpdateService;
        readonly IFenrevioApiService apiService;
        protected readonly IBlobCacheService blobCacheService;
        readonly IBleConsoleService bleConsoleService;
        readonly IWorkoutEstimationCache workoutEstimateCache;

        // Subscriptions
        IDisposable wifiSubscriber;
        IDisposable canCalibrateSubscriber;

        /// <summary>
        /// Missing settings read as false, which sends the constructor down the BLE branch.
        /// </summary>
        public bool IsBuiltIn { get { return localSettings?.IsBuiltIn ?? false; } }

        public ICommand StartUpdate { get { return new MvxCommand(LaunchUpdate); } }
        public ICommand SelectCalibration { get { return new MvxCommand(ShowCalibration); } }
        public ICommand SelectResetData { get { return new MvxCommand(ShowResetDataConfirmDialog); } }
        public ICommand ScanForRecoverableMachine { get { return new MvxCommand(ScanForRecoverableEquipment); } }

        public readonly INC<CheckUpdateState> UpdateStatus = new NC<CheckUpdateState>();

        /// <summary>
        /// Computed from UpdateStatus and IsUpdating, the two values named in DependsOn. It also
        /// serves as the guard that makes StartCheckForUpdate skip a check while one is running or
        /// an update is in progress.
        /// </summary>
        [DependsOn(nameof(UpdateStatus), nameof(IsUpdating))]
        public bool IsBusy { get { return UpdateStatus.Value == CheckUpdateState.Busy || IsUpdating.Value; } }

        /// <summary>
        /// The scan button shows only when the last check found nothing to do, not while busy or
        /// when an update is available.
        /// </summary>
        [DependsOn(nameof(UpdateStatus))]
        public bool ShowScanBtn { get { return UpdateStatus.Value == CheckUpdateState.NothingToDo; } }

        [DependsOn(nameof(UpdateStatus), nameof(IsUpdating))]
        public bool IsUpdateButtonClickable { get { return UpdateStatus.Value == CheckUpdateState.UpdateAvailable && !IsUpdating.Value; } }

        /// <summary>
        /// IsStartingUpdate and IsFinishingingUpdate pick out the two ends of an update run. For
        /// example, IsUpdating true with ProgressPercent 0 is starting and with 100 is finishing,
        /// while a value such as 40 gives neither.
        /// </summary>
        [DependsOn(nameof(ProgressPercent), nameof(IsUpdating))]
        public bool IsStartingUpdate { get { return IsUpdating.Value && ProgressPercent.Value == 0; } }

        [DependsOn(nameof(ProgressPercent), nameof(IsUpdating))]
        public bool IsFinishingingUpdate { get { return IsUpdating.Value && ProgressPercent.Value == 100; } }
        public readonly INC<bool> CanCalibrate = new NC<bool>();

        public readonly INC<bool> IsUpdating = new NC<bool>();

        /// <summary>
        /// Starts true. A scan sets it false, and a 30-second timer sets it back, so the scan
        /// button can stay disabled for that span.
        /// </summary>
        public readonly INC<bool> ReadyToScanForMachine = new NC<bool>(true);
        public readonly INC<int> ProgressPercent = new NC<int>();

        /// <summary>
        /// The network diagnostics run where the app has them (their service registered).
        /// </summary>
        public bool CanRunDiagnostics => Mvx.CanResolve<fenreVio.NetworkDiagnostics.INetworkDiagnostics>();
        public ICommand SelectNetworkDiagnostics => new MvxCommand(() => ShowDialogViewModel<NetworkDiagnosticsViewModel>());

        /// <summary>
        /// The retail demo's downloaded assets: listed where the demo's repository can delete them, clickable while
        /// it has any to delete.
        /// </summary>
        public bool IsClearRdmAssetsVisible => RdmAssets != null;
        public readonly INC<bool> IsClearRdmAssetsClickable = new NC<bool>();
        public ICommand SelectDeleteRdmAssets => new MvxCommand(DeleteRdmAssets);

        /// <summary>
        /// Resolved fresh on each read. It is null when no repository factory is registered or the
        /// main repository does not support deletion, and a null value hides the clear-assets
        /// entry.
        /// </summary>
        DemoMode.RetailDemoMode2.Repository.IRetailDemoMode2DeletableRepository RdmAssets =>
            Mvx.TryResolve(out DemoMode.RetailDemoMode2.Repository.IRetailDemoMode2RepositoryFactory repositories)
                ? repositories.GetMainRepository() as DemoMode.RetailDemoMode2.Repository.IRetailDemoMode2DeletableRepository
                : null;

        void DeleteRdmAssets()
        {
            var assets = RdmAssets;
            // Re-reading RdmAssets and checking CanDeleteAssets first means a tap with nothing to
            // delete does nothing. Afterwards, the clickable flag follows whatever assets remain.
            if (assets == null || !assets.CanDeleteAssets())
                return;
            assets.DeleteAllAssets();
            IsClearRdmAssetsClickable.Value = assets.CanDeleteAssets();
        }

        public MaintenanceViewModel(ILocalSettings localSettings,
                                    ICheckUpdateService checkUpdateService,
                                    ILaunchUpdate launchUpdateService,
                                    IFenrevioApiService apiService,
                                    IBlobCacheService blobCacheService,
                                    IWorkoutEstimationCache workoutEstimateCache,
                                    IBleConsoleService bleConsoleService = null)
            : base(localSettings)
        {
            this.checkUpdateService = checkUpdateService;
            this.launchUpdateService = launchUpdateService;
            this.apiService = apiService;
            this.blobCacheService = blobCacheService;
            this.workoutEstimateCache = workoutEstimateCache;
            this.bleConsoleService = bleConsoleService;

            // If aip or its network-state stream is null, no subscription is made and Dispose
            // skips it.
            wifiSubscriber = aip?.WhenNetworkStateChanged?.SubscribeWithErrorLogging(OnWifiStateChange);

            if (IsBuiltIn)
            {
                // On a built-in unit, calibration depends only on the console reporting
                // CanSetIncline, with missing settings, console or info read as false.
                CanCalibrate.Value = localSettings?.Console?.ConsoleInfo?.CanSetIncline ?? false;
                canCalibrateSubscriber = localSettings.WhenConsoleChanged?.SubscribeWithErrorLogging(OnConsoleChanged);
            }
            else if (bleConsoleService != null)
            {
                // Over BLE the console must also be connected. For example, a connected console
                // whose info lacks CanSetIncline still gives false.
                CanCalibrate.Value = bleConsoleService.ConnectionState == ConsoleConnectionState.Connected &&
                                     localSettings.Console?.ConsoleInfo?.CanSetIncline == true;
                canCalibrateSubscriber = bleConsoleService.WhenConnectionStateChanged?.Subscribe(OnConnectionStateChange);
            }
            else
            {
                // When the unit is not built in and no BLE service was given, calibration state
                // cannot be tracked, so the screen closes right after construction.
                Log.Error("Settings", $"The IBleConsoleService could not resolve.  Closing the MaintenanceViewModel");
                DoClose();
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // IsUpdating is reset on each show, so the properties derived from it start from a
            // not-updating state.
            IsUpdating.Value = false;
            IsClearRdmAssetsClickable.Value = RdmAssets?.CanDeleteAssets() == true;
            RegisterForStartButton();
            // Not awaited: the check runs on the thread pool, so showing the view does not wait
            // for it.
            Task.Run(StartCheckForUpdate);
        }

        public override void Dispose()
        {
            wifiSubscriber?.Dispose();
            wifiSubscriber = null;

            canCalibrateSubscriber?.Dispose();
            canCalibrateSubscriber = null;

            base.Dispose();
        }

        void OnWifiStateChange(WifiNetworkState wifiState)
        {
            Task.Run(StartCheckForUpdate);
        }

        void OnConnectionStateChange(ConsoleConnectionState connectionState)
        {
            // Recomputed with the same rule as the BLE constructor branch. A fresh update check
            // then starts, since the connected machine may have changed.
            CanCalibrate.Value = connectionState == ConsoleConnectionState.Connected && localSettings?.Console?.ConsoleInfo?.CanSetIncline == true;
            Task.Run(StartCheckForUpdate);
        }

        void ScanForRecoverableEquipment()
        {
            Log.Trace("Updating", $"Scanning for updateable equipment");
            // TryResolve leaves the service null when none is registered. The scan is then
            // skipped, but the button is still disabled for the 30 seconds.
            Mvx.TryResolve(out IDfuConnectionService dfuConnectionService);

            dfuConnectionService?.ScanForRecoverableDevices(null, false, false);
            ReadyToScanForMachine.Value = false;
            Observable.Timer(TimeSpan.FromSeconds(30))
                      .SubscribeWithErrorLogging((_) =>
                      {
                          ReadyToScanForMachine.Value = true;
                      });
        }

        void OnConsoleChanged(Shire.Core.FitPro.Console.FenreVioProConsole console)
        {
            CanCalibrate.Value = localSettings?.Console?.ConsoleInfo?.CanSetIncline ?? false;
            Task.Run(StartCheckForUpdate);
        }

        async Task StartCheckForUpdate()
        {
            // While a check or an update is running, a new request is logged and dropped rather
            // than queued.
            if (IsBusy)
            {
                Log.Trace("Updating", $"Update is already busy: {UpdateStatus.Value}");
                return;
            }

            // Busy is set before awaiting, so IsBusy stays true for the whole check. The awaited
            // result, such as UpdateAvailable or NothingToDo, then replaces it.
            UpdateStatus.Value = CheckUpdateState.Busy;
            UpdateStatus.Value = await checkUpdateService.CheckForUpdate();
        }

        void LaunchUpdate()
        {
            // IsUpdating is raised first, which disables the update button and makes IsBusy true
            // so update checks are skipped. OnViewShown clears it again.
            IsUpdating.Value = true;
            launchUpdateService.UpdateConnectedMachine(attemptToRecover: false);
        }

        void ShowCalibration()
        {
            // Tablets present the calibration dialog over this maintenance screen through the
            // presentation bundle. Phones navigate to a separate calibration page.
            if (platformInfo.IsTablet)
                ShowViewModel<MaintenanceViewModel>(presentationBundle: ShireViewParams.DialogView<CalibrateInclineDialogViewModel>(false));
            else
                ShowViewModel<PhoneCalibrateInclineViewModel>();
        }

        void ShowResetDataConfirmDialog()
        {
            // The confirm action runs before the dialog closes. The completion callback logs
            // whether the reset faulted or completed.
            this.ShowSimpleConfirmationDialog(AppStrings.reset_app_data_title.ToUpper(),
                                              AppStrings.reset_app_data_dialog,
                                              async (_) =>
                                              {
                                                  await ResetAppData();
                                                  return null;
                                              },
                                              false,
                                              (task) =>
                                              {
                                                  if (task.IsFaulted) Log.Error("Settings", $"Could not reset user's app data: {task.Exception?.GetBaseException()?.ToString() ?? "<null>"}");
                                                  else if (task.IsCompleted) Log.Trace("Settings", $"User's app data was reset.");
                                              },
                                              AppStrings.cancel.ToUpper(),
                                              AppStrings.yes.ToUpper(),
                                              Dialogs.SimpleConfirmation.OnConfirmActionTiming.BeforeClose);
        }

        protected async Task ResetAppData()
        {
            // Passing no avatar factory skips the final hand-off step in RebuildSecureCache.
            await RebuildSecureCache(avatarFactory: null);
        }

        async Task RebuildSecureCache(IUserAvatarImage avatarFactory)
        {
            // The old cache is disposed and its Shutdown awaited before the directory is wiped, so
            // it has finished closing first.
            if (blobCacheService.Secure != null)
            {
                blobCacheService.Secure.Dispose();
                await blobCacheService.Secure.Shutdown;
                blobCacheService.Secure = null;
            }

            // About to lose access to SECRETS
            Mvx.Resolve<IPlatformWolfAppSetup>()?.NukeSecureCacheDir();

            // The new encrypted cache is created as secret.db in the secret cache directory, using
            // the encryption provider registered with Splat and Akavache's task-pool scheduler.
            string cacheDir = CommonWolfAppSetup.SecretCacheDirectory;
            var cachePath = Path.Combine(cacheDir, "secret.db");

            var encryptionProvider = Splat.Locator.Current.GetService<IEncryptionProvider>();
            var newSecureCache = new SQLiteEncryptedBlobCache(cachePath, encryptionProvider, BlobCache.TaskpoolScheduler);

            // Each holder of the old cache shown here gets the new one: the blob cache service,
            // local settings, the API service and, if registered, the in-app purchase service.
            blobCacheService.Secure = newSecureCache;
            localSettings.Cache = newSecureCache;

            apiService.SecureCache = newSecureCache;

            if (Mvx.TryResolve<IInAppPurchaseService>(out var ipis))
                ipis.Cache = newSecureCache;

            if (avatarFactory != null)
                avatarFactory.BlobCacheService = blobCacheService;

            Log.Trace("DeviceAdmin", "Done rebuilding Secure cache.");
        }
    }
}
