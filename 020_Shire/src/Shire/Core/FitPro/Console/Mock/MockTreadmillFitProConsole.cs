/*
 * Supplies defaults for a simulated treadmill. It extends the general mock base directly, so the
 * aerobic base's cadence and power simulation does not apply, and Rpm is not among its supported
 * fields.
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
    public class MockTreadmillFitProConsole : MockFitProConsoleBase
    {
        public MockTreadmillFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <summary>
        /// Advertises Kph, grade and both vertical meter fields; no resistance, gear or cadence
        /// field is listed.
        /// </summary>
        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                Manufacturer = Manufacturer.PritaRix,
                Device = Device.Treadmill,
                SupportedBitFields = new List<BitField>
                {
                    BitField.Kph,
                    BitField.Grade,
                    BitField.VerticalMeterGain,
                    BitField.VerticalMeterNet
                }
            };
        }

        /// <summary>
        /// Shares its model and part number with most mocks, so ConsoleName tells it apart.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 310042,
                IsCommercialUnit = false,
                ConsoleName = "Mock Treadmill"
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
        /// Same fixed serial string as all mock consoles.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }

        /// <summary>
        /// Speed tops out at 20 Kph with no MinKph given, grade runs from -3 to 12, and
        /// SleepTimerState starts false.
        /// </summary>
        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxKph = 20,
                MaxGrade = 12,
                MinGrade = -3,
                MaxWeight = 136,
                WarmupTimeout = 180,
                CoolDownTimeout = 180,
                PauseTimeout = 600,
                IdleTimeout = 600,
                SleepTimerState = false
            };
        }
    }
}
