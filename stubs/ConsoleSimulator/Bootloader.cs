// Stand-in for the console board's USB bootloader: what the board runs after the app's reset command (the app's
// USB board update), on the bus as product 3. It takes the update's packets (01 CMD lenLo lenHi DATA csLo csHi 17,
// the checksum the two's complement of the bytes before it), checks each one, queues data blocks, programs a row
// into its flash when the row's last block comes, answers a row's checksum, and on exit the board starts its
// console again.
using System.Collections.Generic;
using System.Linq;

namespace ConsoleSimulator
{
    public class Bootloader
    {
        public const byte StartOfPacket = 0x01, EndOfPacket = 0x17;

        // status codes
        const byte Success = 0x00, ErrLength = 0x03, ErrData = 0x04, ErrCommand = 0x05, ErrChecksum = 0x08, ErrArray = 0x09, ErrRow = 0x0A;

        // commands
        const byte SendData = 0x37, Enter = 0x38, ProgramRow = 0x39, GetRowChecksum = 0x3A, Exit = 0x3B;

        // the chip: one flash array of 512 rows of 128 bytes; its silicon id and revision, the bootloader's version
        public const int FlashArrays = 1, RowsPerArray = 512, RowSize = 128;
        static readonly byte[] ChipInfo = { 0x93, 0x11, 0xA6, 0x04, 0x00, 0x01, 0x01, 0x1E };

        readonly List<byte> queued = new List<byte>();
        readonly Dictionary<(byte Array, int Row), byte[]> flash = new Dictionary<(byte, int), byte[]>();
        bool entered;

        /// <summary>The rows programmed since the bootloader was entered.</summary>
        public int RowsProgrammed { get; private set; }

        /// <summary>Bytes the packet at the start of <paramref name="pending"/> takes (its header first).</summary>
        public static int Needed(IReadOnlyList<byte> pending) => pending.Count < 4 ? 4 : (pending[2] | pending[3] << 8) + 7;

        static ushort Checksum(IEnumerable<byte> bytes) => (ushort) (~bytes.Sum(b => b) + 1);

        static byte[] Answer(byte status, params byte[] data)
        {
            var bytes = new List<byte> { StartOfPacket, status, (byte) data.Length, (byte) (data.Length >> 8) };
            bytes.AddRange(data);
            var sum = Checksum(bytes);
            bytes.AddRange(new[] { (byte) sum, (byte) (sum >> 8), EndOfPacket });
            return bytes.ToArray();
        }

        /// <summary>One packet: the answer, or null (nothing is answered; <paramref name="exit"/>: the board starts its console).</summary>
        public byte[] Handle(byte[] packet, out bool exit)
        {
            exit = false;
            var length = packet[2] | packet[3] << 8;
            if (packet[length + 6] != EndOfPacket)
                return Answer(ErrData);
            if (Checksum(packet.Take(length + 4)) != (packet[length + 4] | packet[length + 5] << 8))
                return Answer(ErrChecksum);
            var data = packet.Skip(4).Take(length).ToArray();
            var command = packet[1];
            if (command == Enter)
            {
                entered = true;
                queued.Clear();
                RowsProgrammed = 0;
                return Answer(Success, ChipInfo);
            }

            if (!entered)
                return Answer(ErrCommand);
            switch (command)
            {
                case SendData:
                    queued.AddRange(data);
                    return queued.Count > RowSize ? Answer(ErrLength) : Answer(Success);
                case ProgramRow:
                case GetRowChecksum:
                    if (data.Length < 3)
                        return Answer(ErrLength);
                    var row = (data[0], data[1] | data[2] << 8);
                    if (row.Item1 >= FlashArrays)
                        return Answer(ErrArray);
                    if (row.Item2 >= RowsPerArray)
                        return Answer(ErrRow);
                    if (command == GetRowChecksum)
                        return flash.TryGetValue(row, out var kept) ? Answer(Success, (byte) Checksum(kept)) : Answer(ErrRow);
                    queued.AddRange(data.Skip(3));
                    var rowData = queued.ToArray();
                    queued.Clear();
                    if (rowData.Length != RowSize)
                        return Answer(ErrLength);
                    flash[row] = rowData;
                    RowsProgrammed++;
                    return Answer(Success);
                case Exit:
                    entered = false;
                    exit = true;
                    return null;
                default:
                    return Answer(ErrCommand);
            }
        }
    }
}
