/*
 * Checks and reshapes FitPro response frames and computes small byte values used with them. A
 * frame is read as device byte, total length byte, command id byte, status byte, payload, then a
 * checksum byte. IsValidCommandResponse checks a frame and logs the first failure it finds.
 * CleanResponse trims a frame to its declared length and keeps only the payload bytes that belong
 * to the requested bit fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using fenreVio.Logger;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Commands;
using Pelrenia.FitPro1.Communication;

namespace Pelrenia.FitPro1
{
    // ReSharper disable once InconsistentNaming
    [SuppressMessage("ReSharper", "CheckNamespace")]
    static class EquipmentUtil
    {
        /// <summary>
        /// Upper bound on the declared length byte, which is checked before the length is used as
        /// an index.
        /// </summary>
        public const int MaxMsgLength = 64;
        public static string LogTag = "FitPro";

        /// <summary>
        /// Sums bytes 0 through size-2, where size comes from bytes[1], giving what the frame's
        /// final byte should hold. Byte addition wraps, so for size 6 the bytes 02 05 10 02 F0
        /// total 0x109 and 0x09 is returned. A size of 0 or 1 returns 0.
        /// </summary>
        public static Byte GetCheckSum(Byte[] bytes)
        {
            int size = bytes[1];
            Byte checkSum = 0x00;

            // CheckSum is the last byte
            // They are calculated from the beginning of the byte array up to checkSumIdx. 
            for (int i = 0; i < size - 1; i++)
            {
                checkSum += bytes[i];
            }
            return checkSum;
        }
        #region Utility methods

        /// <summary>
        /// Each byte starts as its index plus one and is then XORed with a value chosen by bit i of
        /// the serial number. A set bit mixes in a shifted byte of the part number, with 16-bit
        /// halves swapped (for non-negative values) in the first 16 positions. A clear bit mixes in
        /// the low byte of the value times (i + modelNumber), so i = 0 with model 3 gives 1 ^ 3 =
        /// 2.
        /// </summary>
        public static Byte[] CalculateSecurityHash(int serialNumber, int partNumber, int modelNumber)
        {
            var hash = new Byte[32];

            for (byte i = 0; i < 32; i++)
            {
                hash[i] = (Byte)(i + 1);

                if ((serialNumber >> i & 0x01) == 1)
                {
                    if (i < 16)
                    {
                        var pv = partNumber << 16 | partNumber >> 16;
                        hash[i] ^= (Byte)((pv) >> i);
                    }
                    else
                        hash[i] ^= (Byte)(partNumber >> i);
                }
                else
                    hash[i] ^= (Byte)(hash[i] * (i + modelNumber));
            }

            return hash;
        }

        #endregion

        
        /// <summary>
        /// Maps each id to a bit 0-7 by id % 8, so ids 3 and 10 give 0x08 | 0x04 = 0x0C.
        /// Duplicates, or ids eight apart, share a bit. An empty list yields 0.
        /// </summary>
        public static Byte GetHeaderDataBitBytesForSection(IEnumerable<int> ids)
        {
            Byte bits = 0;
            foreach (var i in ids.Select(x => x % 8))
            {
                bits |= (Byte)(0x01 << i);
            }
            return bits;
        }
        
        /// <summary>
        /// If no response is expected the bytes are not examined. Otherwise the checks run in an
        /// order that keeps each index in range: null, at least 3 bytes, a nonzero device byte,
        /// length within MaxMsgLength, the echoed command id, then the checksum.
        /// </summary>
        public static bool IsValidCommandResponse(Byte[] bytes, Command id, bool expectResponse)
        {
            if (!expectResponse) return true;
            if (bytes == null)
            {
                Log.Error(LogTag, $"FitPro invalid command response.  " +
                                                     $"Reason: 'bytes == null'. " +
                                                     $"Command id: {id}", null);
                return false;
            }
            if (bytes.Length < 3)
            {
                Log.Error(LogTag, $"FitPro invalid command response.  " +
                                                     $"Reason: 'bytes.Length < 3'. " +
                                                     $"Command id: {id}, " +
                                                     $"bytes: {BitConverter.ToString(bytes)}", null);
                return false;
            }
            if (bytes[0] == 0)
            {
                Log.Error(LogTag, $"FitPro invalid command response.  " +
                                                     $"Reason: 'bytes [0] == 0'. " +
                                                     $"Command id: {id}, " +
                                                     $"bytes[0] == 0", null);
                return false;
            }

            var length = bytes[1];

            if (length > MaxMsgLength)
            {
                Log.Error(LogTag, $"FitPro invalid command response, " +
                                                     $" Reason: exceeds MaxMsgLength, {MaxMsgLength}.  " +
                                                     $"Command id: {id}, " +
                                                     $"bytes: {BitConverter.ToString(bytes)}", null);
                return false;
            }
            if (bytes[2] != (int)id)
            {
                Log.Error(LogTag, $"FitPro invalid command response.  " +
                                                     $"Reason: command ID mismatch. " +
                                                     $"Command id: {id}, " +
                                                     $"bytes: {BitConverter.ToString(bytes)}", null);
                return false;
            }
            // The declared length is never compared with the array length, so a length of 0 or one
            // beyond the array makes indexing throw. That exception is reported as invalid.
            try
            {
                if (bytes[length - 1] != GetCheckSum(bytes))
                {
                    Log.Error(LogTag, $"FitPro invalid command response. " +
                                                         $"Reason: CheckSum invalid.  " +
                                                         $"Command id: {id}, " +
                                                         $"bytes: {BitConverter.ToString(bytes)}", null);
                    return false;
                }
            }
            catch (IndexOutOfRangeException)
            {
                Log.Error(LogTag, $"Invalid command response.  " +
                                $"Index {length-1} for byte array of length {bytes.Length}.  " +
                                $"Command id: {id}, " +
                                $"bytes: {BitConverter.ToString(bytes)}", null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Null or fewer than 5 bytes come back unchanged. With no readComms the result is only the
        /// trimmed frame. Otherwise a new array keeps the header and checksum, copies payload only
        /// for the listed fields' sizes, and leaves the rest zero.
        /// </summary>
        public static Byte[] CleanResponse(byte[] bytes, List<IBitFieldCommItem> readComms)
        {
            if (bytes == null || bytes.Length < 5)
            {
                Log.Trace(LogTag, $"Response Bytes Length == {bytes?.Length}", null);
                return bytes;
            }

            var length = bytes.GetFitProCommandLength();
            if (length == -1)
            {
                throw new ArgumentException("Invalid command length in response: " + BitConverter.ToString(bytes));
            }

            //Trim bytes
            bytes = bytes.Take(length).ToArray();

            if (readComms == null) return bytes;
            var resp = new byte[length];

            resp[0] = (byte)bytes.GetFitProDevice();
            resp[1] = (byte) length;
            resp[2] = (byte) bytes.GetFitProCommandId();
            resp[3] = (byte)bytes.GetFitProCommandStatus();

            var byteIdx = 4;
            // Copying stops at the checksum slot. With length 8 and field sizes 2 and 4, bytes 4-5
            // come from the first field and only byte 6 comes from the second.
            for (var j = 0; j < readComms.Count && byteIdx < length - 1; j++)
            {
                for (var i = 0; i < readComms[j].BitField.GetConverter().Size && byteIdx < length - 1; i++, byteIdx++)
                {
                    resp[byteIdx] = bytes[byteIdx];
                }
            }

            resp[length - 1] = bytes[length - 1];
            return resp;
        }
    }
}
