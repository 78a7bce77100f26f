using Android.Content;
using Shire.Android.Util;

namespace Pelrenia.Usb.Android.Util
{
    /// <summary>
    /// The Pelrenia name of the observable broadcast receiver; the work is RxBroadcastReceiverWrapper's.
    /// </summary>
    public class RxBroadcastReceiver : RxBroadcastReceiverWrapper
    {
        public RxBroadcastReceiver(params IntentFilter[] filters) : base(filters)
        {
        }
    }
}
