/*
 * Turns a packet into one timestamped hex text line and passes it to the destination. Received
 * packets are wrapped in "+" and sent packets in "#".
 */
using System;
using System.Collections.Generic;
using Pelrenia.Core.Communication.Logging;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services.FitProBytesLog
{
    public class FitProBytesLogger : FenreVioProBytesLogger
    {
        private readonly FenreVioProBytesLogDestination destination;

        private readonly IDictionary<PacketType, string> delimiters = new Dictionary<PacketType, string>
        {
            { PacketType.Receive, "+"}, { PacketType.Send, "#"}
        };

        public FitProBytesLogger(FenreVioProBytesLogDestination destination)
        {
            this.destination = destination;
        }

        public void LogBytes(byte[] bytes, PacketType packetType)
        {
            if (!bytes.IsValid())
            {
                return;
            }

            var hex = BitConverter.ToString(bytes);
            var timestamp = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt");
            // The lookup throws KeyNotFoundException for any packet type other than Receive and
            // Send.
            var delimiter = delimiters[packetType];

            // Example: sending bytes 0x0A and 0xFF gives "[<local time, 12-hour with AM/PM>]
            // #0A-FF#", because BitConverter joins hex pairs with hyphens.
            var log = $"[{timestamp}] {delimiter}{hex}{delimiter}";

            destination.Append(log);
        }
    }
}
