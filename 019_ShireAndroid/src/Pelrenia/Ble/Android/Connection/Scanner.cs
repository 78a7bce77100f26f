using Android.Bluetooth;
using Shire.Core.Ble.Scan;

namespace Pelrenia.Ble.Android.Connection
{
    /// <summary>
    /// The Android BLE scanner the app's BLE services take (Pelrenia.Ble.Android was not shipped): it scans while
    /// the phone's Bluetooth radio is on and reports NoBluetooth while it is off. Wrapping what the radio finds
    /// into devices is that library's device layer, which the tree lacks, so no device is reported.
    /// </summary>
    public class Scanner : ScannerBase
    {
        private readonly IScannerFlags flags;

        public Scanner(IScannerFlags flags)
        {
            this.flags = flags;
        }

        protected override void ScanNative()
        {
            CurrentState = BluetoothAdapter.DefaultAdapter?.IsEnabled == true ? ScanState.Scanning : ScanState.NoBluetooth;
        }

        protected override void StopScanNative()
        {
            if (CurrentState == ScanState.Scanning)
                CurrentState = ScanState.Idle;
        }
    }
}
