/*
 * Asks a device for its description and decodes the reply into a DeviceInfo: versions, serial
 * number, manufacturer and the bit fields the device supports. The base class first records device
 * and status from the header. The reader then walks the payload in a fixed order, so changing the
 * width of one field shifts every field after it.
 */
using System;
using System.IO;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Shire.Core.FitPro.Equipment.Commands
{
    /// <summary>
    ///     Returns basic information about the device, such as SW and HW versions, and what features it has
    /// </summary>
    public class DeviceInfoCmd : CommandBase<DeviceInfo>
    {
        public DeviceInfoCmd(Device device) : base(device)
        {
        }

        public override Command Id => Command.DeviceInfo;

        public override int ContentLength => 0;

        public override int ResponseTimeoutMs { get; } = 1000;

        public override int ReadDelayMs { get; } = 300;

        public override DeviceInfo SetResponseBytes(byte[] bytes)
        {
            base.SetResponseBytes(bytes);

            using (var stream = new MemoryStream(bytes))
            using (var reader = new BinaryReader(stream))
            {
                var result = new DeviceInfo
                {
                    Device = Device
                };

                // Skips the four header bytes the base parser already read.
                reader.ReadBytes(4);
                result.SoftwareVersion = reader.ReadByte();
                result.HardwareVersion = reader.ReadByte();
                result.SerialNumber = (int) reader.ReadUInt32();
                int tmp = reader.ReadUInt16();

                // Codes outside the Manufacturer enum leave the property at its default instead of
                // storing an undefined value.
                if (Enum.IsDefined(typeof (Manufacturer), tmp))
                    result.Manufacturer = (Manufacturer) tmp;

                result.Sections = reader.ReadByte();

                // Each section is one bitmask byte; bit c of section i marks BitField i*8+c, so a
                // section 1 byte of 0x05 adds fields 8 and 10.
                for (var i = 0; i < result.Sections; ++i)
                {
                    var currentByte = reader.ReadByte();
                    for (var c = 0; c < 8; ++c)
                    {
                        var result1 = currentByte & (1 << c);
                        if (result1 != 0)
                        {
                            var bitFieldResponse = i*8 + c;
                            result.SupportedBitFields.Add((BitField) bitFieldResponse);
                        }
                    }
                }

                return result;
            }
        }
    }
}
