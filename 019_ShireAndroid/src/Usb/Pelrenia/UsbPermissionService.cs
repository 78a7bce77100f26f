using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using Pelrenia.Usb.Android.Util;

namespace Pelrenia.Usb.Android.Permissions
{
    /// <summary>
    /// Access to a USB device through Android's USB manager: a request shows the system's dialog, whose answer comes
    /// back as the broadcast the request gave (the permission extra).
    /// </summary>
    public class UsbPermissionService : IUsbPermissionService
    {
        private const string ActionUsbPermission = "com.fenrevio.standalone.USB_PERMISSION";
        private readonly Context context = Application.Context;

        private UsbManager UsbManager => (UsbManager)context.GetSystemService(Context.UsbService);

        public bool HasPermission(UsbDevice device) => UsbManager?.HasPermission(device) == true;

        public async Task<bool> RequestPermission(UsbDevice device)
        {
            using (var receiver = new RxBroadcastReceiver(new IntentFilter(ActionUsbPermission)))
            {
                var answer = receiver.WhenBroadcastReceived.Take(1).ToTask();
                receiver.StartListening(context);
                UsbManager.RequestPermission(device, PendingIntent.GetBroadcast(context, 0, new Intent(ActionUsbPermission), 0));
                var intent = await answer.ConfigureAwait(false);
                return intent.GetBooleanExtra(UsbManager.ExtraPermissionGranted, false);
            }
        }
    }
}
