/*
 * Wraps a Bluetooth device in the picker; it can open a heart rate connection to it or force a
 * disconnect.
 */
using System.Threading.Tasks;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.HeartRate;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model {
    public interface IHeartRatePickerItemViewModel {
        IBleDevice Device { get; }

        Task<IHeartRateConnection> CreateConnection();
        Task ForceDisconnect();
    }
}
