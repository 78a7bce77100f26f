/*
 * Sends a security hash plus a key derived from the master library version, and reports whether
 * the device accepted it.
 */
using System.IO;
using Pelrenia.FitPro1.DataObjects;

namespace Pelrenia.FitPro1.Commands
{
    class VerifySecurityCmd : CommandBase<SecurityInfo>
    {
        public override Command Id => Command.VerifySecurity;

        private const int MinorVersion = 0x08;
        private readonly byte[] securityHash;
        private readonly int secretKey;
        public override int ContentLength => 36;

        public VerifySecurityCmd(Device device, byte[] securityHash, int masterLibraryVersion) : base(device)
        {
            this.securityHash = securityHash;
            // The key is MinorVersion times the version; for example, version 3 gives 0x08 * 3 =
            // 24.
            this.secretKey = MinorVersion * masterLibraryVersion;
        }

        protected override byte[] RequestContentBytes()
        {
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write(this.securityHash);
                // BinaryWriter writes the int as four little-endian bytes after the hash, so the
                // declared 36-byte length matches a 32-byte hash.
                bw.Write(this.secretKey);
                return ms.ToArray();
            }
        }

        public override SecurityInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                var dataObject = new SecurityInfo();

                br.ReadBytes(4);

                dataObject.UnlockedKey = br.ReadByte();
                // Unlocked state comes from the command status, not from the returned key byte.
                dataObject.IsUnlocked = Status == CmdStatus.Done;

                return dataObject;
            }
        }
    }
}
