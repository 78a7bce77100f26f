/*
 * Turns a BLE device into a display name. It prefers a name from the supplementary data service,
 * looked up by the device's two-value hardware type. If that lookup is missing or blank, it falls
 * back to the device's own trimmed name, and then to defaultName.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;
using Shire.Core.Services;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Utils;

namespace Shire.Core.Converters
{
    public class BleDeviceNameConverter : MvxValueConverter<IDevice, string>
    {
        private readonly IBleDeviceSupplementaryDataService supplementaryDataService;
        private readonly string defaultName;

        public BleDeviceNameConverter(IBleDeviceSupplementaryDataService supplementaryDataService, string defaultName = "")
        {
            this.supplementaryDataService = supplementaryDataService;
            this.defaultName = defaultName;
        }

        protected override string Convert(IDevice value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertName(value);
        }

        /// <summary>
        /// With no supplementary service, or a null device, this returns the trimmed device name or
        /// defaultName. A device whose hardware type is missing, or is not exactly two values long,
        /// gets the same fallback.
        /// </summary>
        public string ConvertName(IDevice device)
        {
            if (device == null || supplementaryDataService == null)
            {
                return device?.Name?.Trim() ?? defaultName;
            }
            var hardwareTypeInfo = ManufacturerDataParser.GetHardwareTypeInfo(device);
            if (hardwareTypeInfo?.DeviceHardwareType?.Length != 2)
            {
                return device.Name?.Trim() ?? defaultName;
            }
            // Each value becomes two uppercase hex digits. For example, 10 and 31 give the key
            // "0A1F".
            var hardwareKey = string.Format("{0:X2}{1:X2}", hardwareTypeInfo.DeviceHardwareType[0], hardwareTypeInfo.DeviceHardwareType[1]);
            var data = supplementaryDataService.SupplementaryDataForDevice(hardwareKey);
            // A blank supplementary name counts as missing and falls back to the device name.
            if (string.IsNullOrWhiteSpace(data?.Name))
            {
                return device.Name?.Trim() ?? defaultName;
            }
            return data.Name.Trim();
        }
    }
}
