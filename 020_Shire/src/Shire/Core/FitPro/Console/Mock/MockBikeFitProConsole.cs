/*
 * Supplies the default identity and starting values of a simulated fitness bike. All tick
 * behavior, including cadence, power and capped speed, comes from the aerobic base.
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
    public class MockBikeFitProConsole : MockAerobicFitProConsoleBase
    {
        public MockBikeFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <summary>
        /// Each GetDefault method builds a new object on every call. Only Resistance and Rpm are
        /// advertised as supported bit fields.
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
                    BitField.Resistance,
                    BitField.Rpm
                }
            };
        }

        /// <summary>
        /// Model and part number are shared with most other mocks, so only ConsoleName tells this
        /// type apart here.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 310042,
                IsCommercialUnit = false,
                ConsoleName = "Mock Bike"
            };
        }

        /// <summary>
        /// Library version and build are both 1, as for every mock.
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
        /// Every mock console type returns this same fixed string.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }

        /// <summary>
        /// Starts Idle, with resistance levels up to 16 and a 48 Kph ceiling. No Gear is set,
        /// unlike the incline and spin bike defaults.
        /// </summary>
        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxResistanceLevel = 16,
                MaxWeight = 136,
                MaxKph = 48,
                MinKph = 0,
                WarmupTimeout = 180,
                CoolDownTimeout = 180,
                PauseTimeout = 600,
                IdleTimeout = 600
            };
        }
    }
}
