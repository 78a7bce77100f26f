/*
 * Collects the BLE devices found during onboarding into a sorted observable list and tells
 * listeners when that list changes or when a known device should be connected to. StartScan first
 * checks the console service's connection: it may disconnect, or it may signal a connect and stop
 * there. Otherwise it seeds the list with the current device and, if developer settings allow,
 * with mock and TCP devices. Scanner results then pass through a de-duplicating subscription into
 * AddDevice. Within this class one semaphore guards each read and change of Devices, and each
 * change publishes a copied snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Collections;
using fenreVio.Extensions;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.Ble.Filter;
using Shire.Core.Ble.Scan;
using Shire.Core.Tcp;
using Shire.Core.Util.Extensions;
using Wolf.Core.Ble.Filter;
using Wolf.Core.Services;
using Pelrenia.Core.Util;

namespace Wolf.Core.Source.Services.BleOnboarding
{
    public class BleOnboardingScanningService : IBleOnboardingScanningService
    {
        private readonly ILocalSettings localSettings;
        private readonly IBleConsoleService bleConsoleService;
        private readonly IDeveloperSettings developerSettings;
        private readonly IScanner scanner;

        /// <summary>
        /// A count of one lets only one caller touch Devices at a time; each wait here is paired
        /// with a Release in a finally block.
        /// </summary>
        private readonly SemaphoreSlim deviceCollectionSemaphore;

        private Subject<List<IDevice>> whenDeviceAdded = new Subject<List<IDevice>>();
        private Subject<IDevice> whenShouldConnectToDevice = new Subject<IDevice>();
        private IDisposable deviceFoundSub;

        /// <summary>
        /// When false, StartScan does not scan if the console is already connecting or connected to
        /// a real device.
        /// </summary>
        public bool IsNewPairing
        { get; set; }

        public ImprovedObservableCollection<IDevice> Devices { get; }

        public IObservable<List<IDevice>> WhenDeviceAdded => whenDeviceAdded;
        public IObservable<IDevice> WhenShouldConnectToDevice => whenShouldConnectToDevice;

        public BleOnboardingScanningService(ILocalSettings localSettings, IBleConsoleService bleConsoleService, IScanner scanner, IDeveloperSettings developerSettings)
        {
            this.localSettings = localSettings;
            this.bleConsoleService = bleConsoleService;
            this.scanner = scanner;
            this.developerSettings = developerSettings;

            deviceCollectionSemaphore = new SemaphoreSlim(1);

            Devices = new ImprovedObservableCollection<IDevice>();
        }

        /// <summary>
        /// Returns null when no listed device has the key; holding the semaphore keeps the lookup
        /// from seeing AddDevice's remove-then-add replace halfway through.
        /// </summary>
        public async Task<IDevice> GetDeviceWithPairKey(string pairKey)
        {
            try
            {
                await deviceCollectionSemaphore.WaitAsync();

                return Devices?.FirstOrDefault(x => x.PairKey == pairKey);
            }
            finally
            {
                deviceCollectionSemaphore.Release();
            }
        }

        /// <summary>
        /// The semaphore is released before StartScan runs, because SemaphoreSlim is not reentrant
        /// and StartScan waits on it again.
        /// </summary>
        public async Task ClearAndStartScan()
        {
            try
            {
                await deviceCollectionSemaphore.WaitAsync();

                Devices?.Clear();
            }
            finally
            {
                deviceCollectionSemaphore.Release();
            }

            await StartScan();
        }

        public async Task StartScan()
        {
            // The connection state is read once, and every check below uses this snapshot.
            var state = bleConsoleService.ConnectionState;

            if (state == ConsoleConnectionState.NotConnected)
            {
                fenreVio.Logger.Log.Trace("Ble", $"Console state is not connected. Disconnecting from device " + bleConsoleService?.CurrentDevice?.PairKey);
                bleConsoleService.DisconnectImmediate(true, false, false);
            }

            // On a reconnect, a real device that is connecting or connected is passed to
            // WhenShouldConnectToDevice, and no scan starts.
            if (!IsNewPairing)
            {
                if (state == ConsoleConnectionState.Connecting || state == ConsoleConnectionState.Connected)
                {
                    if (!(bleConsoleService.CurrentDevice is NonConnectedMockDevice))
                    {
                        whenShouldConnectToDevice.OnNext(bleConsoleService.CurrentDevice);
                        return;
                    }
                }
            }

            // Passing the current device itself skips AddDevice's auto-connect branch, which needs
            // a different instance with the same Id, so the device is listed.
            if (bleConsoleService.CurrentDevice != null)
            {
                if (!(bleConsoleService.CurrentDevice is NonConnectedMockDevice))
                    await AddDevice(bleConsoleService.CurrentDevice);
            }

            if (developerSettings.MockDevicesEnabled)
            {
                try
                {
                    await deviceCollectionSemaphore.WaitAsync();

                    // Mock and TCP devices go straight into the list and skip AddDevice's
                    // duplicate checks.
                    MockDeviceUtil.AddMockDevices(Devices);
                    Devices?.Add(TcpDevice.SharedDevice);
                    Devices.SortDevices();

                    whenDeviceAdded.OnNext(Devices?.ToList());
                }
                finally
                {
                    deviceCollectionSemaphore.Release();
                }
            }

            // Scans with the FitPro filter and 45 as the second argument; Distinct passes each
            // pair key (or Id, when there is no pair key) through only once per subscription, so
            // repeat adverts never reach AddDevice.
            deviceFoundSub?.Dispose();
            // Because the earlier subscription is disposed just above, each call restarts Distinct
            // with an empty set, so devices from a previous scan can pass again.
            deviceFoundSub = scanner.ScanWithFilter(new FitProDeviceFilter(), 45).Distinct(x => x.PairKey.IsNotNullOrWhiteSpace() ? x.PairKey : "id:" + x.Id).SubscribeAsyncWithErrorLogging(AddDevice);
        }

        /// <summary>
        /// Either signals a connect or merges the device into the sorted list;
        /// NonConnectedMockDevice instances are ignored.
        /// </summary>
        public async Task AddDevice(IDevice device)
        {
            if (device is NonConnectedMockDevice)
            {
                return;
            }

            // A new instance carrying the current device's Id, seen while the state is not
            // Connecting, is routed to a connect signal instead of the list. Example: the current
            // device has Id A and the state is Connected; the scanner reports another object with
            // Id A, so listeners get a connect request and the list stays unchanged.
            if (device.Id == bleConsoleService.CurrentDevice?.Id && device != bleConsoleService.CurrentDevice && bleConsoleService.ConnectionState != ConsoleConnectionState.Connecting)
            {
                fenreVio.Logger.Log.Trace("Ble", $"{GetType().Name} automatically connected to device {device?.Name} ({device?.PairKey})");
                whenShouldConnectToDevice.OnNext(device);
                return;
            }

            try
            {
                await deviceCollectionSemaphore.WaitAsync();

                // A device counts as a duplicate when its Id matches or its name matches ignoring
                // case, so adverts named "Bike" and "BIKE" count as one.
                var existingDevice = Devices.FirstOrDefault(x => x.Id == device.Id || x.Name.Equals(device.Name, StringComparison.OrdinalIgnoreCase));
                if (existingDevice == null)
                {
                    fenreVio.Logger.Log.Trace("Ble", $"{GetType().Name} added new device {device?.Name} ({device?.PairKey})");
                    Devices.Add(device);
                }
                else if (device.PairKey.IsNotNullOrWhiteSpace())
                {
                    // A newcomer that has a pair key replaces the match; a newcomer without one
                    // leaves the existing entry in place, whatever that entry's key is.
                    fenreVio.Logger.Log.Trace("Ble", $"{GetType().Name} replaced device {existingDevice?.Name} ({existingDevice?.PairKey}) with {device?.Name} ({device?.PairKey})");
                    Devices.Remove(existingDevice);
                    Devices.Add(device);
                }
                else
                {
                    fenreVio.Logger.Log.Warn("Ble", $"{GetType().Name} did not add device {device?.Name} because duplicate device {existingDevice?.Name} ({existingDevice?.PairKey}) was present and had valid pair key while this one did not");
                }

                // The list is sorted and published even when nothing changed, so each call that
                // reaches here gives listeners a fresh copy.
                Devices.SortDevices();

                whenDeviceAdded.OnNext(Devices.ToList());
            }
            finally
            {
                deviceCollectionSemaphore.Release();
            }
        }

        /// <summary>
        /// Only the scanner stops; deviceFoundSub is disposed only by Dispose or by the next
        /// StartScan.
        /// </summary>
        public void StopScan()
        {
            scanner.StopScan();
        }

        /// <summary>
        /// Completes each subject before disposing it, so subscribers receive OnCompleted, then
        /// drops the references.
        /// </summary>
        public void Dispose()
        {
            deviceFoundSub?.Dispose();
            deviceFoundSub = null;

            whenDeviceAdded?.OnCompleted();
            whenDeviceAdded?.Dispose();
            whenDeviceAdded = null;

            whenShouldConnectToDevice?.OnCompleted();
            whenShouldConnectToDevice?.Dispose();
            whenShouldConnectToDevice = null;
        }
    }
}
