/*
 * Asynchronous contract whose GetInfo returns an IpcVersionInfo.
 */
using System.Threading.Tasks;

namespace Wolf.Android.Ipc.Interfaces
{
    public interface IVersionInfoGetter
    {
        Task<IpcVersionInfo> GetInfo();
    }
}
