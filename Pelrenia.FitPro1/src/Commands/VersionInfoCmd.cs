/*
 * Requests version details from a device and decodes the reply into a VersionInfo. The two request
 * bytes are flags asking for the MCU and console names.
 */
using System.IO;
using System.Text;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class VersionInfoCmd : CommandBase<VersionInfo>
    {
        public override Command Id => Command.VersionInfo;

        public override int ContentLength => 2;
        private readonly bool fetchMcuName;
        private readonly bool fetchConsoleName;

        public VersionInfoCmd(Device device = Device.Main,
            bool fetchMcuName = false,
            bool fetchConsoleName = false) : base(device)
        {
            this.fetchMcuName = fetchMcuName;
            this.fetchConsoleName = fetchConsoleName;
        }

        protected override byte[] RequestContentBytes()
        {
            return new byte[]
            {
                fetchMcuName ? (byte)0x01 : (byte)0x00,
                fetchConsoleName? (byte)0x01 : (byte)0x00
            };
        }

        public override VersionInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            
            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                var dataObject = new VersionInfo();
                // After four leading bytes, the reply holds 23 bytes read little-endian: library
                // version (1), build (2), BLE library text (17), config tool version (1) and BLE
                // SDK version (2).
                br.ReadBytes(4);

                dataObject.MasterLibraryVersion = br.ReadByte();
                dataObject.MasterLibraryBuild = br.ReadUInt16();

                var bleLibBytes = new byte[17];
                br.Read(bleLibBytes, 0, 17);
                // A leading zero byte means no BLE library and gives the text NO BLE. Otherwise
                // all 17 bytes are decoded as UTF-8, so any zero padding stays in the string as
                // NUL characters.
                dataObject.IconBleLibVersion = bleLibBytes[0] == 0 ? "NO BLE" : Encoding.UTF8.GetString(bleLibBytes, 0, 17);
                dataObject.ConfigToolVersion = br.ReadByte();
                dataObject.BleSdkVersion = br.ReadUInt16();
                
                return dataObject;
            }
        }
    }
}
