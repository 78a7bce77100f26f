/*
 * Decodes a firmware file's header line from hex text into a four-byte silicon id, a revision byte
 * and a checksum byte.
 */
using System.Linq;

namespace Shire.Core.Usb.Firmware
{
    public class FileHeader
    {
        public byte[] SiliconId { get; private set; }

        public byte SiliconRev { get; private set; }

        public byte CheckSum { get; private set; }

        public FileHeader(string hex)
        {
            // The text must decode to at least six bytes, twelve hex characters; fewer makes the
            // indexing below throw.
            var bytes = ByteUtil.HexStringToByteArray(hex);

            SiliconId = bytes.Take(4).ToArray();
            SiliconRev = bytes[4];
            CheckSum = bytes[5];
        }
    }
}
