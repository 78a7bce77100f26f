/*
 * Encodes a bool as the single byte from BitConverter and decodes byte 0, where any non-zero value
 * reads as true.
 */
using System;

namespace Pelrenia.FitPro1.Bits.Converters
{
    class BoolConverter : ConverterBase<bool>
    {
        public BoolConverter() : base(1)
        {
        }

        public override byte[] Convert(bool data)
        {
            return BitConverter.GetBytes(data);
        }

        public override bool Convert(byte[] bytes)
        {
            return BitConverter.ToBoolean(bytes, 0);
        }
    }
}
