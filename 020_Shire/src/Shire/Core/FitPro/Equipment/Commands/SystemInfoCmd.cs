/*
 * Requests system configuration data from a device and decodes the fixed-order reply into a
 * SystemDeviceInfo. The request carries one flag byte for the MCU name and a zero byte. The reply
 * is read field by field after the base class has taken device and status from the header, so
 * inserting or resizing a field shifts everything after it.
 */
using System.IO;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    /// <summary>
    ///     Returns basic information about the System Device, such as Configuration info and part numbers
    /// </summary>
    public class SystemInfoCmd : CommandBase<SystemDeviceInfo>
    {
        private readonly bool fetchMcuName;

        public SystemInfoCmd(Device device = Device.Main, bool fetchMcuName = false) : base(device)
        {
            this.fetchMcuName = fetchMcuName;
        }

        public override Command Id => Command.SystemInfo;

        public override int ContentLength => 2;

        /// <summary>
        /// These are shorter waits than the 2500 ms timeout and 400 ms read delay defaults in
        /// CommandBase.
        /// </summary>
        public override int ResponseTimeoutMs { get; } = 1000;

        public override int ReadDelayMs { get; } = 300;

        protected override byte[] RequestContentBytes()
        {
            using (var stream = new MemoryStream())
            {
                // The first byte is 1 when the MCU name is wanted, else 0; the second byte is
                // always 0.
                stream.WriteByte((byte) (fetchMcuName ? 1 : 0));
                stream.WriteByte(0);
                return stream.ToArray();
            }
        }

        public override SystemDeviceInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);

            var result = new SystemDeviceInfo();

            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                reader.ReadBytes(4);
                result.ConfigSize = reader.ReadUInt16();

                result.Configuration = (SystemDeviceInfo.SystemConfiguration) reader.ReadByte();

                result.Model = (int) reader.ReadUInt32();

                result.PartNumber = (int) reader.ReadUInt32();

                // Raw usage is in thousandths, so 250 becomes 0.25.
                result.CpuUse = reader.ReadUInt16()/1000d;

                result.NumberOfTasks = reader.ReadByte();

                result.IntervalTime = reader.ReadUInt16();

                result.CpuFrequency = (int) reader.ReadUInt32();

                result.PollingFrequency = reader.ReadUInt16();

                result.IsUnitMetricDefault = reader.ReadBoolean();

                result.IsCommercialUnit = reader.ReadBoolean();

                result.FitProConfigLibVersion = reader.ReadByte();

                result.DefaultLanguage = (SystemDeviceInfo.SystemLanguage) reader.ReadByte();

                // Both names are length-prefixed: one count byte, then that many single-byte
                // characters.
                var mcuNameLen = reader.ReadByte();

                // Each byte is appended as a character, so the bytes 65
                // 66 give "AB".
                for (var i = 0; i < mcuNameLen; i++)
                {
                    result.McuName += (char) reader.ReadByte();
                }

                var consoleNameLen = reader.ReadByte();
                for (var i = 0; i < consoleNameLen; i++)
                {
                    result.ConsoleName += (char) reader.ReadByte();
                }

                // One specific part number and model pair is reported with a replacement part
                // number; every other pair passes through unchanged.
                if (result.PartNumber == 370357 && result.Model == 39915)
                {
                    result.PartNumber = 374677;
                }

                return result;
            }
        }
    }
}
