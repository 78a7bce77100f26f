/*
 * Models one bootloader frame laid out as start byte, code byte, two-byte little-endian data
 * length, data, two-byte checksum and end byte. Outgoing packets are built from a code plus data
 * or a firmware Row, and get their checksum computed; incoming packets are parsed from raw bytes
 * and checked with IsValid before use. ToBytes writes the fields back in the same order the
 * parsing constructor reads them.
 */
using System.Linq;

namespace Shire.Core.Usb.Firmware
{
    public class Packet
    {
        public const byte DefaultStartOfPacket = 0x01;
        public const byte DefaultEndOfPacket = 0x17;

        public byte StartOfPacket { get; private set; }
        public byte EndOfPacket { get; private set; }

        public BootloaderStatusCode StatusCode { get; private set; }

        public byte[] DataLength { get; private set; }
        public byte[] Data { get; private set; }
        public byte[] CheckSum { get; private set; }

        public Packet(BootloaderStatusCode code, byte[] data)
        {
            StartOfPacket = DefaultStartOfPacket;
            EndOfPacket = DefaultEndOfPacket;

            StatusCode = code;
            // The length goes out low byte first; a 3-byte payload gives { 0x03, 0x00 }.
            DataLength = ByteUtil.ShortToBytes((short)data.Length);
            Data = data;
            CheckSum = CalculateChecksum();
        }

        /// <summary>
        /// Offsets follow the length field: with length 3, data is bytes 4 to 6, the checksum bytes
        /// 7 and 8 and the end byte is at 9; input shorter than length plus 7 bytes throws.
        /// </summary>
        public Packet(byte[] bytes)
        {
            StartOfPacket = bytes[0];
            StatusCode = BootloaderStatusCode.GetBootloaderStatusCode(bytes[1]);
            DataLength = bytes.Skip(2).Take(2).ToArray();
            var length = ByteUtil.ToInt(DataLength, ByteUtil.Endianess.Little);
            Data = length == 0
                    ? new byte[0]
                    : bytes.Skip(4).Take(length).ToArray();
            CheckSum = bytes.Skip(length + 4).Take(2).ToArray();
            EndOfPacket = bytes[length + 6];
        }

        /// <summary>
        /// Takes the length bytes exactly as stored in the row and puts the whole row data in one
        /// packet.
        /// </summary>
        public Packet(BootloaderStatusCode code, Row row)
        {
            StartOfPacket = DefaultStartOfPacket;
            EndOfPacket = DefaultEndOfPacket;

            StatusCode = code;
            DataLength = row.DataLengthBytes;
            Data = row.Data;
            CheckSum = CalculateChecksum();
        }

        /// <summary>
        /// Covers every byte before the checksum field, so it must run after StartOfPacket,
        /// StatusCode, DataLength and Data are set.
        /// </summary>
        public byte[] CalculateChecksum()
        {
            return ByteUtil.Checksum(new[] { StartOfPacket, StatusCode.Id }
                                         .Concat(DataLength)
                                         .Concat(Data)
                                         .ToArray());
        }

        public byte[] ToBytes()
        {
            return new[] { StartOfPacket, StatusCode.Id }.Concat(DataLength)
                                                         .Concat(Data)
                                                         .Concat(CheckSum)
                                                         .Concat(new[] { EndOfPacket })
                                                         .ToArray();
        }

        /// <summary>
        /// Besides the framing bytes, checks that the declared length matches the data actually
        /// read and that a checksum recomputed over the parsed fields equals the one received.
        /// </summary>
        public bool IsValid()
        {
            return StartOfPacket == DefaultStartOfPacket &&
                    EndOfPacket == DefaultEndOfPacket &&
                    Data.Length == ByteUtil.ToInt(DataLength, ByteUtil.Endianess.Little) &&
                    ByteUtil.ToInt(CalculateChecksum(), ByteUtil.Endianess.Little) == ByteUtil.ToInt(CheckSum, ByteUtil.Endianess.Little);
        }

        public bool IsSuccess()
        {
            return StatusCode == BootloaderStatusCode.CyretSuccess;
        }
    }
}
