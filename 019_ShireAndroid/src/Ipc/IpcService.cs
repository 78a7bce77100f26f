using Android.App;
using Android.Content;
using Android.OS;

namespace Shire.Android.Ipc
{
    /// <summary>
    /// The service other apps bind to: each bind gets a Messenger over an IpcHandler, which runs the
    /// [IpcMethod] named in each message and replies to its sender.
    /// </summary>
    public abstract class IpcService : Service
    {
        Messenger messenger;

        public override IBinder OnBind(Intent intent)
        {
            messenger = messenger ?? IpcHandler.GetMessenger();
            return messenger.Binder;
        }
    }
}
