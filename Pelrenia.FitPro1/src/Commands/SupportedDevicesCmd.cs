/*
 * Asks a device which devices it supports and returns them as a list read from a count-prefixed
 * byte sequence.
 */
using System.Collections.Generic;
using System.IO;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class SupportedDevicesCmd : CommandBase<List<Device>>
    {
        public override Command Id => Command.SupportedDevices;

        public override int ContentLength => 0;
        public override int ResponseTimeoutMs => 1000;
        public override int ReadDelayMs => 300;

        public SupportedDevicesCmd(Device device) : base(device)
        {
        }

        public override List<Device> SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                br.ReadBytes(4);
                // The count byte sets how many one-byte device ids follow, so a count of 2 reads
                // two more bytes. A count of 0 gives an empty list, and duplicates are kept in
                // order.
                var deviceCount = br.ReadByte();
                var result = new List<Device>();
                for (var i = 0; i < deviceCount; i++)
                {
                    var device = (Device)br.ReadByte();
                    result.Add(device);
                }
                return result;
            }
        }
    }
}
