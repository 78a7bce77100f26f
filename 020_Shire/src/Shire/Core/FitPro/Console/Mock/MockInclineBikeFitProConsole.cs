/*
 * Supplies defaults for a simulated incline bike. Its tick behavior comes from the aerobic base,
 * where speed and power use the current gear when the console can set gear and use resistance
 * otherwise.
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
    public class MockInclineBikeFitProConsole : MockAerobicFitProConsoleBase
    {
        public MockInclineBikeFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) 
            : base(options, console)
        {
        }

        /// <summary>
        /// Advertises grade, resistance, both vertical meter fields and Rpm, but not Gear, even
        /// though a Gear value is set in the bit-field defaults.
        /// </summary>
        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                Manufacturer = Manufacturer.NorraNex,
                Device = Device.FitnessBike,
                SupportedBitFields = new List<BitField>
                {
                    BitField.Grade,
                    BitField.Resistance,
                    BitField.VerticalMeterNet,
                    BitField.VerticalMeterGain,
                    BitField.Rpm
                },
            };
        }

        /// <summary>
        /// Uses its own part number, while the model and commercial flag match the other mocks.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 392570,
                IsCommercialUnit = false,
                ConsoleName = "Mock Incline Bike"
            };
        }

        /// <summary>
        /// Version and build are both 1.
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
        /// Shares the fixed serial string of all mock consoles.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }

        /// <summary>
        /// Grade spans -20 to 20 with resistance up to level 16, and a Gear of (1, 1, 24) is
        /// supplied alongside it.
        /// </summary>
        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxResistanceLevel = 16,
                MaxGrade = 20,
                MinGrade = -20,
                MaxWeight = 136,
                MaxKph = 48,
                MinKph = 0,
                Gear = new Gear(1, 1, 24),
                WarmupTimeout = 180,
                CoolDownTimeout = 180,
                PauseTimeout = 600,
                IdleTimeout = 600
            };
        }
    }
}
