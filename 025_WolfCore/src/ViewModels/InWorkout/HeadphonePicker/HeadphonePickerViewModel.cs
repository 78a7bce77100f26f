/*
 * Runs the headphone or Bluetooth device picker. Once the view is shown it starts the connection
 * helper, subscribes to found devices and begins a scan. Found devices reach Devices at most about
 * once per two seconds; ones that arrive sooner are buffered and added together by a one-shot
 * timer, and each batch is followed by a re-sort. When a scan ends, disconnected, unbonded items
 * that were not seen in that scan are removed. Tapping an item bonds or unbonds it through the
 * helper, and Dispose stops the helper and disposes every item.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Ble.Headphone;
using Wolf.Core.Services;
using fenreVio.Collections;
using Pelrenia.Core.Util;
using System.Reactive.Linq;

namespace Wolf.Core.ViewModels.InWorkout.HeadphonePicker
{
    public class HeadphonePickerViewModel: BaseViewModel
    {
        public string HeaderText
        {
            // The header and instructions switch between headphone strings and generic Bluetooth
            // strings depending on whether the current console is a club console.
            get => currentConsoleService.IsCurrentConsoleClub ?
                   Resources.AppStrings.headphones_picker_title :
                   Resources.AppStrings.bluetooth_device_picker_title;
        }

        public string InstructionsText
        {
            get => currentConsoleService.IsCurrentConsoleClub ?
                   Resources.AppStrings.headphones_picker_instructions :
                   Resources.AppStrings.bluetooth_device_picker_instructions;
        }

        public string LoadingText => Resources.AppStrings.headphones_picker_loading_text;

        protected readonly HeadphoneConnectionHelperBase ConnectionHelper;

        /// <summary>
        /// A new command is built on each read of this property.
        /// </summary>
        public MvxAsyncCommand<HeadphonePickerItemViewModel> HandleConnection => 
            new MvxAsyncCommand<HeadphonePickerItemViewModel>(DoHandleConnection);

        /// <summary>
        /// Example: a device handled at t=0 shows at once; one found at t=0.5s is buffered and a
        /// timer is set for t=2s; one found at t=1.2s joins that buffer without a new timer.
        /// </summary>
        public static readonly TimeSpan MinimumFoundDeviceUpdateInterval = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Starts at the default DateTime, so the first found device is always shown immediately.
        /// </summary>
        private DateTime lastFoundDeviceUpdate;
        /// <summary>
        /// Holds the ids seen since the last scan ended; OnScanEnded uses it to pick which
        /// disconnected items to drop and then clears it.
        /// </summary>
        private readonly ISet<Guid> headphonesFoundInLatestScan;

        public readonly ImprovedObservableCollection<HeadphonePickerItemViewModel> Devices = new ImprovedObservableCollection<HeadphonePickerItemViewModel>();

        private readonly IList<IHeadphone> foundDevices = new List<IHeadphone>();

        private IDisposable deviceFoundSub;
        private IDisposable addFoundDevicesTimerSub;

        public HeadphonePickerViewModel(ILocalSettings localSettings,
            HeadphoneConnectionHelperBase connectionHelper,
            Shire.Core.Services.ICurrentConsoleService currentConsoleService)
            : base(localSettings)
        {
            ConnectionHelper = connectionHelper;
            headphonesFoundInLatestScan = new HashSet<Guid>();
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // This guard keeps repeated OnViewShown calls from creating more than one found-device
            // subscription.
            if (deviceFoundSub == null)
            {
                deviceFoundSub = ConnectionHelper.OnDeviceFound.SubscribeWithErrorLogging(AddFoundDevice);
            }

            // Removing first keeps the handler attached only once across repeated showings.
            ConnectionHelper.ScanEnded -= OnScanEnded;
            ConnectionHelper.ScanEnded += OnScanEnded;

            // With ConfigureAwait(false) the rest of this method, including BeginScan, may run off
            // the main thread.
            await ConnectionHelper.Start().ConfigureAwait(false);
            // closed while the helper waited for the radio (its Stop ended the wait): no scan for it
            if (isDisposed)
                return;
            fenreVio.Logger.Log.Trace(
                nameof(Shire.Core.Ble.Headphone).Split('.').Last(),
                $"{nameof(HeadphonePickerViewModel)} starting scan.");
            BeginScan();
        }

        private void AddFoundDevice(IHeadphone device)
        {
            // The lock is needed because found events and the main-thread clear in OnScanEnded can
            // reach the set from different threads.
            lock (headphonesFoundInLatestScan)
            {
                headphonesFoundInLatestScan.Add(device.Id);
            }

            var timeSinceLastUpdate = DateTime.UtcNow - lastFoundDeviceUpdate;
            if (timeSinceLastUpdate > MinimumFoundDeviceUpdateInterval)
            {
                lastFoundDeviceUpdate = DateTime.UtcNow;
                UpdateDevice(device);
            }
            else
            {
                lock (foundDevices)
                {
                    foundDevices.Add(device);
                    // Only one timer is pending at a time; later arrivals just join the buffer
                    // until it fires.
                    if (addFoundDevicesTimerSub == null)
                    {
                        // The timer is due at an absolute time, two seconds after the last applied
                        // update, not two seconds from now.
                        var timerStart = lastFoundDeviceUpdate + MinimumFoundDeviceUpdateInterval;
                        addFoundDevicesTimerSub = Observable.Timer(timerStart).Subscribe(_ => AddFoundDevicesAndDisposeTimerOnMainThread());
                    }
                }
            }
        }

        private void UpdateDevice(IHeadphone device) => InvokeOnMainThread(() =>
            {
                if (device == null) return;
                AddDevice(device);
                Devices.SortDevices();
            });

        private void AddDevice(IHeadphone device)
        {
            // Matching by id means repeated reports of the same device add nothing, so each device
            // appears once however often it is found.
            var deviceVm = Devices.FirstOrDefault(x => x.Device.Value.Id == device.Id);

            if (deviceVm == null)
            {
                deviceVm = new HeadphonePickerItemViewModel(localSettings, ConnectionHelper, device);
                Devices.Add(deviceVm);
                // A state change on any item re-sorts the list, so a device that becomes Connected
                // moves to the top.
                deviceVm.State.Changed -= SortDevices;
                deviceVm.State.Changed += SortDevices;
            }
        }

        private void SortDevices(object sender, EventArgs e)
        {
            Devices.SortDevices();
        }

        private void AddFoundDevicesAndDisposeTimerOnMainThread() => InvokeOnMainThread(() =>
            {
                lock (foundDevices)
                {
                    // Drains the buffer in arrival order; AddDevice's id check absorbs duplicates
                    // in the buffer.
                    while (foundDevices.Any())
                    {
                        var nextDevice = foundDevices[0];
                        foundDevices.RemoveAt(0);
                        AddDevice(nextDevice);
                    }

                    Devices.SortDevices();

                    // Clearing the field lets the next throttled arrival schedule a new timer, and
                    // the timestamp restarts the two-second window from this flush.
                    addFoundDevicesTimerSub?.Dispose();
                    addFoundDevicesTimerSub = null;
                    lastFoundDeviceUpdate = DateTime.UtcNow;
                }
            });

        private void OnScanEnded(object sender, EventArgs args) => InvokeOnMainThread(() =>
            {
                lock (headphonesFoundInLatestScan)
                {
                    // ToList takes a snapshot so items can be removed from Devices during the
                    // loop.
                    foreach (var headphone in Devices.Where(IsDisconnectedAndNotInLatestScan).ToList())
                    {
                        headphone.State.Changed -= SortDevices;
                        Devices.Remove(headphone);
                        headphone.Dispose();
                    }

                    // Clearing the set means the next scan's record starts empty.
                    headphonesFoundInLatestScan.Clear();
                }
            });

        private bool IsDisconnectedAndNotInLatestScan(HeadphonePickerItemViewModel item)
        {
            if (item.State.Value != HeadphoneDeviceState.Disconnected)
                return false;

            var device = item.Device.Value;

            // An item with no device is always removable; otherwise it is kept if its bond state
            // is anything but Unbonded or if it was seen in the latest scan.
            return device == null ||
                   (ConnectionHelper.GetCurrentBondState(device) == BondState.Unbonded && !headphonesFoundInLatestScan.Contains(device.Id));
        }

        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            // set before the helper's Stop, which may end Start's wait at once (OnViewShown then starts no scan)
            isDisposed = true;
            CleanUp();
            base.Dispose();
        }

        private void CleanUp()
        {
            deviceFoundSub?.Dispose();
            deviceFoundSub = null;

            ConnectionHelper.ScanEnded -= OnScanEnded;

            addFoundDevicesTimerSub?.Dispose();
            addFoundDevicesTimerSub = null;

            foundDevices.Clear();

            ConnectionHelper.EndScan();
            ConnectionHelper.Stop();


            // Each handler is removed before its item is disposed so that a late state change
            // cannot start a sort during teardown.
            Devices.ExcludingNulls().DoForEach(d =>
            {
                d.State.Changed -= SortDevices;
                d.Dispose();
            }, false);

            // The clear is sent to the main thread, so Devices may briefly still hold the disposed
            // items after Dispose returns.
            InvokeOnMainThread(Devices.Clear);
        }

        private async Task DoHandleConnection(HeadphonePickerItemViewModel model)
        {
            var device = model.Device.Value;
            // The state is read fresh from the helper rather than taken from the item's bound
            // State.
            var state = ConnectionHelper.GetState(device);

            switch (state)
            {
                case HeadphoneDeviceState.Disconnected:
                // Tapping a device that is still connecting tries the bond again, as for a
                // disconnected one.
                case HeadphoneDeviceState.Connecting:
                    fenreVio.Logger.Log.Trace("Ble", "Connecting to device " + device?.Name);
                    // The scan stops while bonding and restarts afterwards only if the
                    // found-device subscription still exists, which means CleanUp has not run.
                    ConnectionHelper.EndScan();
                    await ConnectionHelper.BondWithDevice(device).ConfigureAwait(true);

                    if (deviceFoundSub != null)
                    {
                        BeginScan();
                    }

                    break;
                case HeadphoneDeviceState.Connected:
                    fenreVio.Logger.Log.Trace("Ble", "Disconnecting from device " + device?.Name);
                    await ConnectionHelper.UnbondWithDevice(device).ConfigureAwait(true);
                    break;
                default:
                    fenreVio.Logger.Log.Error("Ble", $"Unknown headphone state {state}");
                    break;
            }
        }


        private void BeginScan()
        {
            ConnectionHelper.BeginScan();
        }
    }
}
