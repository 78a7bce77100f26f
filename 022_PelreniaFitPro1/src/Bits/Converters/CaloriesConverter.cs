using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class CaloriesConverter : ConverterBase<double>
    {
        public CaloriesConverter(int size = 4) : base(size)
        {
        }

        public override byte[] Convert(double data)
        {
            // The value is scaled by 1e8/1024, e.g. 1.024 becomes 100000.
            data *= 100000 * 1000;
            data /= 1024d;
            return BitConverter.GetBytes((int) data);
        }

        public override double Convert(byte[] bytes) => (int) BitConverter.ToUInt32(bytes, 0) * 1024d / 1e8;
    }
}
