/*
 * Picker icon kinds; heart rate and headphone each have connected, others and disabled variants,
 * followed by general device icons.
 */
namespace Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model {

    public enum PickerIconType {
        HeartRateConnected,
        HeartRateOthers,
        HeartRateDisabled,
        HeadphoneConnected,
        HeadphoneOthers,
        HeadphoneDisabled,
        Device, DeviceUnknown, LastDeviceUnknown, Mobile, Other, OtherDeviceUnknown,
    }
}
