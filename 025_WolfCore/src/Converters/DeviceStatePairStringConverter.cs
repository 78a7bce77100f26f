/*
 * Maps a connection state to the upper-cased label for the device pairing button. The label names
 * the action the tap will take, not the current state: connect, connecting, or disconnect.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters {

    public class DeviceStatePairStringConverter : MvxValueConverter<DeviceState, string>
    {

        protected override string Convert(DeviceState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch(value)
            {
                // Unpaired, Paired and Disconnected all offer the same action, so they share the
                // "connect" label.
                case DeviceState.Unpaired:
                case DeviceState.Paired:
                // The devices' own states (the enum now holds both versions' members).
                case DeviceState.Disconnected:
                    return AppStrings.connect.ToUpper();
                // Attempting and Connecting are both in-progress states and show the same
                // "connecting" text.
                case DeviceState.Attempting:
                case DeviceState.Connecting:
                    return AppStrings.connecting.ToUpper();
                case DeviceState.Connected:
                    return AppStrings.disconnect.ToUpper();
                default:
                    // Any DeviceState member not listed above throws instead of showing a label,
                    // so adding a new member needs a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
