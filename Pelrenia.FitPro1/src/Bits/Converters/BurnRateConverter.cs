/*
 * Carries a rate as signed thousandths in two bytes.
 */
using System;
using System.Linq;

namespace Pelrenia.FitPro1.Bits.Converters
{
    class BurnRateConverter : ConverterBase<double>
    {
        public BurnRateConverter() : base(2)
        {
        }

        public override byte[] Convert(double data)
        {
            // The value is scaled by 1000 and truncated toward zero, then the first two bytes from
            // BitConverter are kept (the low-order pair on a little-endian machine): 2.5 becomes
            // 2500, sent as C4 09.
            data *= 1000;
            return BitConverter.GetBytes((int) data).Take(2).ToArray();
        }

        public override double Convert(byte[] bytes)
        {
            // Reading as UInt16 and then casting to short makes the value signed, so FF FF decodes
            // to -0.001.
            return ((short)BitConverter.ToUInt16(bytes, 0)) / 1000.0;
        }
    }
}
