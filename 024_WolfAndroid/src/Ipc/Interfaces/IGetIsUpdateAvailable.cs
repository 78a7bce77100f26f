/*
 * Asynchronous contract whose IsUpdateAvailable returns a CheckUpdateState.
 */
using System.Threading.Tasks;
using Shire.Core.Services.Update;

namespace Wolf.Android.Ipc.Interfaces
{
    public interface IGetIsUpdateAvailable
    {
        Task<CheckUpdateState> IsUpdateAvailable();
    }
}
