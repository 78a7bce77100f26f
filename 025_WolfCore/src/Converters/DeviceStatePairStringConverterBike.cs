using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Pelrenia.Core.Ble.Connection;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters
{
    /// <summary>
    /// The headless bike theme's headphone picker: the same next action as DeviceStatePairStringConverter, in the
    /// strings' own case (the theme's font sets the look).
    /// </summary>
    public class DeviceStatePairStringConverterBike : MvxValueConverter<DeviceState, string>
    {
        protected override string Convert(DeviceState value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DeviceState.Unpaired:
                case DeviceState.Paired:
                    return AppStrings.connect;
                case DeviceState.Attempting:
                    return AppStrings.connecting;
                case DeviceState.Connected:
                    return AppStrings.disconnect;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
