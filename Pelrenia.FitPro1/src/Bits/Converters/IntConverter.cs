/*
 * Converts an int to and from the first Size bytes that BitConverter gives. ShortConverter and
 * ByteConverter reuse it with sizes 2 and 1.
 */
using System;
using System.Linq;

namespace Pelrenia.FitPro1.Bits.Converters
{
    internal class IntConverter : ConverterBase<int>
    {
        public IntConverter() : this(4) { }

        internal IntConverter(int size) : base(size) { }

        public override byte[] Convert(int data)
        {
            var bytes = BitConverter.GetBytes(data);
            return bytes.Take(Size).ToArray();
        }

        public override int Convert(byte[] bytes)
        {
            int size = bytes.Length;

            // Reads the smaller of Size and the array's length, always unsigned. An empty array or
            // a width of 3 throws.
            switch (Math.Min(Size, size))
            {
                case 1: return bytes[0];
                case 2: return BitConverter.ToUInt16(bytes, 0);
                case 4: return (int)BitConverter.ToUInt32(bytes, 0);
                default: throw new NotSupportedException("int size not supported");
            }
        }
    }
}
