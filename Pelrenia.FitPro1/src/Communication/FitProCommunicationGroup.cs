/*
 * Splits one outgoing payload into numbered 20-byte packets for a size-managed serial link,
 * collects the reply packets and strips their framing. The file-access constructor prefixes a
 * ten-byte read or write header and uses wearable overhead sizes. The other constructor frames the
 * given bytes as they are and uses console overhead sizes. Either way the request list starts with
 * a four-byte init packet giving the payload length and packet count. ResetForRetry empties the
 * collected replies between attempts, and Markdown renders every sent and received packet as hex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

#nullable enable

namespace Pelrenia.FitPro1.Communication
{
    public class FitProCommunicationGroup : IMarkdown
    {
        public const int DefaultReadNumResponsePackets = 6;
        public const int DefaultWriteNumResponsePackets = 11;

        private const int MaxTotalMessageSize = 74;
        private const int MsgPayloadStartIndex = 2;
        private const byte MsgPayloadSize = 18;
        private const int MsgSizeIndex = 1;

        private const byte SerialSizeManagerInitialMsg = 254;
        private const byte SerialSizeManagerMsgCmp = 255;

        private const byte FileAccessRead = 2;
        private const byte FileAccessWrite = 1;

        private const byte ManagedMessageSize = 20;
        private const int MsgNumberIndex = 0;

        private const byte InfoMessagePayloadSize = 0x02;

        private const int NumBytesOverheadWearable = 9;
        private const int NumBytesOverheadConsole = 4;
        private const int NumTailingBytesOverheadWearable = 17;
        private const int NumTailingBytesOverheadConsole = -1;
        private const int NumPacketsToSkip = 1;
        private const int NumBytesPerPacket = 18;
        private const int InitMsgSize = 10;

        /// <summary>
        /// Set by the constructor and read only by ResponseBytesClean.
        /// </summary>
        private readonly int numUpfrontOverheadBytes;
        private readonly int numTailingOverheadBytes;

        public int Retries { get; set; }

        public byte[]? OriginalBytes { get; private set; }
        public List<byte[]>? RequestBytes { get; set; }
        public List<byte[]> ResponsePackets { get; set; } = new List<byte[]>();
        public byte[] ResponseBytes => ByteUtils.MergeByteList(ResponsePackets);
        public byte[] ResponseBytesClean
        {
            get
            {
                // First removes 2 + 20 + the upfront overhead from the front, which is 31 bytes
                // for wearable groups and 26 for console groups.
                var response = ResponseBytes.ToList();
                response.RemoveRange(0, 2 + 20 + numUpfrontOverheadBytes);
                // Then removes two bytes at each 18-byte step of what remains, starting at offset
                // 9 for wearable groups or 14 for console groups.
                var i = NumBytesPerPacket - numUpfrontOverheadBytes;
                for (; i < response.Count; i += NumBytesPerPacket)
                    response.RemoveRange(i, 2);
                // A tail size of -1 marks console groups. They remove 18 minus the last packet's
                // byte 1, so a size of 5 removes 13. Wearable groups always remove 17.
                var numRemove =
                       numTailingOverheadBytes
                       == NumTailingBytesOverheadConsole
                           ? NumBytesPerPacket
                             - Convert.ToInt32(ResponsePackets.Last()[1])
                           : numTailingOverheadBytes;
                response.RemoveRange(response.Count - numRemove, numRemove);
                return response.ToArray();
            }
        }

        public FitProCommunicationGroup(bool isRead, int fileIndex, int startIndex, int requestLength,
            byte[]? origBytes = null)
        {
            OriginalBytes = origBytes;
            numUpfrontOverheadBytes = NumBytesOverheadWearable;
            numTailingOverheadBytes = NumTailingBytesOverheadWearable;
            var msg = InitMessage(isRead, fileIndex, startIndex, requestLength, origBytes);
            RequestBytes = CreateMessages(msg);
        }

        /// <summary>
        /// No file header is added here, and OriginalBytes keeps the bare payload, which the USB
        /// adapter sends directly.
        /// </summary>
        public FitProCommunicationGroup(byte[]? origBytes = null)
        {
            OriginalBytes = origBytes;
            numUpfrontOverheadBytes = NumBytesOverheadConsole;
            numTailingOverheadBytes = NumTailingBytesOverheadConsole;
            RequestBytes = CreateMessages(origBytes);
        }

        /// <summary>
        /// Clears the collected packets so that replies from the next attempt are not merged with
        /// those of the failed one.
        /// </summary>
        public void ResetForRetry()
        {
            ResponsePackets.Clear();
            Retries++;
        }
        
        /// <summary>
        /// Builds a ten-byte header: the value 2, the access mode (2 for read, 1 for write), the
        /// value 2, the expected reply packet count (6 for read, 11 for write), the file index, the
        /// start index and the low byte of the length. For writes the payload follows the header.
        /// </summary>
        protected static byte[] InitMessage(bool isRead, int fileIndex, int startIndex, int length,
            byte[]? origBytes = null)
        {
            var fileAccess = isRead ? FileAccessRead : FileAccessWrite;
            var numResponsePackets = isRead ? DefaultReadNumResponsePackets : DefaultWriteNumResponsePackets;
            var bufSize = isRead ? InitMsgSize : InitMsgSize + length;
            var bytes = new byte[bufSize];
            bytes[0] = 2;
            bytes[1] = fileAccess;
            bytes[2] = FileAccessRead;
            bytes[3] = (byte) numResponsePackets;
            bytes[4] = (byte) fileIndex;
            // The start index is split into four little-endian bytes, so 0x012345 becomes 45 23 01
            // 00.
            bytes[5] = (byte) (startIndex % 256);
            bytes[6] = (byte) ((startIndex >> 8) % 256);
            bytes[7] = (byte) ((startIndex >> 16) % 256);
            bytes[8] = (byte) ((startIndex >> 24) % 256);
            bytes[9] = (byte) length;
            // The local len returns -1 for reads or a null payload, so the copy happens only for
            // writes that have data.
            if (len(isRead, origBytes) > 0)
                Buffer.BlockCopy(origBytes!, 0, bytes, InitMsgSize, origBytes!.Length);
            return bytes;

            static int len(bool isRead, byte[]? origBytes)
            {
                return isRead ? -1 : origBytes?.Length ?? -1;
            }
        }

        /// <summary>
        /// The list always begins with the init packet, and a null or empty payload yields only
        /// that packet. Each data packet holds its index, its size (up to 18) and its payload from
        /// byte 2, zero-padded to 20 bytes. The last packet's index is replaced by 255. For
        /// example, 40 bytes give sizes 18, 18, 4 with indices 0, 1, 255.
        /// </summary>
        protected static List<byte[]> CreateMessages(byte[]? orig)
        {
            var mgd = new List<byte[]> {CreateInitMessage(orig ?? new byte[0])};
            if (orig == null || orig.Length == 0)
                return mgd;

            var messageCount = TotalMessageCount(orig);

            var i = 0;
            var pos = 0;
            while (i < messageCount)
            {
                var buf = new byte[ManagedMessageSize];
                buf[1] = orig.Length - pos >= NumBytesPerPacket
                    ? (byte) NumBytesPerPacket
                    : (byte) (orig.Length - pos);

                buf[MsgNumberIndex] = (byte) i;
                Buffer.BlockCopy(orig, pos, buf, MsgPayloadStartIndex, buf[1]);

                i++;
                pos += buf[1];
                if (pos >= orig.Length)
                    buf[0] = SerialSizeManagerMsgCmp;

                mgd.Add(buf);
            }
            
            return mgd;
        }

        /// <summary>
        /// Holds 254, the payload size 2, the low byte of the data length and the data packet count
        /// plus one for this init packet. An empty payload gives 254, 2, 0, 2 because the count is
        /// at least 1.
        /// </summary>
        protected static byte[] CreateInitMessage(byte[] orig)
        {
            return new byte[]
            {SerialSizeManagerInitialMsg, InfoMessagePayloadSize, (byte) orig.Length, (byte) (TotalMessageCount(orig) + 1)};
        }

        /// <summary>
        /// This is the ceiling of length/18, at least 1, so 40 bytes gives 3.
        /// </summary>
        protected static int TotalMessageCount(byte[] orig)
        {
            return orig.Length > NumBytesPerPacket
                ? (int) Math.Ceiling(orig.Length / 18d)
                : 1;
        }

        /// <summary>
        /// Each packet becomes its own paragraph labelled Sent or Rcvd, with the requests before
        /// the replies, all wrapped in one sub element.
        /// </summary>
        public string Markdown()
        {
            var md = RequestBytes!.Aggregate("\n\n<sub>",
                (current, b) => current + "\n\n**Sent:** " + BitConverter.ToString(b));
            md = ResponsePackets.Aggregate(md, (current, b) => current + "\n\n**Rcvd:** " + BitConverter.ToString(b));
            md += "</sub>";
            return md;
        }
    }
}
