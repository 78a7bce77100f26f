/*
 * Keeps a sorted, deduplicated collection of devices found during BLE onboarding and reports
 * through two subjects: a snapshot list whenever the collection is republished, or a single device
 * that should be connected to. StartScan first checks the console service; when this is not a new
 * pairing and a real device is already connecting or connected, it only signals that device and
 * skips scanning. Otherwise it seeds the list with the current device and optional mock and TCP
 * devices, then subscribes a filtered scan whose results flow into AddDevice. A one-slot semaphore
 * serializes every method here that touches Devices, and Dispose completes both subjects.
 */
using fenreVio.Collections;
using fenreVio.Extensions;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Tcp;
using Pelrenia.Core.Util;
using Shire.Core.Util.Extensions;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Core.Ble.Filter;
using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.Ble.Scan;

namespace Wolf.Core.Services.BleOnboarding
{
    public class BleOnboardingScanningService : IBleOnboardingScanningService, IDisposable
    {
        #region Private variable(s)

        readonly ILocalSettings localSettings;
        readonly IBleConsoleService bleConsoleService;
        readonly IDeveloperSettings developerSettings;
        readonly IScanner scanner;

        /// <summary>
        /// One slot, non-reentrant: each method here takes it before reading or changing Devices
        /// and releases it in finally.
        /// </summary>
        readonly SemaphoreSlim deviceCollectionSemaphore;

        /// <summary>
        /// Emits a new List copy each time, so subscribers never iterate the live collection.
        /// </summary>
        Subject<System.Collections.Generic.List<IBleDevice>> whenDeviceAdded = new Subject<System.Collections.Generic.List<IBleDevice>>();
        Subject<IBleDevice> whenShouldConnectToDevice = new Subject<IBleDevice>();

        /// <summary>
        /// Current scan subscription; replaced on each StartScan and released in Dispose.
        /// </summary>
        IDisposable deviceFoundSub;

        #endregion

        #region Constructor(s)

        public BleOnboardingScanningService(ILocalSettings localSettings, IBleConsoleService bleConsoleService, IScanner scanner, IDeveloperSettings developerSettings)
        {
            this.localSettings = localSettings;
            this.bleConsoleService = bleConsoleService;
            this.scanner = scanner;
            this.developerSettings = developerSettings;
            deviceCollectionSemaphore = new SemaphoreSlim(1);

            Devices = new ImprovedObservableCollection<IDevice>();
        }

        #endregion

        public bool IsNewPairing { get; set; }

        public ImprovedObservableCollection<IDevice> Devices { get; }

        public IObservable<System.Collections.Generic.List<IBleDevice>> WhenDeviceAdded => whenDeviceAdded;
        public async Task<IBleDevice> GetDeviceWithPairKey(string pairKey)
        {
            try
            {
                await deviceCollectionSemaphore.WaitAsync();

                // Returns null when no device has the key, or when the match is not an IBleDevice.
                return Devices?.FirstOrDefault(x => x.PairKey == pairKey) as IBleDevice;
            }
            finally
            {
                deviceCollectionSemaphore.Release();
            }
        }

        public async Task ClearAndStartScan()
        {
            try
            {
                await deviceCollectionSemaphore.WaitAsync();

                Devices?.Clear();
            }
            finally
            {
                // Must be released before StartScan, which takes the same semaphore again and
                // would otherwise wait forever.
                deviceCollectionSemaphore.Release();
            }

            await StartScan();
        }
        public async Task StartScan()
        {
            // State is read once, so every check below sees the same value.
            var consoleState = bleConsoleService.ConnectionState;

            if (consoleState == ConsoleConnectionState.NotConnected)
            {
                Log.Trace("Ble", "Console state is not connected. Disconnecting from device " + bleConsoleService?.CurrentDevice?.PairKey);
                bleConsoleService.DisconnectImmediate(forgetDevice: false);
            }

            if (!IsNewPairing)
            {
                //Check if we're connecting or already connected and should be connecting to a device.
                if (consoleState == ConsoleConnectionState.Connecting || consoleState == ConsoleConnectionState.Connected)
                {
                    // Skips the placeholder mock device; only a real current device is
                    // re-signalled.
                    if (bleConsoleService.CurrentDevice is NonConnectedMockDevice == false)
                    {
                        // If CurrentDevice is not an IBleDevice, the cast makes this emit null.
                        whenShouldConnectToDevice.OnNext(bleConsoleService.CurrentDevice as IBleDevice);
                        return;
                    }
                }
            }

            if (bleConsoleService.CurrentDevice != null && !(bleConsoleService.CurrentDevice is NonConnectedMockDevice))
            {
                // The same instance as CurrentDevice is passed, so AddDevice's reconnect branch
                // cannot match and the device is listed instead.
                await AddDevice(bleConsoleService.CurrentDevice as IBleDevice);
            }

            if (developerSettings.MockDevicesEnabled)
            {
                try
                {
                    await deviceCollectionSemaphore.WaitAsync();

                    // Mock and shared TCP devices are added while holding the lock, then sorted
                    // and published like a scan result.
                    MockDeviceUtil.AddMockDevices(Devices);

                    Devices?.Add(TcpDevice.SharedDevice);

                    Devices.SortDevices();
                    whenDeviceAdded.OnNext(Devices?.OfType<IBleDevice>().ToList());
                }
                finally
                {
                    deviceCollectionSemaphore.Release();
                }
            }

            // Scans for 45 with the FitPro filter. Distinct drops repeat reports of the same
            // PairKey (or Id, when there is no pair key), so each reaches AddDevice once per subscription.
            deviceFoundSub?.Dispose();
            // Distinct keeps its memory per subscription, so each new StartScan lets already seen
            // devices be reported again.
            deviceFoundSub = scanner.ScanWithFilter(new FitProDeviceFilter(), 45)
                .OfType<IBleDevice>().Distinct(x => x.PairKey.IsNotNullOrWhiteSpace() ? x.PairKey : "id:" + x.Id)
                .SubscribeAsyncWithErrorLogging(AddDevice);
        }

        public async Task AddDevice(IBleDevice device)
        {
            Log.Trace("Ble", $"AddDevice device parameter is not null: {device != null}");

            if (device == null || device is NonConnectedMockDevice)
            {
                return;
            }

            // Same Id as the current device but a different instance, and not mid-connect: a fresh
            // report of the remembered device, so subscribers are told to connect. Example:
            // current device Id "A" as instance 1 and a scan reports instance 2 with Id "A" while
            // Connected; instance 2 is emitted and not listed.
            if (device?.Id == bleConsoleService.CurrentDevice?.Id && device != bleConsoleService.CurrentDevice && bleConsoleService.ConnectionState != ConsoleConnectionState.Connecting)
            {
                Log.Trace("Ble", this.GetType().Name + " automatically connected to device " + device?.Name + " (" + device?.PairKey + ")");
                whenShouldConnectToDevice.OnNext(device);
            }
            else
            {
                try
                {
                    await deviceCollectionSemaphore.WaitAsync();
                    // A match on Id or on name ignoring case counts as a duplicate, so "Bike" and
                    // "BIKE" collide; a listed device with a null Name throws here and ends in the
                    // catch below.
                    var alreadyAddedDevice = Devices.FirstOrDefault(x => x.Id == device.Id || x.Name.Equals(device.Name, StringComparison.OrdinalIgnoreCase));

                    if (alreadyAddedDevice == null)
                    {
                        Log.Trace("Ble", this.GetType().Name + " added new device " + device?.Name + " (" + device?.PairKey + ")");
                        Devices.Add(device);
                    }
                    else if (device.PairKey.IsNotNullOrWhiteSpace())
                    {
                        Log.Trace("Ble", this.GetType().Name + " replaced device " + alreadyAddedDevice?.Name + " (" + alreadyAddedDevice?.PairKey + ") with " + device?.Name + " (" + device?.PairKey + ")");
                        Devices.Remove(alreadyAddedDevice);
                        Devices.Add(device);
                    }
                    else
                    {
                        Log.Warn("Ble", this.GetType().Name + " did not add device " + device?.Name + " because duplicate device " + alreadyAddedDevice?.Name + " (" + alreadyAddedDevice?.PairKey + ") was present and had valid pair key while this one did not");
                    }

                    // Sorting and publishing happen even when nothing changed, as in the warning
                    // branch above.
                    Devices.SortDevices();
                    whenDeviceAdded.OnNext(Devices?.OfType<IBleDevice>().ToList());
                }
                catch (Exception e)
                {
                    Log.Trace("Ble", this.GetType().Name + " exception (" + e.Message + ") while adding new device " + device?.Name + " (" + device?.PairKey + ")");
                }
                finally
                {
                    deviceCollectionSemaphore.Release();
                }
            }
        }

        public void StopScan()
        {
            // Stops the scanner only; the subscription stays until the next StartScan or Dispose.
            scanner.StopScan();
        }

        public IObservable<IBleDevice> WhenShouldConnectToDevice => whenShouldConnectToDevice;

        public void Dispose()
        {
            // The scan subscription ends first, so no later result reaches AddDevice after the
            // subjects are nulled.
            deviceFoundSub?.Dispose();
            deviceFoundSub = null;

            // Subscribers get OnCompleted before disposal; the null checks make a second Dispose
            // call do nothing.
            whenDeviceAdded?.OnCompleted();
            whenDeviceAdded?.Dispose();
            whenDeviceAdded = null;

            whenShouldConnectToDevice?.OnCompleted();
            whenShouldConnectToDevice?.Dispose();
            whenShouldConnectToDevice = null;
        }
    }
}
