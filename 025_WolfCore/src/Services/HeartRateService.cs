using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core;
using Pelrenia.Core.Ble;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Console;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Facades;
using Pelrenia.Core.HeartRate;
using Shire.Core.Ble.HeartRate;
using Shire.Core.Ble.Scan;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The app's heart-rate strap: one helper that keeps a strap connected (the device picker manages it as
    /// Pelrenia's helper, the accessories and heart-rate screens read it as Shire's), made over the strap scanner
    /// the service also gives, passing the strap's pulse to the console connected at the time.
    /// </summary>
    public class HeartRateService : IHeartRateService
    {
        public HeartRateService(IScanner scanner, IFitnessConsoleManager manager, IBleRadioStatusService bleRadioStatusService,
            IPersistentBluetoothDevices persistentBluetoothDevices)
        {
            HeartRateScanner = new HeartRateScanner(scanner);
            HeartRate = new WolfHeartRateHelper(HeartRateScanner, new CurrentFitnessConsole(manager), bleRadioStatusService,
                new PulseFacade(manager), persistentBluetoothDevices);
        }

        public IHeartRateHelper HeartRate { get; }

        public IHeartRateScanner HeartRateScanner { get; }

        public bool Mock => false;
    }

    /// <summary>
    /// Pelrenia's strap helper under Shire's helper interface: a scan for straps is its scan-and-connect.
    /// </summary>
    public class WolfHeartRateHelper : Pelrenia.Core.HeartRate.HeartRateHelper, IHeartRateHelper
    {
        public WolfHeartRateHelper(IHeartRateScanner hrScanner, IFitnessConsole console, IBleRadioStatusService bluetoothStatusService,
            IPulseFacade pulseFacade, IPersistentBluetoothDevices persistentBluetoothDevices)
            : base(hrScanner, console, bluetoothStatusService, pulseFacade, persistentBluetoothDevices)
        {
        }

        public Task ScanForHeartRateDevices(int scanTimeoutSeconds = 180)
            => ScanAndConnectToHeartRateDevice(false, TimeSpan.FromSeconds(scanTimeoutSeconds));

        Pelrenia.Core.HeartRate.HeartRateConnection IHeartRateHelper.HeartRateConnection
            => HeartRateConnection as Pelrenia.Core.HeartRate.HeartRateConnection;
    }

    /// <summary>
    /// Finds heart-rate straps with the Bluetooth scanner (devices listing the heart-rate service); a scan ends at
    /// its timeout or when stopped.
    /// </summary>
    public class HeartRateScanner : IHeartRateScanner
    {
        private const string Tag = "HeartRateScanner";
        private readonly IScanner scanner;
        private readonly Subject<IBleDevice> onFoundDevice = new Subject<IBleDevice>();
        private IDisposable scanSub;
        private TaskCompletionSource<bool> scanDone;

        public HeartRateScanner(IScanner scanner)
        {
            this.scanner = scanner;
        }

        public IObservable<IBleDevice> OnFoundDevice => onFoundDevice;

        public Task BeginScanning(TimeSpan scanTimeout)
        {
            StopScanning();
            var done = scanDone = new TaskCompletionSource<bool>();
            // a scan with no end (TimeSpan.MaxValue) runs until stopped: the longest timeout a timer takes (49 days)
            var seconds = (int)Math.Min(scanTimeout.TotalSeconds, uint.MaxValue / 1000 - 1);
            scanSub = scanner.ScanWithFilter(new HeartRateDeviceFilter(), seconds)
                .OfType<IBleDevice>()
                .Subscribe(onFoundDevice.OnNext, e =>
                {
                    Log.Error(Tag, "Heart rate scan failed", e);
                    done.TrySetResult(false);
                }, () => done.TrySetResult(true));
            return done.Task;
        }

        public void StopScanning()
        {
            if (scanSub == null) return;
            scanSub.Dispose();
            scanSub = null;
            scanner.StopScan();
            scanDone?.TrySetResult(false);
        }
    }

    /// <summary>
    /// The console the app is connected to now (none before one connects), as one console for the strap helper.
    /// </summary>
    internal class CurrentFitnessConsole : IFitnessConsole
    {
        private readonly IFitnessConsoleManager manager;

        public CurrentFitnessConsole(IFitnessConsoleManager manager)
        {
            this.manager = manager;
        }

        private IFitnessConsole Current => manager.CurrentConsole;
        public IConsoleInfo ConsoleInfo => Current?.ConsoleInfo;
        public IConsoleBasicInfo LatestBasicInfo => Current?.LatestBasicInfo;
        public bool IsInitialized => Current?.IsInitialized == true;
        public IObservable<IConsoleInfo> WhenConsoleInitialized => manager.WhenConsoleChanged.Where(c => c != null).Select(c => c.WhenConsoleInitialized).Switch();
        public IObservable<AnyFitnessValueChange> WhenValueChanged => manager.WhenConsoleChanged.Where(c => c != null).Select(c => c.WhenValueChanged).Switch();
        public IList<FitnessValue> ReadableTypes => Current?.ReadableTypes ?? new List<FitnessValue>();
        public IList<FitnessValue> WritableTypes => Current?.WritableTypes ?? new List<FitnessValue>();
        public Task<object> GetValueAsync(FitnessValue type) => Current?.GetValueAsync(type) ?? Task.FromResult<object>(null);
        public object GetMostRecentValue(FitnessValue type) => Current?.GetMostRecentValue(type);
        public Task<bool> SetValueAsync(FitnessValue type, object value) => Current?.SetValueAsync(type, value) ?? Task.FromResult(false);
        public void SetValue(FitnessValue type, object value) => Current?.SetValue(type, value);
        public void Dispose() { }
    }
}
