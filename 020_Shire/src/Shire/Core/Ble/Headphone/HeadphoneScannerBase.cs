/*
 * Base scanner that turns native discovery callbacks into an observable stream. ScanWithFilter
 * restarts the native scan, may set a timer that calls StopScan, and returns the shared device
 * stream narrowed by the filter. Subclasses push devices through OnDeviceFound and signal Ended
 * via InvokeEnded.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using fenreVio.Logger;

namespace Shire.Core.Ble.Headphone
{
    public abstract class HeadphoneScannerBase : IHeadphoneScanner
    {
        /// <summary>
        /// One subject shared across scans, so an earlier subscription still receives devices from
        /// later scans until it is disposed.
        /// </summary>
        private readonly Subject<IHeadphone> whenDeviceFound = new Subject<IHeadphone>();
        private IDisposable scanTimeoutSub;

        public event EventHandler Ended;

        protected HeadphoneScannerBase()
        {

        }

        protected abstract void StopScanNative();
        protected abstract void ScanNative();

        public IObservable<IHeadphone> ScanWithFilter(HeadphoneDeviceFilterBase filter, int? requestedScanSeconds)
        {
            // cancel any previous timeout first!
            scanTimeoutSub?.Dispose();

            // With a value such as 10, a timer calls StopScan after 10 seconds; with null the scan
            // runs until StopScan is called.
            scanTimeoutSub = requestedScanSeconds != null
                ? Observable.Timer(System.TimeSpan.FromSeconds((double)requestedScanSeconds))
                    .Subscribe(_ => StopScan())
                : null;

            // The native scan is stopped before it is started, so a call made during a running
            // scan restarts it.
            StopScanNative();
            Log.Trace("Headphone", $"Scanning for {(requestedScanSeconds?.ToString() ?? "inf.")} seconds");
            ScanNative();
            
            return this.whenDeviceFound.Where(filter.IsDeviceValid);
        }

        public void StopScan()
        {
            Log.Trace("Headphone", "Stopping scanning");
            
            scanTimeoutSub?.Dispose();
            scanTimeoutSub = null;
            StopScanNative();
        }

        protected void OnDeviceFound(IHeadphone device)
        {
            whenDeviceFound.OnNext(device);
        }

        protected void InvokeEnded()
        {
            Ended?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dispose()
        {
            StopScan();
        }
    }
}
