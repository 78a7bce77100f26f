/*
 * Sends grade as rounded hundredths and reads it back as a signed 16-bit value, so negative grades
 * survive: -3.5 goes out as -350 and returns as -3.5.
 */
using System;
using System.Linq;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class GradeConverter : ConverterBase<double>
    {
        public GradeConverter() : base(2) { }

        public override byte[] Convert(double data)
        {
            byte[] bytes = BitConverter.GetBytes((int)Math.Round(data * 100));
            return bytes.Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            return (short)BitConverter.ToUInt16(bytes, 0) / 100d;
        }
    }
}
