/*
 * Adds cadence-driven simulation to the general mock console. Each UpdateInfo picks a cadence,
 * derives speed from cadence times gear or resistance, then calls the base. Each WorkoutTick while
 * Running first recomputes power from that cadence. Power and cadence running averages are written
 * back into bit fields only when saveAvgs is true, and ResetAverages clears them together with the
 * peak cadence.
 */
using System;
using fenreVio.Mathematics;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Average = fenreVio.Mathematics.Average;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;

namespace Shire.Core.FitPro.Console.Mock
{
    public abstract class MockAerobicFitProConsoleBase : MockFitProConsoleBase
    {
        /// <summary>
        /// When set, this value is used as the cadence on every update, ahead of any random or
        /// default cadence.
        /// </summary>
        public int? Rpm { get; set; }

        protected readonly Average AvgWatts = new Average();
        protected readonly Average AvgRpms = new Average();

        /// <summary>
        /// Highest cadence chosen since the last ResetAverages.
        /// </summary>
        private int maxRpms;

        protected MockAerobicFitProConsoleBase(MockFitProConsoleOptions options, MockEquipmentConsole console = null) 
            : base(options, console)
        {
        }

        protected override void WorkoutTick()
        {
            var currentState = LatestBasicInfo.CurrentState;

            if (currentState == ConsoleState.Running)
            {
                // Outside Running, this method does not touch Watts or the power average.
                UpdateWatts(true);
            }
            base.WorkoutTick();
        }

        /// <summary>
        /// Power = cadence × gear, or × resistance when the console cannot set gear. For example,
        /// 50 rpm at resistance 10 gives 500.
        /// </summary>
        private void UpdateWatts(bool saveAvgs)
        {
            var gearValue = (double) (ConsoleInfo.CanSetGear ? bits.Gear.CurrentGear : bits.Resistance);

            var watts = (int)Math.Round(bits.Rpm * gearValue);

            bits.SetValue(BitField.Watts, watts);

            if (saveAvgs)
            {
                AvgWatts.AddSample(watts);
                // The running average is truncated to an int before it is stored.
                bits.SetValue(BitField.AverageWatts, (int)AvgWatts.CurrentAverage);
            }
        }

        private void UpdateRpm(bool saveAvgs)
        {
            int randomRPM;

            if(Rpm.HasValue)
            {
                randomRPM = Rpm.Value;
            }
            else if (options.ShouldChangeSpeed)
            {
                // A random cadence is drawn only on randomization ticks. Otherwise the fixed
                // default is 50 when averages are saved and 15 when they are not.
                randomRPM = random.Next(4, 40);
            }
            else
            {
                randomRPM = saveAvgs?50:15;
            }

            maxRpms = Math.Max(randomRPM, maxRpms);
            bits.SetValue(BitField.Rpm, randomRPM);
            if (saveAvgs)
            {
                AvgRpms.AddSample(randomRPM);
                bits.SetValue(BitField.AverageRpm, (int)AvgRpms.CurrentAverage);
            }
        }

        /// <summary>
        /// Derives speed from cadence for each tick. Cadence is chosen by UpdateRpm.
        /// </summary>
        protected override void UpdateInfo(bool saveAvgs)
        {
            // Cadence is set first because the speed calculation below reads bits.Rpm.
            UpdateRpm(saveAvgs);

            //if the Kph was ever 0 or if we're calling for a random Kph
            if (LatestBasicInfo.Kph < double.Epsilon || options.ShouldChangeSpeed)
            {
                SetKph(random.Next(2, 8), false);
            }

            var gear = ConsoleInfo.CanSetGear
                ? 0.001 * bits.Gear.CurrentGear
                : 0.001 * bits.Resistance;

            // Example: 50 rpm at resistance 10 gives a factor of 0.01, so 50 × 0.01 × 60 = 30,
            // which is then capped at MaxKph.
            var anticipatedSpeed = (int)Math.Round(bits.Rpm * gear * 60);

            SetKph(Math.Min(anticipatedSpeed, bits.MaxKph), false);

            base.UpdateInfo(saveAvgs);
        }

        protected override void UpdateRpms(bool saveAvgs)
        {
            //rpm is adjusted in UpdateInfo
        }

        /// <summary>
        /// Power and cadence averages and peak cadence are cleared here.
        /// </summary>
        protected override void ResetAverages()
        {
            AvgWatts.Reset();
            AvgRpms.Reset();
            maxRpms = 0;
            base.ResetAverages();
        }
    }
}
