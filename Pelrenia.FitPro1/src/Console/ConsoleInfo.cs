/*
 * Exposes a connected console's identity and capabilities by reading from three info objects
 * handed in at construction. Identity values come from the system device info, the primary device
 * info and the version info. The Can... and Supports... flags test the primary device's supported
 * bit fields, and some also check bounds or the console's latest basic info. The brainboard serial
 * is decoded once in the constructor, while the device kind is mapped to a ConsoleType on each
 * read.
 */
using System;
using System.Text;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.DataObjects;
using fenreVio.Logger;

namespace Pelrenia.FitPro1.Console
{
    class ConsoleInfo : ConsoleInfoBase
    {
        private readonly SystemDeviceInfo systemDeviceInfo;
        private readonly DeviceInfo primaryDeviceInfo;
        private readonly VersionInfo versionInfo;

        public override int ModelNumber => this.systemDeviceInfo.Model;
        public override int PartNumber => this.systemDeviceInfo.PartNumber;
        public override bool IsSystemMarketTypeClub => this.systemDeviceInfo.IsMarketTypeClub;
        public override int SoftwareVersion => this.primaryDeviceInfo.SoftwareVersion;
        public override int HardwareVersion => this.primaryDeviceInfo.HardwareVersion;
        /// <summary>
        /// Joins version and build with a dot, so 3 and 17 give "3.17".
        /// </summary>
        public override string FirmwareVersion => $"{this.MasterLibraryVersion}.{this.MasterLibraryBuild}";
        public override int SerialNumber => this.primaryDeviceInfo.SerialNumber;
        public override Manufacturer ManufacturerId => this.primaryDeviceInfo.Manufacturer;
        public override ConsoleType MachineType => this.DeviceToConsoleType();
        public override string Name => this.systemDeviceInfo.ConsoleName;
        public override string BrainboardSerialNumber { get; }
        public override int MasterLibraryVersion => this.versionInfo.MasterLibraryVersion;
        public override int MasterLibraryBuild => this.versionInfo.MasterLibraryBuild;

        /// <summary>
        /// Speed is not settable when both Rpm and Gear are supported, even with Kph support;
        /// otherwise it needs Kph and a range where MaxKph exceeds MinKph.
        /// </summary>
        public override bool CanSetKph =>
            !(this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Rpm) &&
              this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Gear)) &&
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Kph) && this.MaxKph > this.MinKph;

        /// <summary>
        /// A zero-width range, where MaxIncline equals MinIncline, reports false even with Grade
        /// support.
        /// </summary>
        public override bool CanSetIncline =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Grade) &&
            this.MaxIncline > this.MinIncline;
        /// <summary>
        /// Needs at least two resistance levels in the latest basic info, so a single level reports
        /// false.
        /// </summary>
        public override bool CanSetResistance =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Resistance) &&
            this.Console.LatestBasicInfo.MaxResistanceLevel >= 2;
        public override bool CanSetActivationLock => this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.ActivationLock);
        /// <summary>
        /// A missing Gear object counts as zero gears, and a single gear also reports false.
        /// </summary>
        public override bool CanSetGear =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Gear) &&
            (this.Console.LatestBasicInfo.Gear?.MaxGear ?? 0) > 1;

        /// <summary>
        /// Vertical gain, like vertical net below, also requires Grade support.
        /// </summary>
        public override bool SupportsVerticalGain =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.VerticalMeterGain) &&
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Grade);

        public override bool SupportsVerticalNet =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.VerticalMeterNet) &&
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Grade);

        public override bool SupportsStartRequested =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.StartRequested);

        public override bool SupportsRequireStartRequested =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.RequireStartRequested);

        public override bool SupportsKeyPressObserved =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.KeyObject);

        public override bool SupportsPulse =>
            this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.Pulse);

        public override bool SupportsConstantWatts => this.primaryDeviceInfo.SupportedBitFields.Contains(BitField.IsConstantWattsMode);

        public ConsoleInfo(IFitnessConsole console, DeviceInfo primaryDeviceInfo, SystemDeviceInfo systemDeviceInfo, VersionInfo versionInfo, string serialNumber) : base(
            console)
        {
            this.primaryDeviceInfo = primaryDeviceInfo;
            this.systemDeviceInfo = systemDeviceInfo;
            this.versionInfo = versionInfo;
            // Decoded here once; the property then returns the stored text.
            this.BrainboardSerialNumber = this.ConvertBrainboardSerialNumberFromHex(serialNumber);
        }

        /// <summary>
        /// Splits on '-' and reads each part as a hex code point, so "41-42" becomes "AB". Null
        /// input gives "N/A"; any part that fails to parse or is not a valid code point is logged
        /// and also gives "N/A".
        /// </summary>
        private string ConvertBrainboardSerialNumberFromHex(string serialNumber)
        {
            if (serialNumber is null)
            {
                return "N/A";
            }

            var serialCharacters = serialNumber.Split('-');
            var sb = new StringBuilder();

            try
            {
                foreach (var serialCharacter in serialCharacters)
                {
                    var i = Convert.ToInt32(serialCharacter, 16);
                    var c = char.ConvertFromUtf32(i);
                    sb.Append(c);
                }

                return sb.ToString();
            }
            catch (Exception e)
            {
                Log.Error("FitPro", "Error converting Brainboard serial number from hex", e);
                return "N/A";
            }
        }

        /// <summary>
        /// Device kinds with no matching case map to ConsoleType.Unknown.
        /// </summary>
        public ConsoleType DeviceToConsoleType()
        {
            switch (this.primaryDeviceInfo.Device)
            {
                case Device.Treadmill:
                    return ConsoleType.Treadmill;
                case Device.InclineTrainer:
                    return ConsoleType.InclineTrainer;
                case Device.Elliptical:
                    return ConsoleType.Elliptical;
                case Device.FitnessBike:
                    return ConsoleType.FitnessBike;
                case Device.SpinBike:
                    return ConsoleType.SpinBike;
                case Device.VerticalElliptical:
                    return ConsoleType.VerticalElliptical;
                case Device.FreeStrider:
                    return ConsoleType.FreeStrider;
                case Device.Rower:
                    return ConsoleType.Rower;
                case Device.Mirror:
                    return ConsoleType.Mirror;
                default:
                    return ConsoleType.Unknown;
            }
        }
    }
}
