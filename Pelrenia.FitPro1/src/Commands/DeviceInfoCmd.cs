/*
 * Requests device information and parses the reply into a DeviceInfo. It uses a shorter timeout
 * and read delay than the base. After the four-byte header the reply holds the software and
 * hardware versions, a serial number, a manufacturer code and a section count. That count is
 * followed by one bitmap byte per section, listing the supported bit fields.
 */
using System;
using System.IO;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class DeviceInfoCmd: CommandBase<DeviceInfo>
    {
        public override Command Id => Command.DeviceInfo;
        public override int ContentLength => 0;
        public override int ResponseTimeoutMs => 1000;
        public override int ReadDelayMs => 300;

        public DeviceInfoCmd(Device device) : base(device)
        {
        }
        
        public override DeviceInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);

            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                var deviceInfo = new DeviceInfo {Device = Device};
                br.ReadBytes(4); //Discard Prefix        
                deviceInfo.SoftwareVersion = br.ReadByte();
                deviceInfo.HardwareVersion = br.ReadByte();
                // BinaryReader reads multi-byte values little-endian.
                deviceInfo.SerialNumber = (int) br.ReadUInt32();
                var m = (int) br.ReadUInt16();
                // An unknown manufacturer code is ignored, so the property keeps its default.
                if (Enum.IsDefined(typeof(Manufacturer), m))
                    deviceInfo.Manufacturer = (Manufacturer) m;
                deviceInfo.Sections = br.ReadByte();

                // Bit j of section i stands for field number i*8+j, so bit 2 of section 1 is field
                // 10. Numbers not defined in BitField are skipped.
                for (var i = 0; i < deviceInfo.Sections; i++)
                {
                    var section = br.ReadByte();
                    for (var j = 0; j < 8; j++)
                    {
                        if ((section & (1 << j)) == 0) continue;
                        var start = i * 8;
                        var val = start + j;

                        if (Enum.IsDefined(typeof(BitField), val))
                        {
                            deviceInfo.SupportedBitFields.Add((BitField) val);
                        }
                    }
                }

                return deviceInfo;
            }
        }
    }
}
