/*
 * Maps a headphone connection state to the matching generic DeviceState, so headphone rows can
 * share the picker's state handling.
 */
using System;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Headphone;

namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model
{
    public static class PickerItemViewModelExtensions
    {
        public static DeviceState ToDeviceState(this HeadphoneDeviceState value)
        {
            switch (value)
            {
                case HeadphoneDeviceState.Connected: return DeviceState.Connected;
                case HeadphoneDeviceState.Connecting: return DeviceState.Connecting;
                case HeadphoneDeviceState.Disconnected: return DeviceState.Disconnected;
                // Any other headphone state has no counterpart and throws with the offending
                // value.
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }
    }
}
