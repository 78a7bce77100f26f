/*
 * Converts an int to and from Size bytes, in the order BitConverter lays them out.
 */
using System;
using System.Linq;

namespace Shire.Core.FitPro.Equipment.Converters
{
    public class IntConverter : ConverterBase<int>
    {
        public IntConverter(int size = 2) : base(size)
        {
        }

        public override byte[] Convert(int data)
        {
            return BitConverter.GetBytes(data).Take(Size).ToArray();
        }

        public override int Convert(byte[] bytes)
        {
            var length = bytes.Length;
            // The shorter of Size and the array length picks the read, so a 2-byte converter given
            // one byte reads that byte alone; lengths 0 and 3 throw.
            switch (Math.Min(Size, length))
            {
                case 1:
                    return bytes[0];
                case 2:
                    return BitConverter.ToUInt16(bytes, 0);
                case 4:
                    return (int) BitConverter.ToUInt32(bytes, 0);
                default:
                    throw new NotSupportedException("int size not supported");
            }
        }
    }
}
