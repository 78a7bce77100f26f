/*
 * A close hint that also tells the presenter which earlier overlay to show again, using the
 * Bluetooth device picker's overlay source.
 */
using MvvmCross.Core.ViewModels;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.BluetoothDevicePicker;

namespace Wolf.Core.PresentationHints
{
    public class ShowPreviousOverlayPresentationHint : MvxClosePresentationHint
    {
        public BluetoothDevicePickerViewModel.OverlaySource OverlaySource { get; }

        public ShowPreviousOverlayPresentationHint(
            IMvxViewModel viewModelToClose,
            InWorkoutHeadphonePickerViewModel.OverlaySource state) : base(viewModelToClose)
        {
        }

        public ShowPreviousOverlayPresentationHint(
            IMvxViewModel viewModelToClose,
            BluetoothDevicePickerViewModel.OverlaySource state) : base(viewModelToClose)
        {
            // Only this overload stores the source; the headphone-picker overload leaves
            // OverlaySource at its default value.
            OverlaySource = state;
        }
    }
}
