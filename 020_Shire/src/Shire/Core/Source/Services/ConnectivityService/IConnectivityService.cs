using System.Threading.Tasks;

namespace Shire.Core.Source.Services.ConnectivityService
{
    /// <summary>
    /// The device's connectivity as it is now; each read of Status checks it again.
    /// </summary>
    public interface IConnectivityService
    {
        Task<ConnectivityStatus> Status { get; }
    }
}
