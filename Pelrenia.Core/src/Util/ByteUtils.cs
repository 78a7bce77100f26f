/*
 * Converts between byte arrays, hex text and integers. It parses dash-separated hex and reads
 * unsigned or two's-complement integers of up to four bytes in either byte order. It also writes
 * big-endian integers into a buffer, concatenates arrays and tests single bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelrenia.Core.Util
{
    public static class ByteUtils
    {
        /// <summary>
        /// An input of "0A-FF" gives {0x0A, 0xFF}, and each part must be hex that fits in one byte
        /// or Convert.ToByte throws.
        /// </summary>
        public static byte[] GetBytesFromString(string s)
        {
            string[] bits = s.Split(new[] { "-" }, StringSplitOptions.None);
            byte[] vals = new byte[bits.Length];
            for (int i = 0; i < bits.Length; i++)
            {
                vals[i] = Convert.ToByte(bits[i], 16);
            }
            return vals;
        }

        /// <summary>
        /// With reversed true, the first byte is the least significant, so {0x34, 0x12} gives
        /// 0x1234. With reversed false, the same bytes give 0x3412. Length is capped at four bytes.
        /// </summary>
        public static int GetIntFromBytes(
            byte[] bytes,
            int index,
            int length,
            bool reversed = true)
        {
            length = Math.Min(length, 4);

            int result = 0;
            for (int c = 0; c < length; c++)
            {
                int temp = bytes[index + c];
                if (reversed)
                {
                    result += temp << (8 * c);
                }
                else
                {
                    for (int i = 0; i < length - c - 1; i++)
                    {
                        temp *= 256;
                    }

                    result += temp;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies two's complement on top of GetIntFromBytes. For a length of 1, max is 127, so
        /// 0xFF reads as 255 and then has 256 subtracted, giving -1.
        /// </summary>
        public static int GetSignedIntFromBytes(
            byte[] bytes,
            int index,
            int length,
            bool reversed = true)
        {
            long max = (long)Math.Pow(2, length * 8) / 2 - 1;
            int unsigned = GetIntFromBytes(bytes, index, length, reversed);

            if (unsigned > max)
            {
                unsigned -= (int)Math.Pow(2, length * 8);
            }

            return unsigned;
        }

        /// <summary>
        /// Allocates a new array for each element and copies everything gathered so far into it. An
        /// empty sequence yields an empty array.
        /// </summary>
        public static byte[] MergeByteList(this IEnumerable<byte[]> byteList)
        {
            var result = new byte[0];

            foreach (var b in byteList)
            {
                var concat = new byte[result.Length + b.Length];
                System.Buffer.BlockCopy(result, 0, concat, 0, result.Length);
                System.Buffer.BlockCopy(b, 0, concat, result.Length, b.Length);
                result = concat;
            }

            return result;
        }

        /// <summary>
        /// Always writes big-endian, even though GetIntFromBytes reads little-endian by default.
        /// For example, value 0x1234 with a length of 2 stores {0x12, 0x34}. At most the low four
        /// bytes are written.
        /// </summary>
        public static void SetInt(
            int value,
            int index,
            int length,
            byte[] bytes)
        {
            length = Math.Min(length, 4);

            for (int c = 0; c < length; c++)
            {
                int temp = (value >> (length - c - 1) * 8) % 256;
                bytes[index + c] = (byte)temp;
            }
        }

        /// <summary>
        /// Position 0 is the least significant bit, so 0x05 reports true for positions 0 and 2.
        /// </summary>
        public static bool GetBit(this byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }
    }
}
