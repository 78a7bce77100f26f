using Android.App;
using Android.Content;
using Shire.Android.Ipc;
using Shire.Android.Util;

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
    }
}
