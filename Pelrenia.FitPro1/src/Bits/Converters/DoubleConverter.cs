/*
 * Sends a value as hundredths in two bytes and reads them back unsigned, so 72.5 goes out as 7250.
 * The scaling truncates rather than rounds.
 */
using System;
using System.Linq;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class DoubleConverter : ConverterBase<double>
    {
        public DoubleConverter() : base(2) { }

        public override byte[] Convert(double data)
        {
            byte[] bytes = BitConverter.GetBytes((int)(data * 100));
            return bytes.Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            return BitConverter.ToUInt16(bytes, 0) / 100d;
        }
    }
}
