/*
 * Asks a device, by default Main, for its serial number with an empty request body. The reply is
 * read as four skipped bytes, one length byte and then that many serial bytes. The result is
 * returned as dash-separated hex, or null when unset.
 */
using System;
using System.IO;
using System.Linq;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    public class SerialNumberCmd : CommandBase<string>
    {
        public override Command Id
        {
            get { return Command.SerialNumber; }
        }
        public override int ContentLength
        {
            get { return 0; }
        }

        public SerialNumberCmd(Device device = Device.Main)
            : base(device)
        { }

        public override string SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);
            using (MemoryStream memoryStream = new MemoryStream(bytes))
            {
                using (BinaryReader reader = new BinaryReader(memoryStream))
                {
                    reader.ReadBytes(4);
                    // A length larger than the bytes left makes ReadByte throw
                    // EndOfStreamException.
                    byte len = reader.ReadByte();
                    byte[] serialNumber = new byte[len];
                    for (int i = 0; i < len; i++)
                    {
                        serialNumber[i] = reader.ReadByte();
                    }
                    // A serial made entirely of 0xFF or entirely of 0x00 counts as unset and gives
                    // null, as does a length of zero.
                    return serialNumber.Length == 0 || (serialNumber[0] == 0xff || serialNumber[0] == 0x00) && serialNumber.ToList().All(x => x == serialNumber[0]) ? null : BitConverter.ToString(serialNumber);
                }
            }
        }
    }
}
