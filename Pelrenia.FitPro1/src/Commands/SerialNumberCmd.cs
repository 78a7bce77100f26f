/*
 * Requests the device serial number and returns it as hyphenated hex, or null when the device
 * reports a blank serial.
 */
using System.IO;
using System.Linq;

namespace Pelrenia.FitPro1.Commands
{
    class SerialNumberCmd : CommandBase<string>
    {
        public override Command Id => Command.SerialNumber;
        public override int ContentLength => 0;

        public SerialNumberCmd(DataObjects.Device device = DataObjects.Device.Main) : base(device)
        {
        }

        public override string SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (var ms = new MemoryStream(bytes))
            using (var br = new BinaryReader(ms))
            {
                // Skips the four bytes that precede the length prefix.
                br.ReadBytes(4);

                // The serial is length-prefixed. A zero length leaves the array empty, and
                // an empty serial counts as blank.
                var responseBytesLength = br.ReadByte();
                var array = new byte[responseBytesLength];
                for (var i = 0; i < responseBytesLength; i++)
                {
                    array[i] = br.ReadByte();
                }
                
                var allAreSame = ((byte[]) array.Clone()).ToList().All(x => x == array[0]);
                // A serial whose bytes are all 0x00 or all 0xFF also counts as blank and yields
                // null; anything else becomes a string such as 12-34-AB from {0x12, 0x34, 0xAB}.
                // Since && binds tighter than ||, the empty case is tested on its own.
                return array.Length == 0 || (array[0] == 0xFF || array[0] == 0x00) && allAreSame ? null : System.BitConverter.ToString(array);
            }
        }
    }
}
