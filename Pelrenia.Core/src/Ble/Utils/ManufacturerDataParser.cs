/*
 * Extracts a two-byte pair key and a four-byte hardware type block from the manufacturer-specific
 * data in a device's advertisement. For virtual consoles it derives the pair key from a bracketed
 * hex value in the device name instead. A private parser strips optional leading marker bytes,
 * matches layouts tagged 0xCC (hardware type) and 0xDD (pair key), and nulls any result of the
 * wrong length. The public extension methods call that parser and either format the pair key as a
 * hex string or split the hardware bytes into a BleHardwareTypeInfo.
 */
using System;
using System.Linq;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Util;
using System.Text.RegularExpressions;

namespace Pelrenia.Core.Ble.Utils
{
    public static class ManufacturerDataParser
    {
        private const int PairKeySize = 2;
        private const string LogTag = "Ble";

        /// <summary>
        /// Both outputs are assigned on every return path, and each is null when not found. A
        /// non-null hardware type is exactly 4 bytes and a non-null pair key exactly 2 bytes,
        /// because of the final length checks or, on the virtual console path, the fixed 2-byte
        /// result.
        /// </summary>
        private static void ParsePairKeyAndHardwareTypeSequences(
            this IDevice device,
            out byte[] pairKeyBytes,
            out byte[] hardwareTypeBytes)
        {
            if (device == null)
            {
                pairKeyBytes = null;
                hardwareTypeBytes = null;
                return;
            }

            // Virtual console names bypass the advertisement data entirely, and no hardware type
            // is reported for them.
            if (!string.IsNullOrWhiteSpace(device.Name) && device.Name.Contains("VIRTUAL CONSOLE"))
            {
                pairKeyBytes = GetVirtualConsolePairKey(device.Name);
                hardwareTypeBytes = null;
                return;
            }

            // Only the first manufacturer-specific record is used, even if the device advertises
            // more than one.
            var manufacturerData = device.AdvertisementRecords?
                                         .FirstOrDefault(d => d.Type == AdvertisementRecordType.ManufacturerSpecificData);
            if (manufacturerData == null)
            {
                Log.Error(LogTag, "Unable to parse pairKey and hardwareType - device has null " +
                                        (device.AdvertisementRecords == null
                                                ? nameof(device.AdvertisementRecords)
                                                : nameof(AdvertisementRecordType.ManufacturerSpecificData)));
                pairKeyBytes = null;
                hardwareTypeBytes = null;
                return;
            }

            // Requiring at least 2 bytes keeps both First() calls below from running on an empty
            // sequence; the third prefix check tests Count() before First().
            if (manufacturerData.Data == null || manufacturerData.Data.Length < 2)
            {
                Log.Error(LogTag, $"Unable to parse pairKey and hardwareType - device has {(manufacturerData.Data == null ? "null" : "insufficient")} DataRecord");
                pairKeyBytes = null;
                hardwareTypeBytes = null;
                return;
            }

            // The sequence is lazy, so each prefix Skip stacks onto the previous one and the later
            // Take calls read from after all skipped bytes.
            var mfrDataSeq = manufacturerData.Data.ToList().AsEnumerable();
            if (mfrDataSeq.First() == 0xA5) { // Skip indicator for more data in packet(s)
                mfrDataSeq = mfrDataSeq.Skip(1);
            }
            if (mfrDataSeq.First() == 0x01) { // Skip length of rest of message
                mfrDataSeq = mfrDataSeq.Skip(1);
            }
            // This prefix is skipped only when more than two bytes remain, so a bare two-byte pair
            // key that starts with 0x02 still reaches the two-byte branch.
            if (mfrDataSeq.Count() > 2 && mfrDataSeq.First() == 0x02) { // Skip device type (19 for HRM, 06 for Mini)
                mfrDataSeq = mfrDataSeq.Skip(1);
            }

            // When the first 8 bytes fit this layout, bytes 1 to 4 become the hardware type and
            // bytes 6 to 7 the pair key: CC 11 22 33 44 DD 55 66 yields 11 22 33 44 and 55 66.
            if (mfrDataSeq.Take(8).ToArray().WildcardSequenceEquals(0xCC, null, null, null, null, 0xDD, null, null))
            {
                hardwareTypeBytes = mfrDataSeq.Skip(1).Take(4).ToArray();
                pairKeyBytes = mfrDataSeq.Skip(1 + 4 + 1).Take(2).ToArray();
            }
            else if (mfrDataSeq.Take(8).ToArray().WildcardSequenceEquals(0xDD, null, null, 0xCC, null, null, null, null))
            {
                // This is the reverse layout, DD p0 p1 CC h0 h1 h2 h3: the pair key comes from
                // bytes 1 to 2 and the hardware type from bytes 4 to 7.
                pairKeyBytes = mfrDataSeq.Skip(1).Take(2).ToArray();
                hardwareTypeBytes = mfrDataSeq.Skip(1 + 2 + 1).Take(4).ToArray();
            }
            else if (mfrDataSeq.Take(3).ToArray().WildcardSequenceEquals(0xDD, null, null))
            {
                pairKeyBytes = mfrDataSeq.Skip(1).Take(2).ToArray();
                hardwareTypeBytes = null;
            }
            else if (mfrDataSeq.Take(5).ToArray().WildcardSequenceEquals(0xCC, null, null, null, null))
            {
                hardwareTypeBytes = mfrDataSeq.Skip(1).Take(4).ToArray();
                pairKeyBytes = null;
            }
            else if (mfrDataSeq.Count() == 2)
            {
                hardwareTypeBytes = null;
                // With exactly two untagged bytes left, both are taken as the raw pair key.
                pairKeyBytes = mfrDataSeq.Take(2).ToArray();
            }
            else
            {
                pairKeyBytes = null;
                hardwareTypeBytes = null;
            }

            // A tagged block cut short by the end of the payload gets fewer bytes from Take, so it
            // is dropped here instead of being returned partially filled.
            if (hardwareTypeBytes?.Length != 4)
            {
                hardwareTypeBytes = null;
            }

            if (pairKeyBytes?.Length != 2)
            {
                pairKeyBytes = null;
            }
        }

        /// <summary>
        /// Reads the first bracketed text in the name as pairs of hex digits and returns the first
        /// two bytes swapped: a name containing "[ABCD]" parses to AB, CD and returns CD, AB. When
        /// the name has no brackets, it returns a fixed key.
        /// </summary>
        private static byte[] GetVirtualConsolePairKey(string deviceName)
        {
            var kbNamePattern = new Regex(@"\[.*?\]");
            var match = kbNamePattern.Match(deviceName);

            if (!match.Success)
            {
                return new byte[] { 0x37, 0x13 }; // Dev test magic number
            }

            // Bracket characters become spaces and are trimmed away, so only the inner text is
            // parsed as hex.
            var trimmedKBName = match.Value.Replace('[', ' ').Replace(']', ' ').Trim();
            var length = trimmedKBName.Length;
            var charsAsBytes = new byte[length / 2];

            for (var i = 0; i < length; i += 2)
            {
                charsAsBytes[i / 2] = Convert.ToByte(trimmedKBName.Substring(i, 2), 16);
            }

            return new byte[] { charsAsBytes[1], charsAsBytes[0] };
        }

        /// <summary>
        /// Writes the second pair-key byte first, as four uppercase hex digits: bytes 0x34, 0x12
        /// give "1234". This undoes the swap done for virtual consoles, so "[ABCD]" comes back as
        /// "ABCD". A missing key returns null, and any exception thrown during parsing is logged
        /// and also returns null.
        /// </summary>
        public static string GetManufacturerDataPairKey(this IBleDevice device)
        {
            byte[] hardwareTypeBytes;

            try
            {
                device.ParsePairKeyAndHardwareTypeSequences(out var pairKeyBytes, out hardwareTypeBytes);
                return pairKeyBytes?.Length == 2 ? $"{pairKeyBytes[1]:X2}{pairKeyBytes[0]:X2}" : null;
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "Failed to get pair key", e);
                return null;
            }
        }

        /// <summary>
        /// Unlike the pair-key method, this catches nothing, so a parse exception reaches the
        /// caller. The first two hardware bytes are swapped into the type array, the third becomes
        /// the revision and the fourth the device type: 11 22 33 44 gives type {22, 11}, revision
        /// 33 and device type 44.
        /// </summary>
        public static BleHardwareTypeInfo GetHardwareTypeInfo(this IDevice device)
        {
            device.ParsePairKeyAndHardwareTypeSequences(out var pairKeyBytes, out var hardwareTypeBytes);

            if (hardwareTypeBytes == null)
            {
                return null;
            }

            var hardwareTypeBytesReversed = new[] { hardwareTypeBytes[1], hardwareTypeBytes[0] };
            var revisionByte = hardwareTypeBytes[2];
            var deviceTypeByte = hardwareTypeBytes[3];

            return new BleHardwareTypeInfo(hardwareTypeBytesReversed, revisionByte, deviceTypeByte);
        }
    }
}
