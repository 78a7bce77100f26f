using Android.Bluetooth;
using Shire.Core.Ble.Scan;

namespace Shire.Android.Ble.Scan
{
    /// <summary>
    /// The console scan over Android's Bluetooth LE scanner. The Android device layer (an IDevice over a
    /// BluetoothDevice, its GATT connection) was not shipped, so no scan result becomes a device here: the scan
    /// only keeps its state, and finds nothing (as with the radio off).
    /// </summary>
    public class BleScanner : ScannerBase
    {
        protected override void ScanNative()
        {
            CurrentState = BluetoothAdapter.DefaultAdapter?.State == State.On ? ScanState.Scanning : ScanState.NoBluetooth;
        }

        protected override void StopScanNative()
        {
            CurrentState = ScanState.Idle;
        }
    }
}
