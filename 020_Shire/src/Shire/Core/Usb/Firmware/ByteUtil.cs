/*
 * Byte helpers for the bootloader packet format: hex text decoding, reading a 16-bit value from
 * two bytes in either byte order, and two's-complement checksums of a byte sum written low byte
 * first.
 */
using System;
using System.Linq;

namespace Shire.Core.Usb.Firmware
{
    public class ByteUtil
    {
        public enum Endianess
        {
            Big,
            Little
        }

        /// <summary>
        /// Reads two characters per byte from each even index, so "0A3B" gives { 0x0A, 0x3B }; an
        /// odd-length string makes the last Substring run past the end and throw.
        /// </summary>
        public static byte[] HexStringToByteArray(string hexString)
        {
            return Enumerable.Range(0, hexString.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hexString.Substring(x, 2), 16)).ToArray();
        }

        /// <summary>
        /// Reads only the first two bytes; with Little, { 0x34, 0x12 } gives 0x1234, and arrays
        /// shorter than two bytes throw.
        /// </summary>
        public static int ToInt(byte[] bytes, Endianess endianess)
        {
            if (endianess == Endianess.Little)
            {
                return (bytes[1] << 8) + bytes[0];
            }
            return (bytes[0] << 8) + bytes[1];
        }

        /// <summary>
        /// The checksum is the two's complement of the byte sum, so sum plus checksum wraps to
        /// zero; for { 0x01, 0x38, 0x00, 0x00 } the sum is 0x39 and the result is { 0xC7, 0xFF }.
        /// </summary>
        public static byte[] Checksum(byte[] bytes)
        {
            return ShortToBytes((short)(~SumBytes(bytes) + 1));
        }

        /// <summary>
        /// Same value as Checksum, but only its low byte.
        /// </summary>
        public static byte ChecksumByte(byte[] bytes)
        {
            return (byte)(~SumBytes(bytes) + 1);
        }

        public static int SumBytes(byte[] bytes)
        {
            // The mask makes each byte count as 0 to 255 in the int sum.
            return bytes.Sum(x => x & 0xFF);
        }

        /// <summary>
        /// Writes the low byte first, which is the order Packet reads DataLength and CheckSum back
        /// with Endianess.Little.
        /// </summary>
        public static byte[] ShortToBytes(short number)
        {
            return new byte[] { (byte)(number & 0xFF), (byte)((number >> 8) & 0xFF) };
        }
    }
}
