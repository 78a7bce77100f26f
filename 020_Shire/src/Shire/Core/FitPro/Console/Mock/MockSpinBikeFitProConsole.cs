/*
 * Supplies defaults for a simulated spin bike, the only one of these mocks that advertises Gear
 * instead of Resistance. Cadence-driven speed and power come from the aerobic base.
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
    public class MockSpinBikeFitProConsole : MockAerobicFitProConsoleBase
    {
        public MockSpinBikeFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null) : base(options, console)
        {
        }

        /// <summary>
        /// Lists grade, gear, both vertical meter fields and Rpm, and leaves Resistance out of the
        /// list.
        /// </summary>
        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                Manufacturer = Manufacturer.NorraNex,
                Device = Device.SpinBike,
                SupportedBitFields = new List<BitField>
                {
                    BitField.Grade,
                    BitField.Gear,
                    BitField.VerticalMeterNet,
                    BitField.VerticalMeterGain,
                    BitField.Rpm
                }
            };
        }

        /// <summary>
        /// Has its own part number and console name, while the model and commercial flag match the
        /// other mocks.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 381158,
                IsCommercialUnit = false,
                ConsoleName = "Mock TDF"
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
        /// Gear(1, 6, 26) is supplied and no MaxResistanceLevel is set. Grade spans -20 to 20 and
        /// speed tops out at 48 Kph.
        /// </summary>
        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxGrade = 20,
                MinGrade = -20,
                MaxWeight = 136,
                MaxKph = 48,
                MinKph = 0,
                Gear = new Gear(1, 6, 26),
                WarmupTimeout = 180,
                CoolDownTimeout = 180,
                PauseTimeout = 600,
                IdleTimeout = 600
            };
        }

        /// <summary>
        /// This is the fixed serial string shared by every mock console. It comes after the
        /// bit-field defaults here, but member order has no effect.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }
    }
}
