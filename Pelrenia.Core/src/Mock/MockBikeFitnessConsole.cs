/*
 * Simulates an exercise bike console: the constructor fixes which fitness values are readable and
 * writable, and the overrides supply the default device info, serial number and starting fitness
 * values for the mock base.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    /// <summary>
    /// Simulated exercise bike whose resistance can be set.
    /// </summary>
    public class MockBikeFitnessConsole : MockAerobicFitnessConsoleBase
    {
        public MockBikeFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            // Watts is only readable, and ActualKph and Pulse are only writable; Resistance and
            // Rpm appear in both lists.
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Rpm,
                FitnessValue.Watts
            };

            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Rpm,
                FitnessValue.ActualKph,
                FitnessValue.Pulse
            };
        }

        /// <summary>
        /// CanSetResistance is true here, matching Resistance in the writable list.
        /// </summary>
        protected override IConsoleInfo GetDefaultDeviceInfo() =>
            new MockConsoleInfo(this)
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                ManufacturerId = Manufacturer.NorraNex,
                MachineType = ConsoleType.FitnessBike,
                ModelNumber = 123,
                PartNumber = 310042,
                IsSystemMarketTypeClub = false,
                Name = "Mock Bike",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetResistance = true
            };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-BIKE";

        /// <summary>
        /// Each entry pairs a value type with its raw object, so the types vary: WorkoutMode holds
        /// a ConsoleState, SystemUnits a bool, and the rest ints.
        /// </summary>
        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxResistanceLevel, 16),
            (FitnessValue.MaxWeight, 136),
            (FitnessValue.MaxKph, 48),
            (FitnessValue.MinKph, 0),
            (FitnessValue.WarmupTimeout, 180),
            (FitnessValue.CoolDownTimeout, 180),
            (FitnessValue.PauseTimeout, 600),
            (FitnessValue.IdleTimeout, 600)
        };
    }
}
