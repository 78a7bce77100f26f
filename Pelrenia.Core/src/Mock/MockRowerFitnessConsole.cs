/*
 * Simulates a rowing machine on the aerobic mock base, adding its own watts, calories, 500 m split
 * and stroke values. Each running update computes the split from the stored stroke count, then
 * refreshes strokes, then lets the base class run; the split average is cleared together with the
 * base averages.
 */
using System.Collections.Generic;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Pelrenia.Core.Util.Calories;

namespace Pelrenia.Core.Mock
{
    public class MockRowerFitnessConsole : MockAerobicFitnessConsoleBase
    {
        /// <summary>
        /// Running average of every split sample taken since the last ResetAverages.
        /// </summary>
        protected fenreVio.Mathematics.Average AvgFiveHundredSplit = new fenreVio.Mathematics.Average();
        public MockRowerFitnessConsole(MockFitnessConsoleOptions options) : base(options)
        {
            ReadableTypes = new List<FitnessValue>()
            {
                FitnessValue.Resistance,
                FitnessValue.Rpm,
                FitnessValue.Watts,
                FitnessValue.AvgFiveHundredSplit,
                FitnessValue.Strokes,
                FitnessValue.StrokesPerMin
            };

            WritableTypes = new List<FitnessValue>()
            {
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
                ManufacturerId = Manufacturer.NorraNex,
                MachineType = ConsoleType.Rower,
                ModelNumber = 123,
                PartNumber = 398233,
                IsSystemMarketTypeClub = false,
                Name = "Mock Rower",
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1,
                CanSetResistance = true
            };

        protected override string GetDefaultSerialNumber() => "MOCKCONSOLE-ROWER";

        protected override List<(FitnessValue, object)> GetDefaultFitnessValues() => new List<(FitnessValue, object)>
        {
            (FitnessValue.WorkoutMode, ConsoleState.Idle),
            (FitnessValue.SystemUnits, true),
            (FitnessValue.MaxKph, 48),
            (FitnessValue.MinKph, 0),
            (FitnessValue.MaxResistanceLevel, 16),
            (FitnessValue.MaxWeight, 136),
            (FitnessValue.WarmupTimeout, 180),
            (FitnessValue.CoolDownTimeout, 180),
            (FitnessValue.PauseTimeout, 600),
            (FitnessValue.IdleTimeout, 600)
        };

        protected override void ResetAverages()
        {
            AvgFiveHundredSplit.Reset();
            base.ResetAverages();
        }

        protected override double DeltaCalories()
        {
            var distance = 1; // 1 second, 1 meter
            return CalorieFormulas.Rower(distance, LatestBasicInfo.Watts);
        }

        /// <summary>
        /// Because the split is computed before UpdateStrokeValues, it uses the stroke count stored
        /// on the previous update.
        /// </summary>
        protected override void UpdateRunningValues()
        {
            UpdateFiveHundredSplitValues();
            UpdateStrokeValues();
            base.UpdateRunningValues();
        }

        /// <summary>
        /// Blends resistance with a fixed floor: at resistance 0 the factor is 0.25, giving 0.25 ×
        /// 1.75 × 25 × 5 ≈ 54.7, rounded to 55; at full resistance (ratio 1) with max 26 it gives
        /// 1.75 × 26 × 5 = 227.5, which Math.Round takes to 228.
        /// </summary>
        protected override int GetMockWatts()
        {
            double resistanceRatio = LatestBasicInfo.Resistance / LatestBasicInfo.MaxResistanceLevel;
            // Next's upper bound is exclusive, so max is 25 or 26.
            var max = random.Next(25, 27);
            return (int)System.Math.Round((resistanceRatio + (1 - resistanceRatio) * 0.25) * 1.75 * max * 5);
        }

        private void UpdateFiveHundredSplitValues()
        {
            double distance = RowerEstimator.CalculateEstimatedDistance(LatestBasicInfo.Strokes, 1.75);
            // With no estimated distance yet there is nothing to divide by, so the split values
            // keep whatever they held.
            if (distance <= 0)
            {
                return;
            }

            // Seconds per 500 m: a running time of 120 with an estimated 250 m gives 120 / 0.5 =
            // 240.
            double timePer500 = (double)LatestBasicInfo.RunningTime / (distance / 500.0);
            int seconds = (int)System.Math.Round(timePer500);
            LatestBasicInfo.SetValue(FitnessValue.FiveHundredSplit, seconds);
            AvgFiveHundredSplit.AddSample(seconds);
            // The average is truncated to an int when stored, while the single split above was
            // rounded.
            LatestBasicInfo.SetValue(FitnessValue.AvgFiveHundredSplit, (int)AvgFiveHundredSplit.CurrentAverage);
        }

        private void UpdateStrokeValues()
        {
            var strokesPerMin = random.Next(25, 27); // model 1.5 rower displayed 25-26 strokes per minute

            // The stroke count comes from a fixed rate of 26 and the running time, so it does not
            // follow the random strokes-per-minute figure stored beside it.
            int strokes = (int)RowerEstimator.CalculateEstimatedStrokeCount(26, LatestBasicInfo.RunningTime);
            LatestBasicInfo.SetValue(FitnessValue.Strokes, strokes);
            LatestBasicInfo.SetValue(FitnessValue.StrokesPerMin, strokesPerMin);
        }
    }
}
