/*
 * Scales calories by 1e8/1024 into a 4-byte int, so 1.024 is sent as 100000; reading multiplies by
 * 1024 and divides by 1e8 to recover 1.024.
 */
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    public class CaloriesConverter : ConverterBase<double>
    {
        public CaloriesConverter(int size = 4) : base(size)
        {
        }

        public override byte[] Convert(double data)
        {
            data *= 100000 * 1000;
            data /= 1024d;
            return BitConverter.GetBytes((int) data);
        }

        public override double Convert(byte[] bytes)
        {
            return (int) BitConverter.ToUInt32(bytes, 0)*1024d/1e8;
        }
    }
}
