/*
 * Sends speed as rounded hundredths in two unsigned bytes, so 12.34 goes out as 1234 and the
 * readable range is 0 to 655.35.
 */
using System;
using System.Linq;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class SpeedConverter : ConverterBase<double>
    {
        public SpeedConverter() : base(2) { }

        public override byte[] Convert(double data)
        {
            var bytes = BitConverter.GetBytes((int)Math.Round(data * 100));
            return bytes.Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            return BitConverter.ToUInt16(bytes, 0) / 100d;
        }
    }
}
