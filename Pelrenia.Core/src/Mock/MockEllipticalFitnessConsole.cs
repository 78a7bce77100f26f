/*
 * Defines an elliptical mock on the aerobic mock base, so the aerobic base turns cadence and
 * resistance into speed, watts and calories. It declares which values may be read and written, its
 * identity flags and its default limits and timeouts. The base constructor calls the default
 * methods before this constructor's body runs, which means the two type lists are still empty
 * while the info and defaults are built.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    /// <summary>
    /// Simulated elliptical whose resistance and grade can be set.
    /// </summary>
    public class MockEllipticalFitnessConsole : MockAerobicFitnessConsoleBase
    {
        public MockEllipticalFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            // UpdateInfo checks this list to decide whether to keep VerticalMeterNet and
            // VerticalMeterGain moving, even though the info object leaves the matching Supports
            // flags false.
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.VerticalMeterNet,
                FitnessValue.VerticalMeterGain,
                FitnessValue.Rpm
            };

            // SetValueAsync accepts only these types and returns false for any other, including
            // Kph and WorkoutMode here.
            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Grade,
                FitnessValue.Rpm,
                FitnessValue.ActualKph,
                FitnessValue.Pulse
            };
        }

        /// <summary>
        /// CanSetKph and CanSetGear stay false, so the base's random speed step is skipped and the
        /// aerobic base uses resistance as the load when deriving speed from cadence.
        /// </summary>
        protected override IConsoleInfo GetDefaultDeviceInfo() =>
            new MockConsoleInfo(this)
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1000,
                ManufacturerId = Manufacturer.PritaRix,
                MachineType = ConsoleType.Elliptical,
                ModelNumber = 123,
                PartNumber = 310042,
                IsSystemMarketTypeClub = false,
                Name = "Mock Elliptical",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetIncline = true,
                CanSetResistance = true
            };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-ELLIPTICAL";

        /// <summary>
        /// Reset writes each pair into the basic info in this order every time it runs. The object
        /// types, such as ints for the limits and a bool for SystemUnits, are what gets stored.
        /// </summary>
        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxGrade, 10),
            (FitnessValue.MinGrade, 0),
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
