/*
 * Simulates a treadmill directly on MockFitnessConsoleBase: speed and grade are the readable and
 * settable values, the watts controls do nothing, and calories come from a running formula fed by
 * the latest weight, speed and grade. The nonconnected core and mind consoles derive from this
 * class and inherit its values and calorie formula.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Pelrenia.Core.Util.Calories;

namespace Pelrenia.Core.Mock
{
    public class MockTreadmillFitnessConsole : MockFitnessConsoleBase
    {
        public MockTreadmillFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Kph,
                FitnessValue.Grade,
                FitnessValue.VerticalMeterNet,
                FitnessValue.VerticalMeterGain
            };

            // Beyond the readable values, this list also accepts workout mode, resistance and
            // pulse writes.
            WritableTypes = new List<FitnessValue>()
            {
                FitnessValue.Grade,
                FitnessValue.Kph,
                FitnessValue.WorkoutMode,
                FitnessValue.Resistance,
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
                MachineType = ConsoleType.Treadmill,
                ModelNumber = 123,
                PartNumber = 310042,
                IsSystemMarketTypeClub = false,
                Name = "Mock Treadmill",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetIncline = true,
                CanSetKph = true
            };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-TREADMILL";

        /// <summary>
        /// MaxKph is 20 and MinKph 0, grade spans -3 to 12, and SleepTimerState starts false.
        /// </summary>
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
        /// Watts targets do not apply to this mock; the call is a no-op.
        /// </summary>
        public override void SetTargetWatts(int target)
        {

        }

        public override void ToggleConstantWattsMode(bool enabled)
        {

        }

        /// <summary>
        /// Speed is stored in kph and passed through UnitUtil.EnsureMps with the kilometre-per-hour
        /// unit before reaching the formula, so 18 kph arrives as 5 m/s.
        /// </summary>
        protected override double DeltaCalories()
        {
            return CalorieFormulas.Running(
                LatestBasicInfo.Weight,
                1,
                UnitConversion.UnitUtil.EnsureMps(UnitConversion.SpeedUnit.KilometerPerHour,
                    LatestBasicInfo.Kph),
                LatestBasicInfo.Grade);
        }
    }
}
