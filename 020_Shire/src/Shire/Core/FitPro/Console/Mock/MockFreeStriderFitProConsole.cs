/*
 * Supplies the defaults for a simulated free strider, and its workout simulation is entirely
 * inherited from the aerobic base.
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
    /// <summary>
    /// Declared internal, so it is not visible by name outside this assembly; the factory returns
    /// it as a FenreVioProConsole.
    /// </summary>
    internal class MockFreeStriderFitProConsole : MockAerobicFitProConsoleBase
    {
        public MockFreeStriderFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }


        /// <summary>
        /// Advertises resistance, grade, both vertical meter fields and Rpm. This is the same list
        /// as the elliptical, but with a different manufacturer.
        /// </summary>
        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                Manufacturer = Manufacturer.NorraNex,
                Device = Device.FreeStrider,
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
        /// Differs from the other mocks' system info only by ConsoleName.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 310042,
                IsCommercialUnit = false,
                ConsoleName = "Mock FreeStrider"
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
        /// Fixed serial string shared with every mock console.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }

        /// <summary>
        /// Grade runs from -6 to 30, so it can report a decline, while speed tops out at 48 Kph and
        /// resistance at level 16.
        /// </summary>
        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxGrade = 30,
                MinGrade = -6,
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
    }
}
