/*
 * Holds the fixed byte packets and packet size used by the BLE update path, plus helpers that
 * recognise response packets and build a file-size packet. Each response check first requires a
 * non-null array of at least three bytes, then compares its first two bytes with the stored
 * response packet. The Successful variants also require the third byte to match. FileSizePacket
 * writes zero padding and then the size in little-endian order.
 */
using System.Linq;

namespace Shire.Core.Services.Update.Updater
{
    public static class BleKnownParams
    {
        /// <summary>
        /// Chunk size that BleFirmware.GetFirmwarePackages uses to split the image.
        /// </summary>
        public const int BytesPerPacket = 20;

        public static readonly byte[] EnableDfuPacket = { 0x01, 0x04 };
        public static readonly byte[] BeginDfuPacket = { 0x01 };
        public static readonly byte[] BeginInitPacket = { 0x02, 0x00 };
        public static readonly byte[] EndInitPacket = { 0x02, 0x01 };
        public static readonly byte[] ReceiveImagePacket = { 0x03 };
        public static readonly byte[] ValidateFirmwarePacket = { 0x04 };
        public static readonly byte[] ActivateAndResetPacket = { 0x05 };

        public static readonly byte[] ResetPacket = { 0x06, 0x04 };

        /// <summary>
        /// Every response packet starts with 0x10. The second byte equals the first byte of
        /// BeginDfuPacket, BeginInitPacket, ReceiveImagePacket and ValidateFirmwarePacket in turn,
        /// and the third byte is what the Successful checks expect.
        /// </summary>
        public static readonly byte[] FileSizeResponsePacket = { 0x10, 0x01, 0x01 };
        public static readonly byte[] InitResponsePacket = { 0x10, 0x02, 0x01 };
        public static readonly byte[] ReceiveImageResponsePacket = { 0x10, 0x03, 0x01 };
        public static readonly byte[] ValidateFirmwareResponsePacket = { 0x10, 0x04, 0x01 };

        /// <summary>
        /// Null or shorter arrays return false, which also keeps the Successful check from reading
        /// bytes[2] out of range; any bytes past the third are ignored.
        /// </summary>
        public static bool IsFileSizeResponsePacket(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 3)
            {
                return false;
            }
            return bytes[0] == FileSizeResponsePacket[0] && bytes[1] == FileSizeResponsePacket[1];
        }

        /// <summary>
        /// {0x10, 0x01, 0x01} passes, while {0x10, 0x01, 0x02} is still a file-size response but
        /// not a successful one.
        /// </summary>
        public static bool IsSuccessfulFileSizeResponsePacket(byte[] bytes)
        {
            return IsFileSizeResponsePacket(bytes) && bytes[2] == FileSizeResponsePacket[2];
        }

        public static bool IsInitResponsePacket(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 3)
            {
                return false;
            }
            return bytes[0] == InitResponsePacket[0] && bytes[1] == InitResponsePacket[1];
        }

        public static bool IsSuccessfulInitResponsePacket(byte[] bytes)
        {
            return IsInitResponsePacket(bytes) && bytes[2] == InitResponsePacket[2];
        }

        public static bool IsReceiveImageResponsePacket(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 3)
            {
                return false;
            }
            return bytes[0] == ReceiveImageResponsePacket[0] && bytes[1] == ReceiveImageResponsePacket[1];
        }

        public static bool IsSuccessfulReceiveImageResponsePacket(byte[] bytes)
        {
            return IsReceiveImageResponsePacket(bytes) && bytes[2] == ReceiveImageResponsePacket[2];
        }

        public static bool IsValidateFirmwareResponsePacket(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 3)
            {
                return false;
            }
            return bytes[0] == ValidateFirmwareResponsePacket[0] && bytes[1] == ValidateFirmwareResponsePacket[1];
        }

        public static bool IsSuccessfulValidateFirmwareResponsePacket(byte[] bytes)
        {
            return IsValidateFirmwareResponsePacket(bytes) && bytes[2] == ValidateFirmwareResponsePacket[2];
        }

        /// <summary>
        /// Returns 12 bytes: eight zero bytes, then the size with its least significant byte first;
        /// for size 0x00012345 the last four bytes are 45 23 01 00.
        /// </summary>
        public static byte[] FileSizePacket(uint size)
        {
            return new byte[8].Concat(ToLittleEndian(size)).ToArray();
        }


        private static byte[] ToLittleEndian(uint value)
        {
            var result = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Shifting by i*8 moves the wanted byte to the bottom, and % 0x100 keeps only that
                // byte, the same as masking with 0xFF.
                result[i] = (byte)((value >> (i * 8)) % 0x100);
            }
            return result;
        }
    }
}
