using System;
using Android.OS;
using System.Threading.Tasks;

namespace Shire.Android.Ipc
{
    //Class that implements the Handler of the returning Messenger. 
    //A TCS is used to return the data to the appropriate client. 
    //When the Task is finished, the result is returned.

    public class IpcClientHandler : Handler
    {
        public TaskCompletionSource<IpcObject> Tcs { get; private set; }

        /// <summary>
        /// Bound to the main looper, so replies are handled on the UI thread.
        /// </summary>
        public IpcClientHandler() : base(Looper.MainLooper) => Tcs = new TaskCompletionSource<IpcObject>();
                
        public override void HandleMessage(Message msg)
        {
            var json = msg.Data.GetString("IpcDataKey");
            IpcObject data = null;
            if (json != null)
            {
                try
                {
                    // A malformed reply is swallowed and the task completes with null, the same
                    // result as a reply with no payload.
                    data = IpcObject.Deserialize(json);
                }
                catch (Exception)
                {
                }
            }

            Tcs.TrySetResult(data);
        }
    }
}
