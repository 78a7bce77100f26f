using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class VerticalMeterConverter : ConverterBase<double>
    {
        public VerticalMeterConverter() : base(4)
        {
        }

        // Four bytes hold ten-thousandths, e.g. 1.5 becomes 15000.
        public override byte[] Convert(double data) => BitConverter.GetBytes((int) (data * 10000d));

        public override double Convert(byte[] bytes) => BitConverter.ToInt32(bytes, 0) / 10000d;
    }
}
