/*
 * Configures a simulated hybrid trainer that derives from MockFitnessConsoleBase directly rather
 * than the aerobic base, and is driven by speed and grade instead of resistance. Its default
 * values match the mock treadmill's, and both watts calls are overridden with empty bodies.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;

namespace Pelrenia.Core.Mock
{
    public class MockHybridFitnessConsole : MockFitnessConsoleBase
    {
        public MockHybridFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Kph,
                FitnessValue.Grade,
                FitnessValue.VerticalMeterNet,
                FitnessValue.VerticalMeterGain,
                FitnessValue.Rpm
            };

            // Only grade, kph and pulse are writable; resistance has no entry at all, and rpm is
            // readable without being writable.
            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Grade,
                FitnessValue.Kph,
                FitnessValue.Pulse
            };
        }

        /// <summary>
        /// Reports ConsoleType.Bike as the machine type and advertises kph and incline as settable,
        /// matching the writable list.
        /// </summary>
        protected override IConsoleInfo GetDefaultDeviceInfo() => new MockConsoleInfo(this)
        {
            SoftwareVersion = 76,
            HardwareVersion = 1,
            SerialNumber = 1000,
            ManufacturerId = Manufacturer.PritaRix,
            MachineType = ConsoleType.Bike,
            ModelNumber = 123,
            PartNumber = 391991,
            IsSystemMarketTypeClub = false,
            Name = "Mock Hybrid Trainer",
            MasterLibraryVersion = 1,
            MasterLibraryBuild = 1,
            CanSetIncline = true,
            CanSetKph = true
        };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-HYBRIDTRAINER";

        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxGrade, 12),
            (FitnessValue.MinGrade, -3),
            (FitnessValue.MaxKph, 20),
            (FitnessValue.MinKph, 0),
            (FitnessValue.MaxWeight, 136),
            (FitnessValue.WarmupTimeout, 180),
            (FitnessValue.CoolDownTimeout, 180),
            (FitnessValue.PauseTimeout, 600),
            (FitnessValue.IdleTimeout, 600),
            (FitnessValue.SleepTimerState, false),
        };

        /// <summary>
        /// Requests for a watts target are ignored, leaving speed and grade as the only controls.
        /// </summary>
        public override void SetTargetWatts(int target)
        {

        }

        /// <summary>
        /// Constant-watts mode cannot be switched on or off here; the call has no effect.
        /// </summary>
        public override void ToggleConstantWattsMode(bool enabled)
        {

        }
    }
}
