/*
 * Registers the IpcService base as an exported Android service that other apps bind to through its
 * intent action.
 */
using Android.App;
using Android.Content;
using Shire.Android.Ipc;

namespace Wolf.Android.Ipc
{
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.fenrevio.standalone.IpcService" }, Categories = new[] { Intent.CategoryDefault })]
    public class WolfIpcService : IpcService
    {
        public WolfIpcService()
        {
        }

    }
}
