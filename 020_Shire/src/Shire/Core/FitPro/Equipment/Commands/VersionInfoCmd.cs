/*
 * Requests version data, with two flag bytes asking for the MCU and console names, and decodes the
 * reply into a VersionInfo in fixed field order after skipping the header.
 */
using System.IO;
using System.Text;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class VersionInfoCmd : CommandBase<VersionInfo>
    {
        private readonly bool fetchMcuName;
        private readonly bool fetchConsoleName;

        public VersionInfoCmd(Device device = Device.Main, bool fetchMcuName = false, bool fetchConsoleName = false)
            : base(device)
        {
            this.fetchMcuName = fetchMcuName;
            this.fetchConsoleName = fetchConsoleName;
        }

        public override Command Id => Command.VersionInfo;

        public override int ContentLength => 2;

        protected override byte[] RequestContentBytes()
        {
            return new[] {fetchMcuName ? (byte) 1 : (byte) 0, fetchConsoleName ? (byte) 1 : (byte) 0};
        }

        public override VersionInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);

            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                var version = new VersionInfo();
                reader.ReadBytes(4);
                version.MasterLibraryVersion = reader.ReadByte();
                version.MasterLibraryBuild = reader.ReadUInt16();
                var iconBleLibVersion = new byte[17];
                // Read, unlike ReadByte, does not throw on a short reply; slots it cannot fill
                // stay zero.
                reader.Read(iconBleLibVersion, 0, 17);
                // A zero first byte means no text and yields "NO BLE"; otherwise all 17 bytes are
                // decoded, so trailing zero bytes remain in the string as null characters.
                version.IconBleLibVersion = iconBleLibVersion[0] != 0 ? Encoding.UTF8.GetString(iconBleLibVersion, 0, 17) : "NO BLE";
                version.ConfigToolVersion = reader.ReadByte();
                version.BleSdkVersion = reader.ReadUInt16();

                return version;
            }
        }
    }
}
