/*
 * Builds the outgoing Packet for each bootloader command by pairing a command code from
 * BootloaderStatusCode with its payload. Enter, sync and exit carry no data; flash-size requests
 * carry a single zero byte; erase and checksum requests carry an array id followed by row id
 * bytes, and program requests append the row data after those. Row uses CreateSendDataPacket and
 * CreateProgramRowPacket to split row data across several packets.
 */
using System.Linq;

namespace Shire.Core.Usb.Firmware
{
    public static class PacketFactory
    {
        public static Packet CreateEnterBootloaderPacket()
        {
            return CreatePacketWithNoData(BootloaderStatusCode.CommandENTER);
        }

        public static Packet CreateSyncBootloaderPacket()
        {
            return CreatePacketWithNoData(BootloaderStatusCode.CommandSync);
        }

        public static Packet CreateExitBootloaderPacket()
        {
            return CreatePacketWithNoData(BootloaderStatusCode.CommandExit);
        }

        public static Packet CreateGetFlashSizePacket()
        {
            // new byte[1] is one zero byte, so the packet declares a length of 1 rather than
            // sending no data.
            return new Packet(BootloaderStatusCode.CommandReportSize, new byte[1]);
        }

        public static Packet CreateProgramRowPacket(byte arrayId, byte[] rowId, byte[] data)
        {
            return new Packet(BootloaderStatusCode.CommandProgram, CreateDataForArrayIdAndRow(arrayId, rowId).Concat(data).ToArray());
        }

        public static Packet CreateEraseRowPacket(byte arrayId, byte[] rowId)
        {
            return new Packet(BootloaderStatusCode.CommandErase, CreateDataForArrayIdAndRow(arrayId, rowId));
        }

        public static Packet CreateSendDataPacket(byte[] data)
        {
            return new Packet(BootloaderStatusCode.CommandData, data);
        }

        public static Packet CreateVerifyRowPacket(byte arrayId, byte[] rowId)
        {
            return new Packet(BootloaderStatusCode.CommandGetRowChecksum, CreateDataForArrayIdAndRow(arrayId, rowId));
        }

        /// <summary>
        /// The row id bytes are copied in the order given; Row already stores its RowNumber low
        /// byte first.
        /// </summary>
        private static byte[] CreateDataForArrayIdAndRow(byte arrayId, byte[] rowId)
        {
            return new[] { arrayId }.Concat(rowId).ToArray();
        }

        private static Packet CreatePacketWithNoData(BootloaderStatusCode code)
        {
            return new Packet(code, new byte[0]);
        }
    }
}
