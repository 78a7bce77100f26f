/*
 * Shows firmware update status by subscribing to the updater's state, progress and is-updating
 * streams in Init. Each state is mapped to a status string and a single visible UI section. Retry
 * checks Bluetooth, skips a recoverable console, then launches the update; a Success state stops
 * the timer and reconnects the console. Subscriptions are dropped on close or dispose, so Init
 * must run again for a reused instance to receive events.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.DeviceInfo;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using static Pelrenia.FitPro1.Utils.Timers;
using Shire.Core.Services;
using Shire.Core.Services.Update;
using Shire.Core.Services.Update.Updater;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Utils;
using System.Windows.Input;
using Pelrenia.Core.Ble.Service;

namespace Wolf.Core.ViewModels.Settings.Maintenance
{
    public class SettingsUpdateViewModel : BaseViewModel
    {
        /// <summary>
        /// These are kept so that Init can replace them and CleanSubscriptions can drop them.
        /// </summary>
        IDisposable stateChangeSub, progressSub, updateStartedSub;

        readonly IUpdater updater;
        readonly IBleConsoleService bleConsoleService;
        readonly ILaunchUpdate updateLauncher;

        /// <summary>
        /// This yields -1 when no updater was injected.
        /// </summary>
        public int Size => updater?.UpdateSize ?? -1;

        /// <summary>
        /// This remembers the last state handled, so repeated Success notifications run the success
        /// actions only once.
        /// </summary>
        UpdateState previousState;

        public readonly INC<string> StatusText = new NC<string>();
        public readonly INC<string> Message = new NC<string>();
        public readonly INC<int> Progress = new NC<int>(0);

        public readonly INC<bool> PreparingVisible = new NC<bool>(true);
        public readonly INC<bool> UploadingVisible = new NC<bool>(false);
        public readonly INC<bool> SuccessVisible = new NC<bool>(false);
        public readonly INC<bool> FailedVisible = new NC<bool>(false);

        /// <summary>
        /// This stays false until WhenIsUpdatingChanged first emits.
        /// </summary>
        public readonly INC<bool> CanClose = new NC<bool>();

        public ICommand RetryCommand => new MvxAsyncCommand(Retry);

        public SettingsUpdateViewModel(
            ILocalSettings localSettings,
            IUpdater updater,
            ILaunchUpdate updateLauncher
        ) : base(localSettings)
        {
            this.updater = updater;
            this.updateLauncher = updateLauncher;

            // TryResolve leaves bleConsoleService null when no such service is registered.
            Mvx.TryResolve(out bleConsoleService);

            StatusText.Value = AppStrings.ble_update_preparing;
        }

        /// <summary>
        /// Each old subscription is disposed before its replacement is made, so calling Init twice
        /// leaves one handler per stream, not two.
        /// </summary>
        public void Init()
        {
            stateChangeSub?.Dispose();
            stateChangeSub = updater.WhenUpdateStateChanged.Subscribe(OnUpdateStateChanged);

            progressSub?.Dispose();
            progressSub = updater.WhenProgressChanged.Subscribe(x => Progress.Value = x);

            updateStartedSub?.Dispose();
            updateStartedSub = updater.WhenIsUpdatingChanged.Subscribe(OnUpdating);
        }


        /// <summary>
        /// Each state is mapped to a status string and one UI section. FailedDisconnect keeps the
        /// preparing section rather than the failed one. Any state not listed, such as Waiting,
        /// falls to the default case and shows the preparing text.
        /// </summary>
        void OnUpdateStateChanged(UpdateState state)
        {
            Log.Trace("Updating", $"DFU - SettingsUpdateViewModel.OnUpdateStateChanged() was call with state: {state}");

            switch (state)
            {
                case UpdateState.TransferComplete:
                    StatusText.Value = AppStrings.ble_update_transfer_complete;
                    ShowUISection(preparing: true);
                    break;
                case UpdateState.Active:
                    StatusText.Value = AppStrings.ble_update_activate_and_reset;
                    ShowUISection(preparing: true);
                    break;
                case UpdateState.Uploading:
                    StatusText.Value = AppStrings.ble_update_transfering;
                    ShowUISection(updating: true);
                    break;
                case UpdateState.FailedDisconnect: //disconnect
                    StatusText.Value = AppStrings.ble_update_disconnected_before_complete;
                    ShowUISection(preparing: true);
                    break;
                case UpdateState.Failed:
                    StatusText.Value = AppStrings.ble_update_failed;
                    ShowUISection(failed: true);
                    // Only the plain Failed state asks the user to enable Bluetooth.
                    RequestEnableBluetooth(true);
                    break;
                case UpdateState.Success:
                    // For example, if Success arrives twice in a row, the second call skips this
                    // block and only records previousState, avoiding a second disconnect and
                    // reconnect.
                    if (state != previousState)
                    {
                        StatusText.Value = AppStrings.ble_update_done;
                        ShowUISection(success: true);

                        // This ends the timer started in Retry just before the update launch.
                        UpdateFirmwareTimer.End("Done updating firmware");

                        // Force disconnect so that we know the new model number.
                        bleConsoleService.DisconnectImmediate(forgetDevice: false);
                        // Then reconnect to the console
                        bleConsoleService.ConnectToCachedConsole();
                    }
                    break;
                default:
                    StatusText.Value = AppStrings.ble_update_preparing;
                    ShowUISection(preparing: true);
                    break;
            }
            
            // This is updated for every state, including Success repeats, after the switch has
            // used the old value.
            previousState = state;
        }



        /// <summary>
        /// The dialog can be closed only while no update is running.
        /// </summary>
        void OnUpdating(bool isUpdating)
        {
            CanClose.Value = !isUpdating;
        }

        /// <summary>
        /// Every call sets all four flags, so passing one flag hides the other three sections.
        /// </summary>
        void ShowUISection(bool preparing = false, bool updating = false, bool failed = false, bool success = false)
        {
            PreparingVisible.Value = preparing;
            UploadingVisible.Value = updating;
            FailedVisible.Value = failed;
            SuccessVisible.Value = success;
        }

        private class AbortUpdateException : Exception
        {
            public AbortUpdateException(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// If the console is not built in and Bluetooth is off, Retry only asks for Bluetooth and
        /// returns. Otherwise it resets the UI to preparing, and returns early if the console check
        /// reports true. It then reports Waiting, which hits the default case, and starts the timer
        /// and the update launch.
        /// </summary>
        async Task Retry()
        {
            //if a physical console, we should prompt the user to turn on bluetooth if off
            if (!localSettings.IsBuiltIn)
            {
                IBleRadioStatusService btService;
                // If no radio status service is registered, the Bluetooth check is skipped and the
                // update goes ahead.
                if (Mvx.TryResolve(out btService))
                {
                    if (!btService.IsBluetoothRadioEnabled())
                    {
                        //prompt for bluetooth
                        RequestEnableBluetooth(true);
                        //bail
                        return;
                    }
                }
            }
            
            ShowUISection(preparing: true);
            StatusText.Value = AppStrings.ble_update_preparing;

            // Do not update if we need to perform a bootloader only upate.
            if (await CheckForRecoverableConsole(null))
                return;

            //since we're immediately calling to update, treat as in-progress.
            OnUpdateStateChanged(UpdateState.Waiting);
            try
            {
                // The timer is started before the launch so that the Success branch can end it.
                UpdateFirmwareTimer.Start();
                updateLauncher.UpdateConnectedMachine(true);
            }
            catch (AbortUpdateException e)
            {
                DoClose();
                Message.Value = e.Message;
            }
            catch (Exception e)
            {
                Log.Error("Updating", $"Exception => {e}");

                // Any other exception is logged and routed through the Failed state, which shows
                // the failed section and asks for Bluetooth.
                OnUpdateStateChanged(UpdateState.Failed);
            }
        }

        protected override void DoClose()
        {
            // Subscriptions are dropped before closing so that later updater events no longer
            // change this view model.
            CleanSubscriptions();
            base.DoClose();
        }

        public override void Dispose()
        {
            CleanSubscriptions();
            base.Dispose();
        }

        /// <summary>
        /// Each field is set to null after disposal, so a second call, such as Dispose after
        /// DoClose, does nothing.
        /// </summary>
        void CleanSubscriptions()
        {
            stateChangeSub?.Dispose();
            stateChangeSub = null;

            progressSub?.Dispose();
            progressSub = null;

            updateStartedSub?.Dispose();
            updateStartedSub = null;
        }
    }
}
