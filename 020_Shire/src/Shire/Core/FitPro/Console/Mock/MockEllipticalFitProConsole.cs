/*
 * Supplies the default device, system, version, serial and bit-field values for a simulated
 * elliptical. Cadence, power and speed come from the aerobic base, and these methods only set what
 * the console reports about itself.
 */
using System.Collections.Generic;
using fenreVio.Mathematics;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Gear = Pelrenia.Core.DataObjects.Gear;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Mock
{
    public class MockEllipticalFitProConsole : MockAerobicFitProConsoleBase
    {
        public MockEllipticalFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }


        /// <summary>
        /// Grade ranges from 0 to 10, resistance tops out at level 16 and speed at 48 Kph, and the
        /// console starts Idle.
        /// </summary>
        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxGrade = 10,
                MinGrade = 0,
                MaxKph = 48,
                MinKph = 0,
                MaxResistanceLevel = 16,
                MaxWeight = 136,
                WarmupTimeout = 180,
                CoolDownTimeout = 180,
                PauseTimeout = 600,
                IdleTimeout = 600
            };
        }

        /// <summary>
        /// Advertises resistance, grade, both vertical meter fields and Rpm. Kph is not listed,
        /// even though the aerobic base sets speed on each update.
        /// </summary>
        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                Manufacturer = Manufacturer.SolviVel,
                Device = Device.Elliptical,
                SupportedBitFields = new List<BitField>
                {
                    BitField.Resistance,
                    BitField.Grade,
                    BitField.VerticalMeterNet,
                    BitField.VerticalMeterGain,
                    BitField.Rpm
                }
            };
        }

        /// <summary>
        /// Identical to the bike's system info except for ConsoleName.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 310042,
                IsCommercialUnit = false,
                ConsoleName = "Mock Elliptical"
            };
        }

        /// <summary>
        /// Both version numbers are 1, matching the other mocks.
        /// </summary>
        protected override VersionInfo GetDefaultVersionInfo()
        {
            return new VersionInfo
            {
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1
            };
        }

        /// <summary>
        /// Same fixed serial string as the other mock consoles; it is separate from the numeric
        /// SerialNumber in DeviceInfo.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }
    }
}
