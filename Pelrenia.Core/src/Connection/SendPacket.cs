/*
 * Carries the bytes to send along with three transfer options: whether a reply is expected,
 * whether to send as a bulk transfer, and a read delay.
 */
using System;

namespace Pelrenia.Core.Connection
{
    public class SendPacket
    {
        /// <summary>
        /// All four values are fixed in the constructor and can only be read afterward.
        /// </summary>
        public byte[] Bytes { get; private set; }

        public bool GetReply { get; private set; }

        public bool SendAsBulkTransfer { get; private set; }

        public TimeSpan ReadDelay { get; private set; }

        public SendPacket(byte[] bytes, bool getReply, bool sendAsBulkTransfer, TimeSpan readDelay)
        {
            Bytes = bytes;
            GetReply = getReply;
            SendAsBulkTransfer = sendAsBulkTransfer;
            ReadDelay = readDelay;
        }
    }
}
