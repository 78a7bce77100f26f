/*
 * Decodes one firmware row from hex text and splits its data into bootloader packets. ParseRow
 * reads an array id, a two-byte row number, a two-byte big-endian length, the data and a trailing
 * checksum byte. ConvertDataIntoPackets then turns the data into send-data packets followed by one
 * program-row packet that carries the array id and row number.
 */
using System.Collections.Generic;
using System.Linq;

using fenreVio.Collections;

namespace Shire.Core.Usb.Firmware
{
    public class Row
    {
        /// <summary>
        /// Size of each data piece put into a single packet.
        /// </summary>
        private const int ChunkSize = 53;

        public byte ArrayId { get; private set; }

        public byte[] RowNumber { get; private set; }

        public byte[] DataLengthBytes { get; private set; }

        public byte[] Data { get; private set; }

        public byte CheckSum { get; private set; }

        public int DataLength => ByteUtil.ToInt(DataLengthBytes, ByteUtil.Endianess.Big);

        public Row(string row)
        {
            ParseRow(row);
        }

        private void ParseRow(string row)
        {
            // Colons are removed before decoding, so "01:0002:0003" and "0100020003" parse the
            // same.
            var bytes = ByteUtil.HexStringToByteArray(row.Replace(":", ""));
            ArrayId = bytes[0];
            // The row number is stored high byte first in the text and reversed here, so { 0x00,
            // 0x02 } becomes { 0x02, 0x00 }.
            RowNumber = new[] { bytes[2], bytes[1] };
            CheckSum = bytes[bytes.Length - 1];

            DataLengthBytes = new[] { bytes[3], bytes[4] };

            // Take stops at the end of the array, so a declared length longer than the bytes
            // present gives shorter Data without an error.
            Data = bytes.Skip(5).Take(DataLength).ToArray();
        }

        /// <summary>
        /// Every chunk but the last goes as a data packet, and the last chunk rides in the program
        /// packet; with 53-byte chunks, 128 bytes split as 53, 53 and 22 give two data packets and
        /// one program packet.
        /// </summary>
        public List<Packet> ConvertDataIntoPackets()
        {
            var packets = new List<Packet>();
            var chunks = Data.Partition(ChunkSize).ToList();
            for (var i = 0; i < chunks.Count - 1; i++)
            {
                packets.Add(PacketFactory.CreateSendDataPacket(chunks[i].ToArray()));
            }
            packets.Add(PacketFactory.CreateProgramRowPacket(ArrayId, RowNumber, chunks[chunks.Count - 1].ToArray()));
            return packets;
        }
    }
}
