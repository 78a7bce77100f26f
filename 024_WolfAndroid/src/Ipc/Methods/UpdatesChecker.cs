/*
 * Asks the remote service, through the CheckForUpdates IPC method with no arguments, whether an
 * update is available.
 */
using System.Threading.Tasks;

namespace Wolf.Android.Ipc.Methods
{
    public class UpdatesChecker: BaseWolfIpcClient
	{
        const string MethodName = "CheckForUpdates";

        public async Task<bool> CheckAvailable()
        {
            bool updateAvailable = await ExecuteRemoteMethod<bool>(MethodName, null);

            return updateAvailable;
        }
    }
}
