/*
 * Maps a bool to one byte, 1 or 0, and reads any nonzero first byte as true.
 */
using System;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class BoolConverter : ConverterBase<bool>
    {
        public BoolConverter(int size = 1) : base(size)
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
