/*
 * Asks the remote service whether an update exists and maps the boolean answer to an update state.
 */
using System.Threading.Tasks;
using Shire.Core.Services.Update;
using Wolf.Android.Ipc.Interfaces;

namespace Wolf.Android.Ipc.Methods
{
    public class GetIsUpdateAvailable : BaseWolfIpcClient, IGetIsUpdateAvailable
    {
        private const string GetIsUpdateAvailableMethodName = "GetIsUpdateAvailable";

        public async Task<CheckUpdateState> IsUpdateAvailable()
        {
            var isAvailable = await ExecuteRemoteMethod<bool>(GetIsUpdateAvailableMethodName, null);
            // An empty answer deserializes as false, which reports IsUpToDate.
            return isAvailable ? CheckUpdateState.NewVersionAvailable : CheckUpdateState.IsUpToDate;
        }
    }
}
