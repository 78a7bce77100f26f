/*
 * Stores a value as thousandths in two bytes that are read back as signed, so -0.5 becomes -500,
 * arrives as 65036 unsigned and returns as -0.5.
 */
using System;
using System.Linq;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class BurnRateConverter : ConverterBase<double>
    {
        public BurnRateConverter() : base(2)
        {
        }

        public override byte[] Convert(double data)
        {
            data *= 1000d;
            return BitConverter.GetBytes((int) data).Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            var data = BitConverter.ToUInt16(bytes, 0);
            return (short) data/1000d;
        }
    }
}
