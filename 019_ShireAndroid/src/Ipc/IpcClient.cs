using System;
using Android.Content;
using Android.OS;
using fenreVio.Logger;
using System.Threading.Tasks;

namespace Shire.Android.Ipc
{
    public class IpcClient : Java.Lang.Object, IServiceConnection
    {
        protected readonly Context context;
        protected Intent intent;

        public bool IsConnected { get; private set; }
        private Messenger messenger;
        private TaskCompletionSource<bool> connectTcs;

        public IpcClient(Context context, Intent intent)
        {
            this.context = context;
            this.intent = intent;
        }

        public virtual void RefreshIntent()
        {
            //Empty on purpose, child should override
        }

        /// <summary>
        /// Connects this client to the remote IpcService
        /// </summary>
        public Task<bool> Connect()
        {
            Log.Trace("Ipc", $"{GetType().Name} - IpcClient.Connect() was called", null);
            // A new completion source on every call leaves any earlier pending Connect task to be
            // completed only if it already was.
            connectTcs = new TaskCompletionSource<bool>();

            if (intent == null)
            {
                Log.Trace("Ipc", $"IpcClient intent is NULL. Refreshing the intent to remote IpcService", null);
                // Lets a subclass build the intent late; if it still stays null, the bind below is
                // skipped and the task returns false.
                RefreshIntent();
            }

            try
            {
                if (IsConnected)
                {
                    Log.Trace("Ipc", $"{GetType().Name} - Already connected to eru", null);
                    connectTcs.TrySetResult(true);
                }
                else
                {
                    // Binding through the application context keeps the connection independent of
                    // any shorter-lived context; success only means the bind started, and the task
                    // completes in OnServiceConnected.
                    var bindResult = context != null && intent != null && context.ApplicationContext.BindService(intent, this, Bind.AutoCreate);
                    if (!bindResult)
                        connectTcs.TrySetResult(false);
                }
            }
            catch (Exception ex)
            {
                Log.Trace("Ipc", $"{GetType().Name} - Error binding to Eru service", ex);
                connectTcs.TrySetResult(false);
            }

            return connectTcs.Task;
        }

        /// <summary>
        /// Disconnects this client from the remote IpcService
        /// </summary>
        public void Disconnect()
        {
            // The flag is cleared before unbinding because OnServiceDisconnected does not run for
            // an explicit unbind.
            IsConnected = false;
            context?.ApplicationContext?.UnbindService(this);
        }

        /// <summary>
        /// Caller supplies an IpcObject which contains all relevant information for the remote service to execute its needful.
        /// Data is returned by way of IPC, transported by marshalling data between this client and the remote service
        /// </summary>
        /// <returns>Task returning the supplied IpcObject (which should have its data modified by remote service)</returns>
        /// <param name="ipcObject">IpcObject containing the data the remote service will act upon</param>
        public Task<IpcObject> ExecuteRemoteMethod(IpcObject ipcObject)
        {
            // Each call gets its own handler and reply Messenger, so replies to concurrent calls
            // cannot be mixed up.
            var handler = new IpcClientHandler();

            if (ipcObject == null)
            {
                Log.Trace("Ipc", $"{GetType().Name} - ipcObject is null, returning", null);
                handler.Tcs.TrySetResult(null);
            }
            else if (!IsConnected || messenger == null)
            {
                Log.Trace("Ipc", $"{GetType().Name} - Not connected to Eru, exiting", null);
                ipcObject.Data = "";
                ipcObject.Error = "Not connected to service";
                handler.Tcs.TrySetResult(ipcObject);
            }
            else
            {
                try
                {
                    var message = IpcMessageHelper.CreateMessage(ipcObject, new Messenger(handler));
                    // The returned task completes only when the service replies; nothing here
                    // times it out.
                    messenger.Send(message);
                }
                catch (Exception ex)
                {
                    Log.Trace("Ipc", $"{GetType().Name} - Error sending message to Eru", ex);
                    ipcObject.Data = "";
                    ipcObject.Error = "Exception while sending message";
                    handler.Tcs.TrySetResult(ipcObject);
                }
            }

            return handler.Tcs.Task;
        }

        #region IServiceConnection members

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            Log.Trace("Ipc", $"{GetType().Name} - Connected to Eru", null);
            IsConnected = true;
            messenger = new Messenger(service);
            // Null-conditional because the system can reconnect the service with no Connect call
            // pending.
            connectTcs?.TrySetResult(true);
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            Log.Trace("Ipc", $"{GetType().Name} - Disconnected from Eru", null);
            IsConnected = false;
            // The system may reconnect later; IsConnected turns true again in OnServiceConnected.
            messenger = null;
        }

        #endregion
    }
}
