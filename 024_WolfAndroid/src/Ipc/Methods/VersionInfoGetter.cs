/*
 * Fetches an IpcVersionInfo through the remote GetAllVersions IPC method with no arguments. It
 * also declares a message-only exception type for version lookups.
 */
using System.Threading.Tasks;
using Wolf.Android.Ipc.Interfaces;

namespace Wolf.Android.Ipc.Methods
{
    public class GetVersionInfoException : System.Exception
    {
        public GetVersionInfoException(string msg) : base(msg)
        {
        }
    }

    public class VersionInfoGetter : BaseWolfIpcClient, IVersionInfoGetter
    {
        const string MethodName = "GetAllVersions";

        public async Task<IpcVersionInfo> GetInfo()
        {
            IpcVersionInfo info = await base.ExecuteRemoteMethod<IpcVersionInfo>(MethodName, null);

            return info;
        }
    }
}
