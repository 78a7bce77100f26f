using System.Threading.Tasks;
using Android.Hardware.Usb;

namespace Pelrenia.Usb.Android.Permissions
{
    /// <summary>
    /// Asks the user for access to a USB device; completes with whether access was granted.
    /// </summary>
    public interface IUsbPermissionService
    {
        bool HasPermission(UsbDevice device);

        Task<bool> RequestPermission(UsbDevice device);
    }
}
