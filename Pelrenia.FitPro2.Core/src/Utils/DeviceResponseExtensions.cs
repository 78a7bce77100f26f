/*
 * Same packing for responses, with the device in the high four bits and the kind in the low four;
 * for example, 0x4A splits into 0x40 and 0x0A, and OR joins them again.
 */
using Pelrenia.FitPro2.Core.Responses;

namespace Pelrenia.FitPro2.Core.Utils;

internal static class DeviceResponseExtensions
{
    public static byte WithDevice(this Response response, Device device) =>
        (byte)((byte)response | (byte)device);

    public static byte WithResponse(this Device device, Response response) =>
        (byte)((byte)response | (byte)device);

    public static (Device device, Response response) ToDeviceResponse(this byte raw) =>
        ((Device)(raw & 0xF0), (Response)(raw & 0x0F));
}
