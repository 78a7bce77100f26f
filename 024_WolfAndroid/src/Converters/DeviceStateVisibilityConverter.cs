using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Platform.Converters;
using Pelrenia.Core.Ble.Connection;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A device's connection state to the visibility of the mark of the selected (connected) device: shown while
    /// connected, gone otherwise.
    /// </summary>
    public class DeviceStateVisibilityConverter : MvxValueConverter<DeviceState, ViewStates>
    {
        protected override ViewStates Convert(DeviceState value, Type targetType, object parameter, CultureInfo culture)
            => value == DeviceState.Connected ? ViewStates.Visible : ViewStates.Gone;
    }
}
