using System.Threading.Tasks;

namespace Shire.Core.Source.Services.ConnectivityService
{
    /// <summary>
    /// Tells how far the device can reach: no network, local only, a network with no data, or the internet.
    /// </summary>
    public interface IConnectivityService
    {
        Task<ConnectivityStatus> Status { get; }
    }
}
