using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.HeartRate;
using Shire.Core.Ble.Scan;
using Shire.Core.FitPro.Console;

namespace Shire.Core.Ble.HeartRate
{
    /// <summary>
    /// Finds a heart-rate strap with the scanner, connects to the first one found and passes its
    /// readings on (to the console while connected, and to subscribers).
    /// </summary>
    public class HeartRateHelper : HeartRateHelperBase
    {
        private readonly IScanner scanner;
        private readonly IBleRadioStatusService bluetoothStatusService;
        private IDisposable scanSub;
        private IDisposable connectionSub;
        private readonly IDisposable consolePulseSub;

        public HeartRateHelper(IScanner scanner, FenreVioProConsole console, IBleRadioStatusService bluetoothStatusService)
            : base(console)
        {
            this.scanner = scanner;
            this.bluetoothStatusService = bluetoothStatusService;
            consolePulseSub = console?.WhenMetricChanged.Where(x => x.Metric == MetricChange.MetricType.CurrentPulse).Subscribe(OnConsolePulse);
        }

        /// <summary>
        /// The console's own pulse, by the rule of Pelrenia's helper (OnMetricChange): while no strap of the app's is
        /// linked, a strap the console receives counts as a link and its pulse is passed on; the console's hand grips,
        /// or a Bluetooth pulse it reports, count as no link.
        /// </summary>
        private void OnConsolePulse(MetricChange change)
        {
            var pulse = console.LatestBasicInfo?.CurrentPulse;
            if (pulse == null || bleConnected)
                return;
            var linked = pulse.PulseSource != Pulse.Source.Bluetooth && pulse.PulseSource != Pulse.Source.Hand;
            if (linked != _whenConnectionChanged.Value)
                _whenConnectionChanged.OnNext(linked);
            if (linked)
                LastPulse = pulse.UserPulse;
        }

        public override Task ScanForHeartRateDevices(TimeSpan scanTimeout = default(TimeSpan))
        {
            ForceHeartRateDisconnect();
            if (scanner == null || isDisposed)
                return Task.CompletedTask;

            var seconds = (int)(scanTimeout == default(TimeSpan) ? DefaultHeartRateScanTimeout : scanTimeout).TotalSeconds;
            var found = new TaskCompletionSource<bool>();
            scanSub = scanner.ScanWithFilter(new HeartRateDeviceFilter(), seconds)
                .OfType<IBleDevice>()
                .Take(1)
                .Subscribe(device =>
                {
                    Connect(device);
                    found.TrySetResult(true);
                },
                e =>
                {
                    Log.Error(Tag, "Heart rate scan failed", e);
                    found.TrySetResult(false);
                },
                () => found.TrySetResult(false));
            return found.Task;
        }

        private void Connect(IBleDevice device)
        {
            var connection = new HeartRateConnection(device, bluetoothStatusService);
            HeartRateConnection = connection;
            connectionSub = connection.WhenInitialized.Where(x => x).Take(1).Subscribe(_ =>
            {
                bleConnected = true;
                _whenConnectionChanged.OnNext(true);
                connectionSub = connection.WhenHeartRateChange.Subscribe(bpm => LastPulse = bpm);
            });
        }

        public override void ForceHeartRateDisconnect()
        {
            scanSub?.Dispose();
            scanSub = null;
            connectionSub?.Dispose();
            connectionSub = null;
            HeartRateConnection?.Dispose();
            HeartRateConnection = null;
            var wasConnected = bleConnected;
            bleConnected = false;
            SafelySendZeroPulse();
            if (wasConnected)
                _whenConnectionChanged.OnNext(false);
        }

        public override void Dispose()
        {
            consolePulseSub?.Dispose();
            base.Dispose();
        }
    }
}
