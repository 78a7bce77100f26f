/*
 * Supplies defaults for the simulated vertical elliptical that the factory returns for
 * MockType.VerticalElliptical. Cadence, power and speed come from the aerobic base.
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
    /// Declared internal, so it is not visible by name outside this assembly and is handed out
    /// through the factory's FenreVioProConsole return type.
    /// </summary>
    internal class MockHiitFitProConsole : MockAerobicFitProConsoleBase
    {
        public MockHiitFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <summary>
        /// MinGrade and MaxGrade are both 5, so the advertised grade range holds a single value.
        /// Speed and resistance limits match the elliptical.
        /// </summary>
        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxGrade = 5,
                MinGrade = 5,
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
        /// Supported fields match the elliptical's list, while the manufacturer and device type
        /// differ.
        /// </summary>
        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                Manufacturer = Manufacturer.PritaRix,
                Device = Device.VerticalElliptical,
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
        /// Only ConsoleName distinguishes this from the bike and elliptical system info.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 310042,
                IsCommercialUnit = false,
                ConsoleName = "Mock VerticalElliptical"
            };
        }

        /// <summary>
        /// Both version numbers are 1, as for every mock.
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
        /// Shares the fixed serial string used by all mock consoles.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }
    }
}
