using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Shire.Android.Ipc;
using Shire.Android.Util;
using Newtonsoft.Json;

namespace Wolf.Android.Ipc
{
    /// <summary>
    /// Base for calls from this app to the companion service; each instance binds to it through an
    /// explicit intent.
    /// </summary>
    public abstract class BaseWolfIpcClient : IpcClient
    {
        /// <summary>
        /// The implicit action is turned into an explicit intent because a service is started with
        /// an explicit component.
        /// </summary>
        protected BaseWolfIpcClient() : base(Application.Context, IntentConveter.CreateExplicitFromImplicitIntent(Application.Context, new Intent("com.fenrevio.eru.IpcService")))
        {
        }

        /// <summary>
        /// Calls the service's method with its argument (sent as JSON) and reads its answer as T; connects first when
        /// not connected. Throws IpcException when no connection can be made or the service answers with an error.
        /// </summary>
        protected async Task<T> ExecuteRemoteMethod<T>(string methodName, object data)
        {
            if (!IsConnected && !await Connect().ConfigureAwait(false))
                throw new IpcException("Could not connect to service");

            var result = await ExecuteRemoteMethodInternal(new IpcObject(methodName, data)).ConfigureAwait(false);
            return string.IsNullOrEmpty(result?.Data) ? default(T) : JsonConvert.DeserializeObject<T>(result.Data);
        }

        /// <summary>Sends the call as it is; an answer carrying an error throws IpcException.</summary>
        protected async Task<IpcObject> ExecuteRemoteMethodInternal(IpcObject ipcObject)
        {
            var result = await ExecuteRemoteMethod(ipcObject).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(result?.Error))
                throw new IpcException(result.Error);
            return result;
        }
    }
}
