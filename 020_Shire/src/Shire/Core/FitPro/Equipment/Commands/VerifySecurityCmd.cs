/*
 * Sends a security hash plus a key derived from the master library version, and reports whether
 * the device answered with status Done as the unlock result.
 */
using System.IO;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class VerifySecurityCmd : CommandBase<SecurityInfo>
    {
        private const int minorVersion = 8;

        private readonly byte[] securityHash;
        private readonly int secretKey;

        public VerifySecurityCmd(Device device, byte[] securityHash, int masterLibraryVersion) : base(device)
        {
            this.securityHash = securityHash;
            // The key is eight times the library version, so version 5 gives 40.
            secretKey = minorVersion*masterLibraryVersion;
        }

        public override Command Id => Command.VerifySecurity;

        /// <summary>
        /// The key is written as a 4-byte int after the hash, so 36 content bytes leave 32 for the
        /// hash.
        /// </summary>
        public override int ContentLength => 36;

        protected override byte[] RequestContentBytes()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(securityHash);
                writer.Write(secretKey);
                return stream.ToArray();
            }
        }

        public override SecurityInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);

            var result = new SecurityInfo();
            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                reader.ReadBytes(4);
                // The byte after the header is kept as UnlockedKey; the unlock flag is judged from
                // the status byte alone.
                result.UnlockedKey = reader.ReadByte();
                result.IsUnlocked = Status == CmdStatus.Done;
                return result;
            }
        }
    }
}
