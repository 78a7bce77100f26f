/*
 * Asks a device which devices it supports, with an empty request, a 1000 ms timeout and a 300 ms
 * read delay. The reply's count byte after the four-byte header gives how many device bytes
 * follow, and each is cast to a Device.
 */
using System.Collections.Generic;
using System.IO;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class SupportedDevicesCmd : CommandBase<List<Device>>
    {
        public override Command Id
        {
            get { return Command.SupportedDevices; }
        }
        public override int ContentLength
        {
            get { return 0; }
        }
        public override int ResponseTimeoutMs
        {
            get { return 1000; }
        }
        public override int ReadDelayMs
        {
            get { return 300; }
        }

        public SupportedDevicesCmd(Device device)
            : base(device)
        { }

        public override List<Device> SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                using (BinaryReader reader = new BinaryReader(memoryStream))
                {
                    reader.ReadBytes(4);
                    List<Device> devices = new List<Device>();
                    // Unlike SupportedCommandsCmd, an explicit count byte is used. For example, 02
                    // followed by two bytes yields two devices.
                    int noDevices = reader.ReadByte();
                    for (int i = 0; i < noDevices; i++)
                    {
                        // The cast is unchecked, so unknown values and duplicates are kept as they
                        // arrive.
                        Device device = (Device)reader.ReadByte();
                        devices.Add(device);
                    }
                    return devices;
                }
            }
        }
    }
}
