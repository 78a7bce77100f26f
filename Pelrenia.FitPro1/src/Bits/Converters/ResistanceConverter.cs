/*
 * Scales a resistance level onto a 0 to 10000 wire range, split into MaxResistanceLevel steps, and
 * back again.
 */
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.DataObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class ResistanceConverter : ConverterBase<double>
    {
        public static readonly List<Device> DevicesThatRequirePlusOneOnResponse = new List<Device> { Device.FitnessWeightMachine };

        private readonly IConsoleBasicInfo basicInfo;
        private readonly Device deviceType;

        public ResistanceConverter(IConsoleBasicInfo basicInfo, Device deviceType) : base(2)
        {
            this.basicInfo = basicInfo;
            this.deviceType = deviceType;
        }

        /// <summary>
        /// Read on every call, so it follows the console's current maximum: with a maximum of 20,
        /// one step is 500.
        /// </summary>
        private double stepSize => 10000d / basicInfo.MaxResistanceLevel;

        public override byte[] Convert(double data)
        {
            // For example, level 10 with a step of 500 gives 5000, and taking away a tenth of a
            // step leaves 4950. Level 0 stays at 0 because of the clamp.
            var valDouble = (int)(data * stepSize);
            var valInt = (int)Math.Max(0, valDouble - stepSize * 0.1); // give some (10%) headroom to make sure the values stays on the correct level
            var bytes = BitConverter.GetBytes(valInt);
            return bytes.Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            var valInt = BitConverter.ToUInt16(bytes, 0);
            var valDouble = valInt / stepSize;
            // For example, 4950 reads as 9.9 and rounds to 10. A fitness weight machine adds one
            // first, giving 11.
            if (DevicesThatRequirePlusOneOnResponse.Contains(deviceType))
                valDouble++;
            valDouble = Math.Round(valDouble); // to prevent random decimals, we round the value

            return valDouble;
        }
    }
}
