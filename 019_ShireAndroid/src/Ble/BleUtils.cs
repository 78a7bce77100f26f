/*
 * Converts an Android Bluetooth device's bond state into the shared core BondState enum.
 */
using Android.Bluetooth;
using Android.Util;

namespace Shire.Android.Ble
{
    public static class BleUtils
    {
        public static Core.Ble.Headphone.BondState GetCurrentBondState(this BluetoothDevice device)
        {
            switch (device.BondState)
            {
            case Bond.Bonded:
                return Core.Ble.Headphone.BondState.BONDED;

            case Bond.Bonding:
                return Core.Ble.Headphone.BondState.BONDING;

            // Anything other than bonded or bonding, including any unrecognised value, maps to
            // BOND_NONE.
            default:
                return Core.Ble.Headphone.BondState.BOND_NONE;
            }
        }
    }
}
