/*
 * Packs a device into the high four bits and a command into the low four bits of one byte, and
 * splits such a byte back into both.
 */
using Pelrenia.FitPro2.Core.Commands;

namespace Pelrenia.FitPro2.Core.Utils;

internal static class DeviceCommandExtensions
{
    public static byte WithDevice(this Command command, Device device) =>
        (byte)((byte)command | (byte)device);

    public static byte WithCommand(this Device device, Command command) =>
        (byte)((byte)command | (byte)device);

    public static (Device device, Command command) ToDeviceCommand(this byte raw) =>
        ((Device)(raw & 0xF0), (Command)(raw & 0x0F));
}
