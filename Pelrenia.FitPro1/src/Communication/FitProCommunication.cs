/*
 * Builds one FitPro request, splits it into FitProCommunicationGroup packets and collects their
 * replies. CreateRequest must run first: it stamps the start time and fills Groups as a raw,
 * file-read or file-write request. After the groups receive their replies, ReceiveComplete or
 * ReceiveFailed settles TCS and records Duration. The Get...AtIndex helpers then read big-endian
 * numbers from ResponseBytesClean, which is merged from the groups once and cached. Format decides
 * both the default timeout and whether raw requests keep their four-byte header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pelrenia.Core.Connection;
using Pelrenia.Core.DataObjects;
using Pelrenia.Core.Util;

namespace Pelrenia.FitPro1.Communication
{
    /// <summary>
    /// Immutable pair of a read delay and a timeout, set only through the constructor.
    /// </summary>
    public readonly struct CommunicationDelayAndTimeout
    {
        public TimeSpan ReadDelay { get; }
        public TimeSpan Timeout { get; }

        public CommunicationDelayAndTimeout(TimeSpan readDelay, TimeSpan timeout)
        {
            this.ReadDelay = readDelay;
            this.Timeout = timeout;
        }

        public override string ToString() =>
            $"[CommunicationDelayAndTimeout: ReadDelay={this.ReadDelay}, Timeout={this.Timeout}]";
    }

    public class FitProCommunication : FenreVioProCommunication
    {
        /// <summary>
        /// Largest byte count one read group asks for; CreateReadRequest splits longer reads by it.
        /// </summary>
        public const int BytesPerRequestLimit = 64;
        const int DefaultPacketSize = 44;
        const int DefaultBleTimeoutSeconds = 2;
        const int DefaultUsbTimeoutSeconds = 1;

        private readonly int fileIndex;
        private readonly int startIndex;
        private readonly int requestLength;
        private readonly bool isRead;
        private readonly bool isRawBytes;
        private DateTime startTime;
        private byte[] requestBytes;
        private TimeSpan _additionalDelay;
        private TimeSpan _timeout;

        public TimeSpan Duration { get; set; }
        public bool IsComplete { get; private set; }
        public int ShouldRetryCount { get; set; } = 3;
        public List<FitProCommunicationGroup> Groups { get; set; } = new List<FitProCommunicationGroup>();
        public TaskCompletionSource<FenreVioProCommunication> TCS { get; } = new TaskCompletionSource<FenreVioProCommunication>();
        public TimeSpan ReadDelay { get; set; }
        public TimeSpan AdditionalDelay
        {
            get
            {
                if (this._additionalDelay == default)
                {
                    this._additionalDelay = TimeSpan.Zero;
                }

                return this._additionalDelay;
            }
            set => this._additionalDelay = value;
        }
        
        public TimeSpan Timeout
        {
            get
            {
                if (_timeout == default)
                {
                    // The default is picked from Format on first read and then stored, so a later
                    // Format change does not alter it; BLE gives 2 s and any other link 1 s.
                    _timeout = TimeSpan.FromSeconds(this.Format == ConnectionType.Ble ? DefaultBleTimeoutSeconds : DefaultUsbTimeoutSeconds);
                }

                // AdditionalDelay is added on every read: BLE with 500 ms extra yields 2.5 s.
                return _timeout + this.AdditionalDelay;
            }
            set => _timeout = value;
        }

        ConnectionType _format = ConnectionType.Ble;
        public ConnectionType Format
        {
            get => this._format;
            set
            {
                if (value == this._format)
                {
                    return;
                }

                this._format = value;
                
                // Non-BLE links drop the four-byte header written by the raw constructor. Switching
                // back to BLE does not restore it.
                if (this._format != ConnectionType.Ble && this.isRawBytes)
                {
                    this.requestBytes = this.RemoveBleBytes(this.requestBytes);
                }
            }
        }

        public byte[] ResponseBytes =>
            this.Groups.Select(x => x.ResponseBytes).MergeByteList();

        private byte[] _cleanResponseBytes;

        public byte[] ResponseBytesClean
        {
            get
            {
                if (this._cleanResponseBytes != null)
                {
                    return this._cleanResponseBytes;
                }

                // Cached on first access; groups added or changed afterwards are not reflected in
                // later reads.
                this._cleanResponseBytes = this.Groups.Select(x => x.ResponseBytesClean).MergeByteList();

                return this._cleanResponseBytes;
            }
        }

        /// <summary>
        /// BLE uses the cached clean bytes; other links merge the raw group bytes again on every
        /// call.
        /// </summary>
        public byte[] FormattedBytes =>
            this.Format == ConnectionType.Ble ? this.ResponseBytesClean : this.Groups.Select(x => x.ResponseBytes).MergeByteList();

        /// <summary>
        /// A file read or write (wearable files): reads are split into groups of at most 64 bytes.
        /// </summary>
        public FitProCommunication(int fileIndex = 0, bool isRead = true, int startIndex = 44, int requestLength = 44, byte[] requestBytes = null)
        {
            this.fileIndex = fileIndex;
            this.isRead = isRead;
            this.startIndex = startIndex;
            this.requestLength = requestLength;
            this.requestBytes = requestBytes;
            // Only -1 is refused here; other values, including other negatives, are accepted.
            if (fileIndex == -1)
            {
                throw new Exception("can't get a file with no index");
            }
        }

        /// <summary>
        /// Raw request: three fixed bytes, one length byte, then the payload. isRawBytes makes
        /// CreateRequest send it as a single group. A null payload gives a four-byte request with
        /// length 0.
        /// </summary>
        public FitProCommunication(byte[] requestBytes = default)
        {
            byte requestLength = (byte)(requestBytes?.Length ?? 0);
            using (MemoryStream bw = new MemoryStream())
            {
                bw.WriteByte(0x02);
                bw.WriteByte(0x04);
                bw.WriteByte(0x02);
                // request data length
                bw.WriteByte(requestLength);
                // request data
                bw.Write(requestBytes ?? new byte[0], 0, requestLength);
                this.requestBytes = bw.ToArray();
            }

            this.isRawBytes = true;
        }

        private byte[] RemoveBleBytes(byte[] source)
        {
            // Drops the first four bytes; the source must be at least that long.
            byte[] result = new byte[source.Length - 4];
            Array.Copy(source, 4, result, 0, result.Length);
            return result;
        }

        public void CreateRequest()
        {
            // Duration is measured from here, so CreateRequest must come before ReceiveComplete or
            // ReceiveFailed.
            this.startTime = DateTime.Now;
            
            // Raw requests take priority over the read or write flag.
            if (this.isRawBytes)
            {
                this.CreateRawRequest();
                return;
            }
            
            if (this.isRead)
            {
                this.CreateReadRequest();
                return;
            }
            
            this.CreateWriteRequest();
        }

        protected void CreateRawRequest()
        {
            var group = new FitProCommunicationGroup(this.requestBytes);
            this.Groups.Add(group);
        }


        protected void CreateWriteRequest()
        {
            // A write goes out as one group whatever its length.
            var group = new FitProCommunicationGroup(this.isRead, this.fileIndex, this.startIndex, this.requestLength, this.requestBytes);
            this.Groups.Add(group);
        }

        protected void CreateReadRequest()
        {
            var unhandledBytes = this.requestLength;
            // Example: startIndex 44 and requestLength 150 give ceil(150/64) = 3 groups starting
            // at 44, 108 and 172, asking for 64, 64 and 22 bytes. A length of 0 gives no groups.
            var groupCount = (int) Math.Ceiling(this.requestLength / (double) FitProCommunication.BytesPerRequestLimit);
            var groupStart = this.startIndex;
            for (var i = 0; i < groupCount; i++)
            {
                // Each next start follows the previous group, counted from startIndex.
                var nextGroupStart = groupStart + BytesPerRequestLimit;
                var requestByteCount = Math.Min(unhandledBytes, BytesPerRequestLimit);
                var group = new FitProCommunicationGroup(this.isRead, this.fileIndex, groupStart, requestByteCount);
                this.Groups.Add(group);
                groupStart = nextGroupStart;
            
                // Goes negative after the last group; the loop count ends the loop, not this
                // value.
                unhandledBytes -= FitProCommunication.BytesPerRequestLimit;
            }
        }

        public virtual void ReceiveComplete()
        {
            this.Duration = DateTime.Now - this.startTime;
            // Only success sets IsComplete; TrySetResult ignores a second completion or one that
            // follows a failure.
            this.IsComplete = true;
            this.TCS.TrySetResult(this);
        }

        public virtual void ReceiveFailed()
        {
            this.Duration = DateTime.Now - this.startTime;
            // IsComplete stays false; the exception reaches whoever awaits TCS unless TCS was
            // already settled.
            this.TCS.TrySetException(new Exception("timed out"));
        }

        public byte GetByteAtIndex(int index)
        {
            // Indexes into the cleaned, merged response; an index past its end throws.
            return this.ResponseBytesClean[index];
        }

        public int GetIntAtIndex(int index, int length)
        {
            // the read byte count can't be more than 4 for an unsigned int
            length = Math.Min(length, 4);
            // Big-endian: each byte is multiplied by 256 once for every byte after it, so bytes
            // 0x01 0x02 with length 2 give 258.
            var total = 0;
            for (var i = 0; i < length; i++)
            {
                int bytesSoFar = this.GetByteAtIndex(index + i);
                for (var j = 0; j < length - i - 1; j++)
                {
                    bytesSoFar = bytesSoFar * 256;
                }

                total += bytesSoFar;
            }

            return total;
        }

        public int GetSignedIntAtIndex(int index, int length)
        {
            // The threshold is the largest positive value for the width, 32767 for two bytes;
            // anything above it is shifted down by 2^(8*length), so 65535 becomes -1.
            var weirdSignedNumberThreshold = (long) Math.Pow(2, length * 8) / 2 - 1;
            var intAtIndex = this.GetIntAtIndex(index, length);
            if (intAtIndex > weirdSignedNumberThreshold)
            {
                intAtIndex = (int)(intAtIndex - (long)Math.Pow(2, length * 8));
            }

            return intAtIndex;
        }

        public string Markdown()
        {
            var baseString = $"### Communications:\n\nDuration (ms): {this.Duration.TotalMilliseconds}";
            // Appends each group's markdown after the header line.
            return this.Groups.Aggregate(baseString, (current, group) => current + group.Markdown());
        }
    }
}
