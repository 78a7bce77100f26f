/*
 * Configures a simulated spin bike on the aerobic mock base, controlled by gear and grade: gear
 * starts at new Gear(1, 1, 24), and the device info advertises incline and gear control only.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    public class MockSpinBikeFitnessConsole : MockAerobicFitnessConsoleBase
    {
        public MockSpinBikeFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            // Gear takes the place of resistance in the readable list.
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Gear,
                FitnessValue.Grade,
                FitnessValue.VerticalMeterNet,
                FitnessValue.VerticalMeterGain,
                FitnessValue.Rpm
            };

            // Resistance is accepted as a write even though it is neither readable nor advertised
            // by CanSetResistance; actual kph and pulse are likewise write-only.
            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Grade,
                FitnessValue.Gear,
                FitnessValue.Resistance,
                FitnessValue.Rpm,
                FitnessValue.ActualKph,
                FitnessValue.Pulse
            };
        }

        /// <summary>
        /// Named Mock TDF, with the serial string MOCKCONSOLE-TDF, though the machine type is
        /// ConsoleType.SpinBike.
        /// </summary>
        protected override IConsoleInfo GetDefaultDeviceInfo() =>
            new MockConsoleInfo(this)
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                ManufacturerId = Manufacturer.NorraNex,
                MachineType = ConsoleType.SpinBike,
                ModelNumber = 123,
                PartNumber = 303142,
                IsSystemMarketTypeClub = false,
                Name = "Mock TDF",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetIncline = true,
                CanSetGear = true
            };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-TDF";

        /// <summary>
        /// No MaxResistanceLevel entry is given, unlike the resistance-driven mocks; grade spans
        /// -20 to 20.
        /// </summary>
        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxGrade, 20),
            (FitnessValue.MinGrade, -20),
            (FitnessValue.MaxKph, 48),
            (FitnessValue.MinKph, 0),
            (FitnessValue.MaxWeight, 136),
            (FitnessValue.Gear, new DataObjects.Gear(1, 1, 24)),
            (FitnessValue.WarmupTimeout, 180),
            (FitnessValue.CoolDownTimeout, 180),
            (FitnessValue.PauseTimeout, 600),
            (FitnessValue.IdleTimeout, 600)
        };
    }
}
