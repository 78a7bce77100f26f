/*
 * Configures a simulated vertical elliptical, the class the main mock factory returns for
 * MockType.VerticalElliptical. Its readable and writable lists and default values match the free
 * strider mock apart from the grade bounds, while the device info differs in manufacturer, machine
 * type, part number and name.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    public class MockHiitFitnessConsole : MockAerobicFitnessConsoleBase
    {
        public MockHiitFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.VerticalMeterNet,
                FitnessValue.VerticalMeterGain,
                FitnessValue.Rpm
            };

            // Actual kph and pulse appear only in this list, so they can be set from outside but
            // are not offered as readable types.
            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.Rpm,
                FitnessValue.ActualKph,
                FitnessValue.Pulse
            };
        }

        protected override IConsoleInfo GetDefaultDeviceInfo() =>
            new MockConsoleInfo(this)
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                ManufacturerId = Manufacturer.PritaRix,
                MachineType = ConsoleType.VerticalElliptical,
                ModelNumber = 123,
                PartNumber = 396917,
                IsSystemMarketTypeClub = false,
                Name = "Mock VerticalElliptical",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetIncline = true,
                CanSetResistance = true
            };

        /// <summary>
        /// Identifies this mock by a fixed string, separate from the numeric SerialNumber in the
        /// device info.
        /// </summary>
        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-VERTICALELLIPTICAL";

        /// <summary>
        /// Starts in the Idle workout mode; the timeouts are 180 for warm-up and cool-down and 600
        /// for pause and idle.
        /// </summary>
        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxGrade, 5),
            (FitnessValue.MinGrade, 5),
            (FitnessValue.MaxKph, 48),
            (FitnessValue.MinKph, 0),
            (FitnessValue.MaxResistanceLevel, 16),
            (FitnessValue.MaxWeight, 136),
            (FitnessValue.WarmupTimeout, 180),
            (FitnessValue.CoolDownTimeout, 180),
            (FitnessValue.PauseTimeout, 600),
            (FitnessValue.IdleTimeout, 600)
        };
    }
}
