/*
 * Turns Intel HEX text into a flat program image in two passes over the same bytes.
 * CalculateBinLength walks every record to size the output, then HexToBin walks them again and
 * copies data bytes into that buffer. Both passes track the upper address from type 02 and 04
 * records and drop data whose full address is below 0x1000. Once data has been taken, both stop at
 * the first upper-address step that is not exactly one higher.
 */
using System;

namespace Shire.Core.RenneRix.Updater
{

    /// <summary>
    ///     Converts the proper parts of a HEX to a BIN file
    /// </summary>
    public static class BinaryConverter
    {
        /// <summary>
        /// Maps one ASCII hex digit to its value by range: 'a' (97) minus 87 is 10, 'A' (65) minus
        /// 55 is 10, '7' minus '0' is 7; anything below '0' gives 0xFF.
        /// </summary>
        private static byte Ascii2Char(byte ascii)
        {
            if (ascii >= 'a')
            {
                return (byte) (ascii - 87);
            }
            if (ascii >= 'A')
            {
                return (byte) (ascii - 55);
            }
            if (ascii >= '0')
            {
                return (byte) (ascii - '0');
            }
            return 0xFF;
        }

        /// <summary>
        /// Combines two digits high nibble first, so "3F" gives 0x3F.
        /// </summary>
        private static byte ReadByte(byte[] hex, int pointer)
        {
            var msb = Ascii2Char(hex[pointer]);
            var lsb = Ascii2Char(hex[pointer + 1]);
            return (byte) ((msb << 4) | lsb);
        }

        /// <summary>
        /// Reads four digits big-endian as two bytes, so "1A2B" gives 0x1A2B.
        /// </summary>
        private static ushort ReadAddress(byte[] hex, int pointer)
        {
            var msb = ReadByte(hex, pointer);
            var lsb = ReadByte(hex, pointer + 2);
            return (ushort) ((msb << 8) | lsb);
        }

        /// <summary>
        /// Counts the data bytes HexToBin will copy, using the same record rules; returns 0 for
        /// null or empty input and for a line that does not start with ':'.
        /// </summary>
        private static int CalculateBinLength(byte[] hex)
        {
            if (hex == null || hex.Length == 0) return 0;
            var binLength = 0;
            var length = hex.Length;
            var pointer = 0;
            uint extAddress = 0;
            do
            {
                var startCode = hex[pointer];
                pointer++;
                if (startCode != ':')
                {
                    return 0;
                }
                ushort byteCount = ReadByte(hex, pointer);
                pointer += 2;
                var offsetAddress = ReadAddress(hex, pointer);
                pointer += 4;
                var recordType = ReadByte(hex, pointer);
                pointer += 2;
                uint eHigh;
                uint high;
                switch (recordType)
                {
                    case 0x04:
                        eHigh = ReadAddress(hex, pointer);
                        // Upper addresses must rise by exactly one after data has been counted:
                        // with extAddress 0x00010000 the next type 04 record must carry 0x0002,
                        // otherwise counting stops here.
                        if (binLength > 0 && eHigh != (extAddress >> 16) + 1)
                        {
                            return binLength;
                        }
                        extAddress = eHigh << 16;
                        break;
                    case 0x02:
                        // A type 02 segment is shifted left by four, so 0x1000 becomes 0x10000,
                        // whose upper half 1 is compared like a type 04 value.
                        high = ((uint) ReadAddress(hex, pointer) << 4);
                        if (binLength > 0 && (high >> 16) != (extAddress >> 16) + 1)
                        {
                            return binLength;
                        }
                        extAddress = high;
                        break;
                    case 0x00:
                        // Only data at a full address of 0x1000 or above is counted; a record at
                        // 0x0FF0 with extAddress 0 is skipped.
                        if (extAddress + offsetAddress >= 0x1000)
                        {
                            binLength += byteCount;
                        }
                        break;
                }
                // This pass never moves past a type 02 or 04 payload inside the switch, so
                // skipping byteCount * 2 digits here covers those payloads as well as data.
                pointer += byteCount * 2;
                pointer += 2; // checksum
                // Line endings may be CRLF, LF or absent.
                if (pointer < length && hex[pointer] == '\r')
                {
                    pointer++;
                }
                if (pointer < length && hex[pointer] == '\n')
                {
                    pointer++;
                }
            }
            while (pointer < length);
            return binLength;
        }

        /// <summary>
        ///     Gets the portions of a HEX file that are actual program memory
        /// </summary>
        /// <param name="hex">DAtA from <see cref="FirmwareDownloader.DownloadFile" /> for a metadataFile</param>
        /// <returns>A valid byte[] that represents the program data</returns>
        public static byte[] HexToBin(byte[] hex)
        {
            // hex must hold at least one record: hex.Length and hex[0] are read here without a
            // null or empty check.
            var binLength = CalculateBinLength(hex);
            var length = hex.Length;
            var pointer = 0;
            var binPointer = 0;
            uint extAddress = 0;
            var bin = new byte[binLength];
            do
            {
                var startCode = hex[pointer];
                pointer++;
                if (startCode != ':')
                {
                    return null;
                }
                ushort byteCount = ReadByte(hex, pointer);
                pointer += 2;
                var offsetAddress = ReadAddress(hex, pointer);
                pointer += 4;
                var recordType = ReadByte(hex, pointer);
                pointer += 2;
                uint eHigh;
                switch (recordType)
                {
                    case 0x04:
                        eHigh = ReadAddress(hex, pointer);
                        // Unlike the length pass, the address payload is skipped inside the case,
                        // so this case adds no byteCount skip later.
                        pointer += 4;
                        if (binPointer > 0 && eHigh != (extAddress >> 16) + 1)
                        {
                            // Stopping at the jump returns only what was copied before it, which
                            // matches the length the first pass computed.
                            return TruncateArray(bin, binPointer);
                        }
                        extAddress = eHigh << 16;
                        break;
                    case 0x02:
                        var high = ((uint) ReadAddress(hex, pointer) << 4);
                        pointer += 4;
                        if (binPointer > 0 && (high >> 16) != (extAddress >> 16) + 1)
                        {
                            return TruncateArray(bin, binPointer);
                        }
                        extAddress = high;
                        break;
                    case 0x00:
                        if (extAddress + offsetAddress >= 0x1000)
                        {
                            for (var i = 0; i < byteCount; i++)
                            {
                                bin[binPointer] = ReadByte(hex, pointer);
                                binPointer++;
                                pointer += 2;
                            }
                        }
                        else
                        {
                            pointer += byteCount * 2;
                        }
                        break;
                    // Other record types, such as the 01 end-of-file record, are skipped by their
                    // byte count and the loop runs on to the end of the input.
                    default:
                        pointer += byteCount * 2;
                        break;
                }
                pointer += 2; // checksum
                if (pointer < length && hex[pointer] == '\r')
                {
                    pointer++;
                }
                if (pointer < length && hex[pointer] == '\n')
                {
                    pointer++;
                }
            }
            while (pointer < length);
            // When every counted byte was copied, binPointer equals binLength and the buffer is
            // returned without a copy.
            return TruncateArray(bin, binPointer);
        }

        private static byte[] TruncateArray(byte[] sourceArr, int length)
        {
            if (sourceArr.Length == length)
                return sourceArr;
            var destArr = new byte[length];
            Array.Copy(sourceArr, destArr, length);
            return destArr;
        }
    }
}
