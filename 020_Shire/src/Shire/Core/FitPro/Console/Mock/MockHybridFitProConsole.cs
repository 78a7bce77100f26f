/*
 * Supplies defaults for a simulated hybrid trainer. It extends the general mock base rather than
 * the aerobic one, so the aerobic base's cadence, power and cadence-based speed logic is not part
 * of its behavior.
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
    public class MockHybridFitProConsole : MockFitProConsoleBase
    {
        public MockHybridFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console)
        {
        }

        /// <summary>
        /// Lists Kph and Rpm together with grade and both vertical meter fields, and reports
        /// Device.FitnessBike.
        /// </summary>
        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                Manufacturer = Manufacturer.PritaRix,
                Device = Device.FitnessBike,
                SupportedBitFields = new List<BitField>
                {
                    BitField.Kph,
                    BitField.Grade,
                    BitField.VerticalMeterGain,
                    BitField.VerticalMeterNet,
                    BitField.Rpm
                }
            };
        }

        /// <summary>
        /// Differs from the treadmill's system info only by ConsoleName.
        /// </summary>
        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 310042,
                IsCommercialUnit = false,
                ConsoleName = "Mock Hybrid Trainer"
            };
        }

        /// <summary>
        /// Both version numbers are 1.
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
        /// Same fixed serial string as the other mock consoles.
        /// </summary>
        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQR";
        }

        /// <summary>
        /// Limits match the treadmill: a 20 Kph maximum, grade from -3 to 12, and SleepTimerState
        /// set to false. No resistance level or MinKph is given.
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
