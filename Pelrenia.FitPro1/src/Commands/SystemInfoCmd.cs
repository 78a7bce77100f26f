/*
 * Requests system information from a device and decodes the fixed-layout reply into a
 * SystemDeviceInfo. The request is two bytes: a flag asking for the MCU name, then a zero byte.
 * After four leading bytes, the reply holds 26 bytes of fixed fields, which BinaryReader reads
 * little-endian. Two length-prefixed ASCII strings follow.
 */
using System.IO;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class SystemInfoCmd : CommandBase<SystemDeviceInfo>
    {
        public enum MarketType
        {
            Home = 0,
            Club = 1
        }

        public override Command Id => Command.SystemInfo;

        public override int ContentLength => 2;

        public override int ResponseTimeoutMs => 1000;
        public override int ReadDelayMs => 300;
        private readonly bool fetchMcuName;

        public SystemInfoCmd(Device device = Device.Main, bool fetchMcuName = false) : base(device)
        {
            this.fetchMcuName = fetchMcuName;
        }

        protected override byte[] RequestContentBytes()
        {
            using (var ms = new MemoryStream())
            {
                ms.WriteByte(fetchMcuName ? (byte) 1 : (byte) 0);
                ms.WriteByte(0x00);
                return ms.ToArray();
            }
        }

        public override SystemDeviceInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                var dataObject = new SystemDeviceInfo();

                br.ReadBytes(4);

                dataObject.ConfigSize = br.ReadUInt16();
                dataObject.Configuration = (SystemDeviceInfo.SystemConfiguration)br.ReadByte();
                // Model and PartNumber arrive as unsigned 32-bit values; the int cast turns values
                // above int.MaxValue negative.
                dataObject.Model = (int)br.ReadUInt32();
                dataObject.PartNumber = (int)br.ReadUInt32();
                // CPU use comes in thousandths, so 250 becomes 0.25.
                dataObject.CpuUse = br.ReadUInt16() / 1000.0;
                dataObject.NumberOfTasks = br.ReadByte();
                dataObject.IntervalTime = br.ReadUInt16();
                dataObject.CpuFrequency = (int)br.ReadUInt32();
                dataObject.PollingFrequency = br.ReadUInt16();
                dataObject.IsUnitMetricDefault = br.ReadBoolean();
                dataObject.IsMarketTypeClub = br.ReadByte() == 0x01; // 0x00 = use customer market config (home/club mode), 0x01 = use Club config
                dataObject.FitProConfigLibVersion = br.ReadByte();
                dataObject.DefaultLanguage = (SystemDeviceInfo.SystemLanguage)br.ReadByte();

                //ASCII bytes string
                var length = br.ReadByte();
                // Each string is a length byte followed by that many bytes, each widened to one
                // char. The MCU name length is read whether or not fetchMcuName was set, and a
                // zero length leaves the property untouched.
                for (var i = 0; i < length; i++)
                {
                    dataObject.McuName += (char)br.ReadByte();
                }

                length = br.ReadByte();
                for (var i = 0; i < length; i++)
                {
                    dataObject.ConsoleName += (char)br.ReadByte();
                }

                //Fix: some pre-EP68 device sends default part number, JIRA[SP-962]
                if (dataObject.PartNumber == 0x5A6B5 && dataObject.Model == 0x9BEB)
                    dataObject.PartNumber = 0x5B795;
                return dataObject;
            }
        }
    }
}
