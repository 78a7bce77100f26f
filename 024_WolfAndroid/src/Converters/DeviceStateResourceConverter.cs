using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Pelrenia.Core.Ble.Connection;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A device's connection state to one of two resource ids (a colour or a font): the first for a connected
    /// device, the second for any other state.
    /// </summary>
    public class DeviceStateResourceConverter : MvxValueConverter<DeviceState, int>
    {
        private readonly int connectedResource;
        private readonly int otherResource;

        public DeviceStateResourceConverter(int connectedResource, int otherResource)
        {
            this.connectedResource = connectedResource;
            this.otherResource = otherResource;
        }

        protected override int Convert(DeviceState value, Type targetType, object parameter, CultureInfo culture)
            => value == DeviceState.Connected ? connectedResource : otherResource;
    }
}
