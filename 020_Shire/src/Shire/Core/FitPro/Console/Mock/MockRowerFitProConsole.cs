/*
 * A simulated rower console built on MockAerobicFitProConsoleBase. Each call to
 * UpdateRunningValues writes random split, stroke and watt readings into the inherited bits before
 * the base update runs. A running split average keeps building until ResetAverages clears it. The
 * Get-Default overrides supply fixed device, system, version, serial and bit-field values that
 * describe a rower.
 */
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using System.Collections.Generic;
using fenreVio.Mathematics;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Mock
{
    public class MockRowerFitProConsole : MockAerobicFitProConsoleBase
    {
        /// <summary>
        /// Gathers every split sample across updates until ResetAverages is called.
        /// </summary>
        protected Average AvgFiveHundredSplit = new Average();

        /// <summary>
        /// The optional console is passed unchanged to the base constructor.
        /// </summary>
        public MockRowerFitProConsole(MockFitProConsoleOptions options, MockEquipmentConsole console = null)
            : base(options, console) { }

        protected override void UpdateRunningValues()
        {
            // The rower fields are written before base.UpdateRunningValues is called.
            UpdateFiveHundredSplitValues();
            UpdateStrokeValues();

            // Random.Next excludes its upper bound, so watts range from 10 to 149.
            bits.SetValue(BitField.Watts, random.Next(10, 150));

            base.UpdateRunningValues();
        }

        private void UpdateFiveHundredSplitValues()
        {
            // Ranges from 80 to 149. Each value is stored as the current split and also added to
            // the running average.
            var curFiveHundredSplit = random.Next(80, 150);

            bits.SetValue(BitField.FiveHundredSplit, curFiveHundredSplit);
            AvgFiveHundredSplit.AddSample(curFiveHundredSplit);
            // The (int) cast drops any fractional part of the average.
            bits.SetValue(BitField.AvgFiveHundredSplit, (int)AvgFiveHundredSplit.CurrentAverage);
        }

        private void UpdateStrokeValues()
        {
            var curStrokesPerMin = random.Next(10, 40);

            bits.SetValue(BitField.Strokes, curStrokesPerMin);
            // Both fields get the same random value, from 10 to 39, on each update.
            bits.SetValue(BitField.StrokesPerMin, curStrokesPerMin);
        }

        protected override DeviceInfo GetDefaultDeviceInfo()
        {
            return new DeviceInfo
            {
                SoftwareVersion = 76,
                HardwareVersion = 1,
                SerialNumber = 1001,
                Manufacturer = Manufacturer.NordicTrack,
                Device = Device.Rower,
                SupportedBitFields = new List<BitField>
                {
                    BitField.Resistance,
                    BitField.Rpm,
                    BitField.Watts,
                    BitField.AvgFiveHundredSplit,
                    BitField.FiveHundredSplit,
                    BitField.Strokes,
                    BitField.StrokesPerMin
                }
            };
        }

        protected override SystemDeviceInfo GetDefaultSystemDeviceInfo()
        {
            return new SystemDeviceInfo
            {
                Model = 123,
                PartNumber = 398211,
                IsCommercialUnit = false,
                ConsoleName = "Mock Rower"
            };
        }

        protected override VersionInfo GetDefaultVersionInfo()
        {
            return new VersionInfo
            {
                MasterLibraryVersion = 1,
                MasterLibraryBuild = 1
            };
        }

        protected override string GetDefaultSerialNumber()
        {
            return "ABCDEFGHIJKLMNOPQS";
        }

        protected override BitFieldValues GetDefaultBitFieldValues()
        {
            return new BitFieldValues(null)
            {
                WorkoutMode = ConsoleState.Idle,
                SystemUnits = true,
                MaxResistanceLevel = 16,
                MaxWeight = 136,
                MaxKph = 48,
                MinKph = 0,
                WarmupTimeout = 180,
                CoolDownTimeout = 180,
                PauseTimeout = 600,
                IdleTimeout = 600
            };
        }

        protected override void ResetAverages()
        {
            // Cleared before the base reset, so the next AvgFiveHundredSplit uses only samples
            // added after the reset.
            AvgFiveHundredSplit.Reset();

            base.ResetAverages();
        }
    }
}
