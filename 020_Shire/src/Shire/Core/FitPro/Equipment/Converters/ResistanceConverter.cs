using System;
using System.Collections.Generic;
using System.Linq;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class ResistanceConverter : ConverterBase<double>
    {
        public static readonly List<Device> DevicesThatRequirePlusOneOnResponse = new List<Device>
        {
            Device.FitnessWeightMachine
        };

        private readonly IEquipmentConsole console;

        public ResistanceConverter(IEquipmentConsole console) : base(2)
        {
            this.console = console;
        }

        /// <summary>
        /// One resistance level is this many raw units, e.g. with a maximum level of 20 it is 500;
        /// a maximum of zero gives infinity.
        /// </summary>
        private double stepSize => 10000d/console.BitFieldValues.MaxResistanceLevel;

        public override byte[] Convert(double data)
        {
            // With a step of 500, level 3 gives 1500, then 1450 after the bias below.
            var adjustedData = (int) (data*stepSize);

            // Bias against false positives in user resistance triggers.

            var val = (int) Math.Max(0, adjustedData - stepSize*0.1);

            return BitConverter.GetBytes(val).Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            var val = BitConverter.ToUInt16(bytes, 0);
            // Raw 1450 with a step of 500 gives 2.9, which rounds to 3, so the write bias is lost
            // on the way back.
            var stepAdjustedVal = val/stepSize;

            // Console_standard changed to give a number from 0-(max resistance level)
            // weight machine gives us 1-(max resistance level)
            // ble reports 0-(max resistance level-1) so we need correct for this
            if (DevicesThatRequirePlusOneOnResponse.Contains(console.PrimaryDevice.Device))
            {
                stepAdjustedVal++;
            }

            return Math.Round(stepAdjustedVal); //Round this to the nearest whole, so we don't get fractions.
        }
    }
}
