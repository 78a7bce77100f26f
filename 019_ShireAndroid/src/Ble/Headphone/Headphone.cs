/*
 * Wraps an Android BluetoothDevice as a HeadphoneBase, reading the name, address and bond state
 * from the wrapped device each time they are asked for. The constructor passes the signal strength
 * to the base and sets the Id from the device address.
 */
using Android.Bluetooth;
using fenreVio.Logger;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Headphone;

namespace Shire.Android.Ble.Headphone
{
    public class Headphone : HeadphoneBase
    {
        public override string Name { get { return BluetoothDevice?.Name; } }

        public override BondState BondState
        {
            get
            {
                // A null device falls into the null case and, like any bond state other than
                // bonded or bonding, ends up as NONE.
                switch (BluetoothDevice?.BondState)
                {
                    case global::Android.Bluetooth.Bond.Bonded:
                        return BondState.BONDED;
                    case global::Android.Bluetooth.Bond.Bonding:
                        return BondState.BONDING;
                    case null:
                    default:
                        break;
                }

                return BondState.NONE;
            }
        }

        public BluetoothDevice BluetoothDevice { get; private set; }
        private string Address { get { return BluetoothDevice?.Address; } }

        public Headphone(BluetoothDevice device, int rssi) : base(rssi)
        {
            BluetoothDevice = device;
            // Must follow the assignment above, because Address reads BluetoothDevice and would be
            // null before it is set.
            Id = DeviceBase.ParseDeviceId(Address);
        }

        public override string ToString()
        {
            return "{Headphone \"" + Name + "\" [" + Address + "]}";
        }
    }
}
