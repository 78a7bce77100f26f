/*
 * Manages one fitness console connection at a time. It finds the device by saved id, by pair key
 * or by a given device, builds the matching console (a non-connected mock, a mock, a TCP virtual
 * console or Bluetooth), waits for the console to initialize and then publishes the result.
 * ConnectionState and Console are the shared state: their setters raise the
 * WhenConnectionStateChanged and WhenConsoleChanged subjects and keep the reset flags in step.
 * Device state, data silence, radio status and club unit signals all lead back to Disconnect,
 * DisconnectImmediate or ForceClubUnitDisconnect. A pending consoleTcs lets overlapping connect
 * calls share one result.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using fenreVio.Logger.Files;
using Shire.Core.Ble;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Connection.Mocks;
using Shire.Core.Ble.Filter;
using Shire.Core.Ble.Scan;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Console.Mock;
using Shire.Core.FitPro.Console.Mock.Nonconnected;
using Shire.Core.FitPro.DataObjects;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services;
using Shire.Core.Services.Fatality;
using Shire.Core.Util.Extensions;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using Wolf.Core.Ble.Filter;
using Pelrenia.Core.Console;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Bits;
using Pelrenia.Core.Tcp;
using Shire.Core.Tcp;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Owns the single console connection: at most one FenreVioProConsole and one CurrentDevice at a
    /// time, with ConnectionState and Console changes pushed to subscribers through subjects.
    /// </summary>
    public class BleConsoleService : IBleConsoleService, IDisposable
    {
        private const string ClubTag = "ClubUnit";
        /// <summary>
        /// Seconds of silence on WhenDataChanged before the data watchdog drops the connection;
        /// also the fallback when DataTimeoutSpan is given zero or less.
        /// </summary>
        private const int DataReceivedTimeoutInterval = 60;

        /// <summary>
        /// Set once a connected console has dropped to NotConnected; the next Connected then
        /// re-runs EquipmentConsole.Init.
        /// </summary>
        private bool needsConsoleReset;
        /// <summary>
        /// Becomes true on the first Connected state for the current console; Console's setter
        /// re-evaluates it for each new console.
        /// </summary>
        private bool hasConnectedOnce;
        private IDisposable receiveDataTimerSub;
        private IDisposable forceDisconnectWhenReadySub;
        private IDisposable clubUnitChangedSub;
        private IDisposable clubUnitEnableDisconnectWhenLosingConnectionSub;
        private IDisposable clubUnitDisconnectWhenLosingConnectionSub;

        private readonly Subject<ConsoleConnectionState> _whenConnectionStateChanged = new Subject<ConsoleConnectionState>();
        private readonly Subject<FenreVioProConsole> _whenConsoleChanged = new Subject<FenreVioProConsole>();

        private ConsoleConnectionState _connectionState;
        private FenreVioProConsole _console;
        private TimeSpan _dataTimeoutSpan;
        private readonly BaseDeviceFilter filter = new FitProDeviceFilter();
        private readonly ILocalSettings localSettings;
        private readonly IScanner scanner;
        private readonly IBleRadioStatusService bleRadioStatusService;
        private readonly FenreVioProEventHandler fitProEventHandler;
        private readonly IFatalityService fatalityService;
        private readonly IAppLifecycleService lifecycleService;
        private readonly ILogFileService logFileService;
        private readonly IDisposable radioStatusSub;
        /// <summary>
        /// Maps the current device's own connection states onto ConnectionState. It is replaced on
        /// each new connection and cleared in CleanUpAfterDisconnect.
        /// </summary>
        private IDisposable deviceStateSub;

        public IDevice CurrentDevice { get; private set; }

        public ConsoleConnectionState ConnectionState
        {
            get => _connectionState;
            private set
            {
                // Repeated values are dropped, so subscribers only see real transitions and the
                // reset logic below runs once per change.
                if (_connectionState == value) return;
                Log.Trace("Ble", $"ConsoleConnectionState changed from {_connectionState} to {value}");
                _connectionState = value;
                
                // Example: Connected sets hasConnectedOnce; a later NotConnected then sets
                // needsConsoleReset; Connecting leaves both flags alone; the next Connected clears
                // the flag and calls Init on the existing console.
                needsConsoleReset = needsConsoleReset
                                    || (hasConnectedOnce && value == ConsoleConnectionState.NotConnected);
                hasConnectedOnce = hasConnectedOnce || (!hasConnectedOnce && value == ConsoleConnectionState.Connected);
                if (needsConsoleReset && value == ConsoleConnectionState.Connected)
                {
                    needsConsoleReset = false;
                    Console?.EquipmentConsole?.Init();
                }

                // Raised after the flags and Init are handled, so subscribers see a console that
                // has already been re-initialized.
                _whenConnectionStateChanged.OnNext(_connectionState);
            }
        }

        public IObservable<ConsoleConnectionState> WhenConnectionStateChanged => _whenConnectionStateChanged;
        /// <summary>
        /// Non-null only while Connect(IDevice) waits for initialization; the other connect entry
        /// points await it instead of starting a second connection.
        /// </summary>
        private TaskCompletionSource<FenreVioProConsole> consoleTcs;

        public FenreVioProConsole Console
        {
            get => _console;
            private set
            {
                if (ReferenceEquals(_console, value)) return;

                // A new console starts with fresh flags. Connect sets ConnectionState to Connected
                // before it assigns Console, so at that point hasConnectedOnce becomes true and a
                // later drop arms the reset.
                needsConsoleReset = false;
                hasConnectedOnce = value != null && _connectionState == ConsoleConnectionState.Connected;
                _console = value;

                _whenConsoleChanged.OnNext(_console);
            }
        }

        public TimeSpan DataTimeoutSpan
        {
            get => _dataTimeoutSpan;
            set
            {
                // Any earlier watchdog is dropped first, so only one timer watches the device.
                receiveDataTimerSub?.Dispose();

                if (value.TotalSeconds <= 0)
                {
                    _dataTimeoutSpan = TimeSpan.FromSeconds(DataReceivedTimeoutInterval);
                }
                else
                {
                    _dataTimeoutSpan = value;
                }
                
                // Throttle emits only after the span passes with no newer data item. The watchdog
                // therefore fires once data stops for the span after at least one item arrived. If
                // nothing ever arrives it stays silent, and with no CurrentDevice no watchdog is
                // made.
                receiveDataTimerSub = CurrentDevice?.WhenDataChanged
                    .Throttle(_dataTimeoutSpan)
                    .Subscribe(x =>
                    {
                        // Keeps the saved machine id, so the console can be reconnected later from
                        // the cache.
                        DisconnectImmediate(false);
                    });
            }
        }
        
        public IObservable<FenreVioProConsole> WhenConsoleChanged => _whenConsoleChanged;

        public bool IsConnectedToConsole => ConnectionState == ConsoleConnectionState.Connected;

        // A console is handed out once it is connected and initialized.
        public IObservable<IConsoleInfo> WhenConsoleInitialized => _whenConsoleChanged.Where(x => x?.IsInitialized == true).Select(x => x.ConsoleInfo);

        public BleConsoleService(
            ILocalSettings localSettings,
            IScanner scanner,
            IBleRadioStatusService bleRadioStatusService,
            IAppLifecycleService lifecycleService,
            ILogFileService logFileService,
            FenreVioProEventHandler fitProEventHandler,
            IFatalityService fatalityService)
        {
            this.localSettings = localSettings;
            this.scanner = scanner;
            this.bleRadioStatusService = bleRadioStatusService;
            this.fitProEventHandler = fitProEventHandler;
            this.fatalityService = fatalityService;
            this.lifecycleService = lifecycleService;
            this.logFileService = logFileService;

            // Radio changes drive reconnecting and disconnecting for the lifetime of the service
            // (see OnRadioStatusChanged).
            radioStatusSub = bleRadioStatusService.WhenBluetoothRadioEnabledChanged
                .Subscribe(OnRadioStatusChanged);
        }

        public async Task<FenreVioProConsole> ConnectToCachedConsole()
        {
            // A connect already in progress is joined rather than restarted; the caller gets the
            // same console, or null.
            if (consoleTcs != null &&
                !consoleTcs.Task.IsCompleted &&
                !consoleTcs.Task.IsCanceled)
            {
                return await consoleTcs.Task;
            }

            // Only the first saved id is tried. FirstOrDefault yields default(Guid) when nothing
            // is saved, and that case returns null without scanning.
            var lastDeviceGuid = localSettings.SavedBleMachineIds.FirstOrDefault();
            if (lastDeviceGuid == default(Guid))
            {
                return null;
            }

            // No rescan if this exact device is already connected with a console.
            if (ConnectionState == ConsoleConnectionState.Connected &&
                CurrentDevice?.Id == lastDeviceGuid &&
                Console != null)
            {
                Log.Trace("Ble", $"Already connected to cached BLE device console '{CurrentDevice?.Name}'");
                return Console;
            }

            // Mock ids resolve to mock devices directly, with no radio scan.
            if (MockDeviceUtil.TryGetMockDevice(lastDeviceGuid, out var mockDevice))
            {
                return await Connect(mockDevice);
            }

            Log.Trace("Ble", $"Scanning for device with guid {lastDeviceGuid}");
            var console = await ConnectWithCondition(x => x.Id.Equals(lastDeviceGuid));
            Log.Trace("Ble", $"{(console != null ? "Found" : "Did not find")} device with guid {lastDeviceGuid}");
            return console;
        }

        public async Task<FenreVioProConsole> Connect(string pairKey)
        {
            if (consoleTcs != null &&
                !consoleTcs.Task.IsCompleted &&
                !consoleTcs.Task.IsCanceled)
            {
                return await consoleTcs.Task;
            }
            Log.Trace("Ble", $"Scanning for device with pair key {pairKey}");
            // Pair keys are compared with ordinal string equality on each device the scan reports.
            var console = await ConnectWithCondition(x => x.PairKey == pairKey);
            Log.Trace("Ble", $"{(console != null ? "Found" : "Did not find")} device with pair key {pairKey}");
            return console;
        }

        public async Task<FenreVioProConsole> Connect(IDevice device, int timeoutSeconds = 45)
        {
            if (consoleTcs != null &&
                !consoleTcs.Task.IsCompleted &&
                !consoleTcs.Task.IsCanceled)
            {
                return await consoleTcs.Task;
            }

            if (device == null)
            {
                return null;
            }

            // Any console not already NotConnected is torn down first, and its saved id is
            // forgotten because forgetDevice is true.
            if (Console != null && ConnectionState != ConsoleConnectionState.NotConnected)
            {
                Log.Trace("Ble", "Disconnect from current device as we wish to connect to a new one");
                await Disconnect(true);
            }

            Log.Trace("Ble", $"ConsoleService Connect to {device?.Name} ({device?.PairKey}), timeout={timeoutSeconds} s, CurrentDevice {CurrentDevice?.Name} ({CurrentDevice?.PairKey}), Console {Console}");
            CurrentDevice = device;
            // CurrentDevice is set before the console is built so the factories and the data
            // watchdog refer to the new device.
            ConnectionState = ConsoleConnectionState.Connecting;

            FenreVioProConsole console;
            // Type tests run in order, so a device matching more than one pattern takes the first
            // branch that fits.
            if (device is NonConnectedMockDevice nonConnectedDevice)
            {
                await device.Connect();

                console = NonconnectedFitProConsoleFactory.GetMockConsole(nonConnectedDevice.Type, new MockFitProConsoleOptions { AllRandomValues = false });
            }
            else if (device is MockDevice mockDevice)
            {
                await device.Connect();

                console = MockFitProConsoleFactory.GetMockConsole(
                    mockDevice.Type,
                    new MockFitProConsoleOptions {AllRandomValues = false},
                    null);
            }
            else if (device is TcpDevice tcpDevice)
            {
                // The virtual console at the address BleTcpConnectionService asked for. Its device is one for good: the
                // last console's watch on it goes first, else the device connecting again reads as that console connected.
                deviceStateSub?.Dispose();
                await device.Connect();
                console = FitProTcpConsoleFactory.Create(tcpDevice, fitProEventHandler, fatalityService, logFileService);
            }
            else
            {
                // No device.Connect call is made on this path; the device is handed to the console
                // factory as is.
                console = FitProConsole.BluetoothFactory(device,
                    bleRadioStatusService,
                    fitProEventHandler,
                    fatalityService,
                    logFileService);
            }

            try
            {
                // Created only at this point, so calls made before it begin a separate connect
                // instead of joining this one.
                consoleTcs = new TaskCompletionSource<FenreVioProConsole>();
                // An already-initialized console is used at once. Otherwise the first initialized
                // event is awaited; Timeout throws TimeoutException and an empty sequence throws
                // from ToTask, and both fall through to the failure path.
                var consoleInfo = console.ConsoleInfo ?? await console.WhenConsoleInitialized
                                      .Timeout(TimeSpan.FromSeconds(timeoutSeconds))
                                      .Take(1)
                                      .ToTask();
                if (consoleInfo != null)
                {
                    // Order matters: OnConnectedToNewConsole sets CurrentDevice and subscriptions,
                    // the Connected state comes before Console for the flag logic, and waiting
                    // callers are released before the data watchdog is armed on the device.
                    OnConnectedToNewConsole(console, device);
                    ConnectionState = ConsoleConnectionState.Connected;
                    Console = console;
                    consoleTcs.TrySetResult(console);
                    consoleTcs = null;
                    DataTimeoutSpan = TimeSpan.FromSeconds(DataReceivedTimeoutInterval);
                    localSettings.LastKnownConsoleType = console?.ConsoleInfo?.MachineType ?? ConsoleType.Unknown;
                    return console;
                }
            }
            catch (TimeoutException)
            {
                Log.Error("Ble", "Initializing the console timed out");
            }
            catch (Exception ex)
            {
                Log.Error("Ble", $"Initializing console failed due to {ex}");
            }

            // Every failure forgets the device and completes any joined callers with null.
            await Disconnect(true);
            Log.Trace("Ble", "Failed to connect to or initialize console");
            ConnectionState = ConsoleConnectionState.NotConnected;
            consoleTcs?.TrySetResult(null);
            consoleTcs = null;
            return null;
        }

        public async Task<bool> Disconnect(bool forgetDevice)
        {
            // ConnectionState and Console are cleared only when the disconnect succeeded. On
            // failure both keep their values, and the caller sees false.
            var disconnectSucceeded = await PerformDisconnect(forgetDevice);
            if (disconnectSucceeded)
            {
                ConnectionState = ConsoleConnectionState.NotConnected;
                Console = null;
            }

            return disconnectSucceeded;
        }

        public void ToggleHardwareStartEnable(bool isEnabled)
        {
            if (Console?.EquipmentConsole == null)
            {
                return;
            }

            // Used both before each attempt and after each send, so one attempt takes at least 4
            // seconds.
            var delay = TimeSpan.FromSeconds(2);

            async Task<bool> SendEnableDisableCommand(bool enable, int attempt)
            {
                var equipmentConsole = Console?.EquipmentConsole;
                if (equipmentConsole == null)
                {
                    return false;
                }

                // Writes both bits, asks the equipment to read them back and then waits, so that
                // BitFieldValues shows the equipment's own values when compared.
                await equipmentConsole.SetBasicValuesAsync(new BasicEquipmentValues
                {
                    IdleModeLockout = enable,
                    RequireStartRequested = enable,
                });
                equipmentConsole.ReadBasicValues(new BitField[]
                {
                    BitField.IdleModeLockout,
                    BitField.RequireStartRequested,
                });

                await Task.Delay(delay);

                var success = equipmentConsole.BitFieldValues.IdleModeLockout == enable
                              && equipmentConsole.BitFieldValues.RequireStartRequested == enable;
                Log.Trace("FitPro", $"Result of sending {enable} was {(success ? "successful" : "unsuccessful")} after {attempt} attempts");
                return success;
            }
            
            async Task CommandEnableDisableState()
            {
                // The bits sent are the inverse of isEnabled: true clears IdleModeLockout and
                // RequireStartRequested, false sets them.
                var shouldEnable = !isEnabled;
                var success = false;
                var attempts = 0;
                
                // attempts runs 1 to 6 before the loop stops, so there are at most six sends and
                // about 24 seconds of delays.
                while (!success && attempts <= 5)
                {
                    await Task.Delay(delay);
                    
                    success = await SendEnableDisableCommand(shouldEnable, ++attempts);
                }
            }

            // Runs in the background; the caller returns at once and never sees the outcome beyond
            // the log.
            Task.Run(CommandEnableDisableState);
        }

        public void DisconnectImmediate(bool forgetDevice)
        {
            // wasImmediate suppresses the Disconnecting state, because the state is forced below
            // without waiting for the device.
            Task.Run(() => PerformDisconnect(forgetDevice, true));
            //Disconnect broadcast has to come in for it to trigger the disconnect state from ble
            //force the disconnect state before the broadcast, so we can connect immediately
            ConnectionState = ConsoleConnectionState.NotConnected;
            Console = null;
        }

        public async Task ForceClubUnitDisconnect()
        {
            // A console showing workout results gets 3 seconds before it is dropped.
            if (Console?.LatestBasicInfo?.CurrentState == ConsoleState.WorkoutResults)
            {
                await Task.Delay(TimeSpan.FromSeconds(3));
            }
            
            // Forgotten here because CurrentDevice is cleared before DisconnectImmediate runs. The
            // background PerformDisconnect then finds no device, skips its own forget step and
            // only runs CleanUpAfterDisconnect.
            var machineId = CurrentDevice?.Id;
            if (machineId != null)
            {
                localSettings.ForgetBleMachineId(machineId.Value);
            }

            CurrentDevice = null;
            DisconnectImmediate(true);
        }

        private async Task<FenreVioProConsole> ConnectWithCondition(Func<IDevice, bool> condition)
        {
            try
            {
                // The first device that passes the filter and the condition within 35 seconds is
                // connected. A timeout or a scan error lands in the catch.
                var foundDevice = await scanner.ScanWithFilter(filter)
                    .Where(condition)
                    .Timeout(TimeSpan.FromSeconds(35))
                    .Take(1)
                    .ToTask();

                Log.Trace("Ble", $"ConsoleService scan found device {foundDevice?.Name} ({foundDevice?.PairKey})");
                return await Connect(foundDevice);
            }
            catch (Exception e)
            {
                // The scan can fail while the wanted device is already connected, for example
                // because it no longer advertises. In that case the live console is returned
                // instead of null.
                if (ConnectionState == ConsoleConnectionState.Connected &&
                    CurrentDevice != null &&
                    condition(CurrentDevice) &&
                    Console != null)
                {
                    Log.Trace("Ble", "ConsoleService scan/connect failed, but already connected to what it was scanning for", e);
                    return Console;
                }

                var current = CurrentDevice == null ? "null" : $"'{CurrentDevice.Name}' id={CurrentDevice.Id}";
                Log.Error("Ble", $"ConsoleService scan/connect failed, ConnectionState={ConnectionState} CurrentDevice={current} Console={Console}", e);
            }

            // A failed attempt does not overwrite the state of a console that is still held.
            if (Console == null)
            {
                ConnectionState = ConsoleConnectionState.NotConnected;
            }
            return null;
        }

        private async Task<bool> PerformDisconnect(bool forgetDevice, bool wasImmediate = false)
        {
            // With no device there is nothing to close, so local state is reset and the call
            // counts as a success.
            if (CurrentDevice == null)
            {
                CleanUpAfterDisconnect();
                return true;
            }

            if (wasImmediate == false)
                ConnectionState = ConsoleConnectionState.Disconnecting;

            // Captured so that cleanup can tell whether another connect replaced CurrentDevice
            // during the awaits below.
            var device = CurrentDevice;
            await LockIfNecessary();

            var succeeded = false;
            // The stored console's connection takes precedence over the raw device. A device
            // already Disconnected or Disconnecting reaches none of these branches, so succeeded
            // stays false.
            if (localSettings.Console != null && localSettings.Console.Connection != null)
            {
                succeeded = await localSettings.Console.Connection.Disconnect();
                localSettings.Console = null;
            }
            else if (CurrentDevice == null)
            {
                succeeded = true; //no device is already disconnected
            }
            else if (
                CurrentDevice.State == DeviceState.Connected ||
                CurrentDevice.State == DeviceState.Connecting)
            {
                succeeded = await CurrentDevice.Disconnect(false);
            }

            if (forgetDevice && CurrentDevice != null)
            {
                localSettings.ForgetBleMachineId(CurrentDevice.Id);
            }

            // Cleanup runs only for the device this call started with, so a newer connection made
            // in the meantime is left intact.
            if (succeeded && ReferenceEquals(CurrentDevice, device))
            {
                CleanUpAfterDisconnect();
            }

            Log.Trace("Ble", $"Disconnect was {(succeeded ? "successful" : "unsuccessful")}");
            return succeeded;
        }

        /// <summary>
        /// Console is not cleared here; Disconnect and DisconnectImmediate do that after it.
        /// </summary>
        private void CleanUpAfterDisconnect()
        {
            CurrentDevice = null;
            localSettings.Console = null;
            ConnectionState = ConsoleConnectionState.NotConnected;
            receiveDataTimerSub?.Dispose();
            receiveDataTimerSub = null;
            deviceStateSub?.Dispose();
            deviceStateSub = null;
        }

        private async Task LockIfNecessary()
        {
            // Locking is attempted only in debug mode, and only when a console is stored and
            // reports that it supports the activation lock.
            if (!localSettings.InDebugMode ||
                localSettings.Console == null)
            {
                return;
            }

            var canSetActivationLock = localSettings.Console?.ConsoleInfo?.CanSetActivationLock == true;
            Log.Trace("Ble", $"Device supports activationLock: {canSetActivationLock}");
            if (!canSetActivationLock)
            {
                return;
            }

            localSettings.Console.ChangeActivationLockState(ActivationLockState.Locked);

            try
            {
                // Waits up to 15 seconds for the Locked state. A timeout is swallowed, so the
                // disconnect goes ahead either way.
                await localSettings.Console.WhenActivationStateChanged
                    .Where(x => x.Current == ActivationLockState.Locked)
                    .Take(1)
                    .Timeout(TimeSpan.FromSeconds(15));
            }
            catch (TimeoutException)
            {
            }
        }

        private void OnConnectedToNewConsole(FenreVioProConsole console, IDevice device)
        {
            if (console == null || device == null) return;

            Log.Trace("Ble", $"Successfully connected to and initialized device {device.Name}");
            CurrentDevice = device;
            // The id is saved so that ConnectToCachedConsole and radio re-enable can find this
            // device again; SetupClubUnitSubs removes it again for club units.
            localSettings.RememberBleMachineId(device.Id);
            localSettings.Console = console;

            // Only a change to true matters; club unit handling goes through SetupClubUnitSubs.
            console.WhenIsClubUnitChanged
                .Where(isClubUnit => isClubUnit)
                .SubscribeOrInvoke(
                    console?.ChangeManager?.Bits?.IsClubUnit == true,
                    _ => SetupClubUnitSubs(),
                    ref clubUnitChangedSub);

            if (console.ConsoleInfo.MachineType == ConsoleType.AirCruiser)
            {
                localSettings.ShowSliders = true;
            }

            // Replaced for each console, so only the current console's ready-to-disconnect signal
            // leads to ForceClubUnitDisconnect.
            forceDisconnectWhenReadySub?.Dispose();
            forceDisconnectWhenReadySub = console.WhenIsReadyToDisconnectChanged
                .Where(isReadyToDisconnect => isReadyToDisconnect)
                .SubscribeAsyncWithErrorLogging(_ => ForceClubUnitDisconnect());

            deviceStateSub?.Dispose();
            deviceStateSub = device.WhenStateChanged.Subscribe(x =>
            {
                switch (x)
                {
                    case DeviceState.Connected:
                        // A device link that comes back reports Connected only once the console is
                        // initialized; until then it shows Connecting.
                        ConnectionState = Console?.IsInitialized ?? false
                            ? ConsoleConnectionState.Connected
                            : ConsoleConnectionState.Connecting;
                        break;

                    case DeviceState.Connecting:
                        ConnectionState = ConsoleConnectionState.Connecting;
                        break;

                    case DeviceState.Disconnected:
                    case DeviceState.Disconnecting:
                        ConnectionState = ConsoleConnectionState.NotConnected;
                        break;
                }
            });
        }

        private void SetupClubUnitSubs()
        {
            Log.Trace(ClubTag, "Setting up club unit subs");

            // A club unit is removed from the saved ids, so it is not reconnected automatically
            // from the cache.
            if (CurrentDevice?.Id != null)
            {
                Log.Trace(ClubTag, "Forgetting the console since it is a club unit");
                localSettings.ForgetBleMachineId(CurrentDevice.Id);
            }

            // The current IdleEnabled state is passed in along with the stream of state changes.
            localSettings.Console.WhenStateChanged
                .Select(change => change.Current == ConsoleState.IdleEnabled)
                .SubscribeAndInvoke(
                    localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.IdleEnabled,
                    enable =>
                    {
                        // Each state change drops the previous device watch before it decides
                        // again, so at most one is active.
                        clubUnitDisconnectWhenLosingConnectionSub?.Dispose();
                        if (enable)
                        {
                            // While idle is enabled, a device entering Disconnecting triggers the
                            // full club unit disconnect.
                            clubUnitDisconnectWhenLosingConnectionSub = CurrentDevice.WhenStateChanged
                                .Where(state => state == DeviceState.Disconnecting)
                                .SubscribeAsyncWithErrorLogging(_ =>
                                {
                                    Log.Trace(ClubTag, "Disconnect club unit when losing connection");
                                    return ForceClubUnitDisconnect();
                                });
                        }

                        if (Console?.Connection is PersistentConnection persistentConnection)
                        {
                            // Reconnecting is turned off while idle is enabled and back on
                            // otherwise.
                            persistentConnection.ShouldReconnect = !enable;
                        }

                    }, ref clubUnitEnableDisconnectWhenLosingConnectionSub);
        }

        private void OnRadioStatusChanged(bool enabled)
        {
            // Turning the radio back on with no console held tries the saved device.
            if (enabled && Console == null)
            {
                ConnectToCachedConsole();
            }

            if (!enabled)
            {
                // The saved id is kept, so turning the radio on again can reconnect.
                DisconnectImmediate(false);
            }
        }

        /// <summary>
        /// Releases every subscription this service made. The subjects are left as they are.
        /// </summary>
        public void Dispose()
        {
            radioStatusSub?.Dispose();
            deviceStateSub?.Dispose();
            forceDisconnectWhenReadySub?.Dispose();
            clubUnitChangedSub?.Dispose();
            clubUnitEnableDisconnectWhenLosingConnectionSub?.Dispose();
            clubUnitDisconnectWhenLosingConnectionSub?.Dispose();
            receiveDataTimerSub?.Dispose();
        }
    }
}
