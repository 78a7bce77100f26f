using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Filter;

namespace Shire.Core.Ble.Scan
{
    /// <summary>
    /// Behavior of Bluetooth LE scanners on Android (mobile phones)
    /// </summary>
    public abstract class ScannerBase : IScanner
    {
        // This 45 second timeout was chosen for the best approximation we have of
        // how long it takes for a user to log out and back in on mobile.
        internal const int DefaultScanSeconds = 45;

        ScanState _currentState = ScanState.Idle;
        public ScanState CurrentState {
            get { return _currentState; }
            protected set {
                // Notifies subscribers only on a real change, so repeated sets of the same state
                // are silent.
                if (_currentState == value)
                    return;

                _currentState = value;
                _whenCurrentStateChanged.OnNext(_currentState);
            }
        }

        readonly Subject<ScanState> _whenCurrentStateChanged = new Subject<ScanState>();
        public IObservable<ScanState> WhenCurrentStateChanged => _whenCurrentStateChanged;

        readonly Subject<IDevice> _whenDeviceFound = new Subject<IDevice>();

        IDisposable scanTimeoutSub = null;
        int scanSeconds = 0;

        protected abstract void StopScanNative();
        public IObservable<IDevice> ScanWithFilter(BaseDeviceFilter filter, int requestedScanSeconds = DefaultScanSeconds)
        {
            UpdateScanSeconds(requestedScanSeconds);

            // Each request replaces the previous timeout, so the scan stops scanSeconds after the
            // latest request.
            scanTimeoutSub?.Dispose();
            scanTimeoutSub = Observable.Timer(TimeSpan.FromSeconds(scanSeconds)).Subscribe(_ => StopScan());

            // Stops any running native scan before starting, so a repeated request restarts it.
            StopScanNative();
            Log.Trace("Ble", $"Scanning for {scanSeconds} seconds");
            ScanNative();

            // Each caller gets its own filtered view of the shared device stream; devices found
            // before subscribing are not replayed.
            return _whenDeviceFound.Where(filter.IsDeviceValid);
        }

        /// <summary>
        /// If we are idle, then this resets the scanning period -- as someone has just requested to scan.
        /// Otherwise, we keep it as the max scan seconds.
        /// </summary>
        /// <param name="requestedScanSeconds">Amount of time we should scan for.</param>
        void UpdateScanSeconds(int requestedScanSeconds)
        {
            // While scanning, a shorter request never shortens the period, e.g. 45 then 10 keeps
            // 45.
            scanSeconds = _currentState == ScanState.Idle ? requestedScanSeconds : Math.Max(scanSeconds, requestedScanSeconds);
        }

        public void StopScan()
        {
            Log.Trace("Ble", "Stopped scanning");
            scanTimeoutSub?.Dispose();
            StopScanNative();
        }

        protected abstract void ScanNative();

        protected void OnDeviceFound(IDevice device)
        {
            _whenDeviceFound.OnNext(device);
        }

        public virtual void Dispose()
        {
            StopScan();
        }

        protected void ScannerError(Exception e)
        {
            Log.Error("Ble", "Scanner Error", e);
        }
    }
}
