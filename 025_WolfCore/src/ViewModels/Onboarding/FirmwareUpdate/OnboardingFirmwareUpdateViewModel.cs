/*
 * Runs the onboarding firmware step. The constructor shows the preparing state and copies updater
 * progress into Progress and StatusText. Init() either skips ahead for a mock device or runs
 * StartFirmwareUpdate on the thread pool, which turns the checker's status into moving on,
 * starting an update or showing the try-again dialog. While an update runs, the updater's state
 * changes switch the three visibility flags, and completion reconnects the console, shows the done
 * state and navigates on. NavigateToNext passes on the email and flow flag that Init(NavObject)
 * stores.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api;
using fenreVio.Logger;
using static Pelrenia.FitPro1.Utils.Timers;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Shire.Core.Services.Update;
using Shire.Core.Services.Update.Updater;
using Shire.Core.Wifi;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Dialogs.TryAgain;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.Resources;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross;
using Shire.Core.Hollywood;

namespace Wolf.Core.ViewModels.Onboarding.FirmwareUpdate
{
    public class OnboardingFirmwareUpdateViewModel : BaseVideoViewModel
    {
        public const string TabletVideoId = "5727617898001";
        public const string PhoneVideoId = "5727615112001";

        /// <summary>
        /// Chooses the tablet or phone video by IsTablet. The video loops, and the base loading
        /// indicator is turned off.
        /// </summary>
        public override string BrightcoveVideoId
        {
            get { return IsTablet? TabletVideoId : PhoneVideoId; }
        }
        public override bool CanShowLoading { get { return false; } }
        public override bool LoopVideo { get { return true; } }

        /// <summary>
        /// Shows the current step text. While bytes are sent, the progress subscription overwrites
        /// it with a percent line.
        /// </summary>
        public readonly INC<string> StatusText = new NC<string>();
        public readonly INC<string> MessageText = new NC<string>();
        public readonly INC<string> ErrorMessage = new NC<string>();

        /// <summary>
        /// Takes each value the updater reports. RestartFirmwareUpdate sets it back to 0 before a
        /// retry.
        /// </summary>
        public readonly INC<int> Progress = new NC<int>(0);

        /// <summary>
        /// PreparingUpdate, TransferingUpdate and ShowUpdateCompleted each set exactly one of these
        /// three flags to true and the other two to false.
        /// </summary>
        public readonly INC<bool> PreparingVisible = new NC<bool>(false);
        public readonly INC<bool> UploadingVisible = new NC<bool>(false);
        public readonly INC<bool> CompleteVisible = new NC<bool>(false);

        /// <summary>
        /// True while preparing or done, but not during upload. DependsOn names both flags, so a
        /// change to either raises a change for this computed property too.
        /// </summary>
        [Shire.Core.PropertyDependency.Attributes.DependsOn(new []{nameof(PreparingVisible), nameof(CompleteVisible)})]
        public bool ShowUpdateIndicator { get { return PreparingVisible.Value || CompleteVisible.Value; } }

        /// <summary>
        /// A new command is built on every get. It reruns the check without the view reset that
        /// RestartFirmwareUpdate does first.
        /// </summary>
        public ICommand RetryCommand { get { return new MvxAsyncCommand(StartFirmwareUpdate); } }


        /// <summary>
        /// stateChangeSub is made in InitiateUpdate and disposed on failure, on a new subscription
        /// and in Dispose. progressSub lasts from the constructor until Dispose.
        /// </summary>
        private IDisposable stateChangeSub;
        private IDisposable progressSub;

        private readonly IUpdater updater;
        private readonly ICheckUpdateService checker;
        private readonly ILaunchUpdate updateLauncher;
        private readonly IBleConsoleService bleConsoleService;
        private readonly IFenrevioApiService apiService;

        /// <summary>
        /// Guards UpdateCompleteAsync, so a repeated Completed state does not reconnect and
        /// navigate a second time.
        /// </summary>
        private bool updateCompleted;
        private string email;
        private bool isActivationFlow;
        /// <summary>
        /// When set, the update starts even if the checker reports no machine connected.
        /// </summary>
        private bool isDfuRecovery;

        public class NavObject : BaseOnboardingViewModel.NavObject
        {
            public bool IsDfuRecovery { get; set; }
        }

        public OnboardingFirmwareUpdateViewModel(ILocalSettings localSettings, IVideoService videoService, IWifiService wifiService, IUpdater updater, ICheckUpdateService checker, ILaunchUpdate updateLauncher, IBleConsoleService bleConsoleService, IFenrevioApiService apiService)
            : base(localSettings, videoService, wifiService)
        {
            this.updater = updater;
            this.checker = checker;
            this.updateLauncher = updateLauncher;
            this.bleConsoleService = bleConsoleService;
            this.apiService = apiService;

            // The gap placed into the message is a line break on a tablet and a space on a phone.
            MessageText.Value = string.Format(AppStrings.firmware_message, IsTablet ? "\n" : " ");
            PreparingUpdate(AppStrings.firmware_preparing);

            // Each reported value x sets Progress and rewrites StatusText through the percent
            // format. For example, 40 gives the updating text with 40 in it.
            progressSub = updater.WhenProgressChanged.Subscribe(x =>
            {
                Progress.Value = x;
                StatusText.Value = string.Format(AppStrings.firmware_update_updating_firmware_percent, x);
            });
        }

        public virtual void Init(NavObject nav)
        {
            email = nav.Email;
            isActivationFlow = nav.IsActivationFlow;
            isDfuRecovery = nav.IsDfuRecovery;
        }

        /// <summary>
        /// With a mock device the done state shows and the step moves on with no check. Otherwise
        /// the check runs on a background task, so Init returns at once.
        /// </summary>
        public void Init()
        {
            if (bleConsoleService.CurrentDevice is Shire.Core.Ble.Connection.Mocks.MockDevice)
            {
                ShowUpdateCompleted();
                NavigateToNext();
                return;
            }
            Task.Run(StartFirmwareUpdate);
        }

        public override void Dispose()
        {
            if(stateChangeSub != null) stateChangeSub.Dispose();
            if(progressSub != null) progressSub.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Premium users go to the dashboard; a null service or user counts as not premium.
        /// Everyone else goes to the pre-video step with the stored email and flow flag. Both paths
        /// close this step.
        /// </summary>
        protected override void NavigateToNext()
        {
            base.NavigateToNext();
            if (apiService?.CurrentlyAuthenticatedUser?.Premium ?? false)
            {
                NavigateToDashboardViewModel();
                DoClose();
                return;
            }
            ShowViewModel<OnboardingPreVideoViewModel>(new BaseOnboardingViewModel.NavObject { Email = email, IsActivationFlow = isActivationFlow });
            DoClose();
        }

        private async Task StartFirmwareUpdate()
        {
            var status = await checker.CheckForUpdate();
            switch (status)
            {
                case CheckUpdateState.NoUpdateNeeded:
                    NavigateToNext();
                    break;
                // An available update starts only when the ShowAutomaticUpdate setting is on;
                // otherwise the step is skipped.
                case CheckUpdateState.UpdateNeeds:
                    if (localSettings.ShowAutomaticUpdate)
                    {
                        InitiateUpdate();
                    }
                    else
                    {
                        NavigateToNext();
                    }
                    break;
                // In DFU recovery a missing machine still starts the update instead of showing an
                // error.
                case CheckUpdateState.NoMachineConnected:
                    if (isDfuRecovery)
                    {
                        InitiateUpdate();
                        break;
                    }
                    OnError(AppStrings.no_machine_connected);
                    break;
                case CheckUpdateState.NoInternet:
                    OnError(AppStrings.no_internet_firmware);
                    break;
                case CheckUpdateState.Unavailable:
                    OnError(AppStrings.firmware_update_unable_to_update);
                    break;
            }
        }

        /// <summary>
        /// Maps each updater state to a view state. Any state not listed falls back to the plain
        /// preparing text.
        /// </summary>
        private void OnUpdateStateChanged(UpdateState state)
        {
            switch (state)
            {
                case UpdateState.Transfer:
                    TransferingUpdate(AppStrings.firmware_update_transferring);
                    break;
                case UpdateState.Failed:
                    OnUpdateFailed();
                    break;
                case UpdateState.Completed:
                    // Not awaited: the handler returns at once while the completion sequence runs
                    // on by itself.
                    UpdateCompleteAsync();
                    break;
                case UpdateState.Initializing:
                    PreparingUpdate(AppStrings.firmware_preparing);
                    break;
                case UpdateState.ActivateReset:
                    PreparingUpdate(AppStrings.firmware_update_activate_and_reset);
                    break;
                case UpdateState.Scanning:
                    PreparingUpdate(AppStrings.firmware_scanning_equipment);
                    break;
                default:
                    PreparingUpdate(AppStrings.firmware_preparing);
                    break;
            }
        }

        private void PreparingUpdate(string message)
        {
            StatusText.Value = message;
            PreparingVisible.Value = true;
            UploadingVisible.Value = false;
            CompleteVisible.Value = false;
        }

        private void TransferingUpdate(string message)
        {
            StatusText.Value = message;
            PreparingVisible.Value = false;
            UploadingVisible.Value = true;
            CompleteVisible.Value = false;
        }

        /// <summary>
        /// Stores the specific reason in ErrorMessage, then shows the shared try-again dialog.
        /// </summary>
        private void OnError(string message)
        {
            ErrorMessage.Value = message;
            ShowErrorDialog();
        }

        /// <summary>
        /// Drops the state subscription, so later states from the failed run no longer change the
        /// view.
        /// </summary>
        private void OnUpdateFailed()
        {
            stateChangeSub?.Dispose();
            ShowErrorDialog();
        }

        private void ShowErrorDialog()
        {
            // Dismissing the dialog moves on to the next step, and Retry goes through
            // RestartFirmwareUpdate. Two error hints are shown and the other three slots are None.
            ShowDialogViewModel<TryAgainViewModel>(new TryAgainDialogInitializationData
                                                   {
                                                       OnDismiss = NavigateToNext,
                                                       CanClose = true,
                                                       IsOnboarding = true,
                                                       ErrorText = AppStrings.firmware_update_error,
                                                       Error1 = TryAgainErrors.FirmewareWifi,
                                                       Error2 = TryAgainErrors.FirmwareRestart,
                                                       Error3 = TryAgainErrors.None,
                                                       Error4 = TryAgainErrors.None,
                                                       Error5 = TryAgainErrors.None,
                                                       Retry = RetryUpdate,
                                                   });
        }

        private void RetryUpdate()
        {
            RestartFirmwareUpdate();
        }

        private void InitiateUpdate()
        {
            // Disposes the old subscription first, so a retry does not leave two handlers reacting
            // to each state.
            stateChangeSub?.Dispose();
            // The handler is attached before the launch call, so states raised after launching
            // reach it. The timer started here is ended in UpdateCompleteAsync.
            stateChangeSub = updater.WhenUpdateStateChanged.Subscribe(OnUpdateStateChanged);
            UpdateFirmwareTimer.Start();
            updateLauncher.UpdateConnectedMachine(false);
        }

        /// <summary>
        /// Waits 2 s, then tries to reconnect to the cached console; a failure is only logged. It
        /// then shows the done state, waits 1 s and navigates on, so at least 3 s pass before
        /// leaving.
        /// </summary>
        private async Task UpdateCompleteAsync()
        {
            if (updateCompleted)
            {
                Log.Trace("Updating", "Firmware update already completed");
                return;
            }
            Log.Trace("Updating", "Firmware update completed");
            updateCompleted = true;
            UpdateFirmwareTimer.End("Done updating firmware");
            await Task.Delay(TimeSpan.FromSeconds(2));
            try
            {
                await bleConsoleService.ConnectToCachedConsole();
            }
            catch (Exception e)
            {
                Log.Trace("Updating", "Reconnect to cached console failed: " + e.Message);
            }
            ShowUpdateCompleted();
            await Task.Delay(TimeSpan.FromSeconds(1));
            NavigateToNext();
        }

        private void ShowUpdateCompleted()
        {
            PreparingVisible.Value = false;
            UploadingVisible.Value = false;
            CompleteVisible.Value = true;
            StatusText.Value = AppStrings.firmware_update_done;
        }

        /// <summary>
        /// Resets the view to preparing with Progress at 0. A connected console is checked again at
        /// once. Otherwise a closable BLE scanning dialog runs first, and the check starts when it
        /// finishes.
        /// </summary>
        private void RestartFirmwareUpdate()
        {
            PreparingUpdate(AppStrings.firmware_preparing);
            Progress.Value = 0;
            if (bleConsoleService.ConnectionState == ConsoleConnectionState.Connected)
            {
                Task.Run(StartFirmwareUpdate);
                return;
            }
            ShowBleScanningDialog(canClose: true, onFinished: () => Task.Run(StartFirmwareUpdate));
        }
    }
}
