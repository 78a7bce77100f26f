using Android.Hardware.Usb;
using Shire.Core.Usb.Connection;

namespace Shire.Android.Usb.Connection
{
    /// <summary>
    /// A USB device claimed through Android's USB manager: the opened connection and the claimed
    /// interface, null until the device is connected.
    /// </summary>
    public interface IAndroidUsbDevice : IUsbDevice
    {
        UsbInterface UsbInterface { get; }

        UsbDeviceConnection UsbConnection { get; }
    }
}
