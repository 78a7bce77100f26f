/*
 * Stores a value as ten-thousandths in a 4-byte int, so 1.5 becomes 15000; reading casts back to
 * signed before dividing by 10000.
 */
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    public class VerticalMeterConverter : ConverterBase<double>
    {
        private readonly double intDivisor;

        public VerticalMeterConverter() : base(4)
        {
        }

        public override byte[] Convert(double data)
        {
            return BitConverter.GetBytes((int) (data*10000d));
        }

        public override double Convert(byte[] bytes)
        {
            return (int) BitConverter.ToUInt32(bytes, 0)/10000d;
        }
    }
}
