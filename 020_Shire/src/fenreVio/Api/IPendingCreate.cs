/*
 * Describes a create request that can be retried later for the user who made it.
 */
using System.Threading.Tasks;

namespace fenreVio.Api
{
    public interface IPendingCreate
    {
        string RequestingUserId { get; set; }

        Task RetryCreate(IFenrevioApiService api);

        Task CheckCreateConnectivity(Akavache.IBlobCache cache, string userId, bool ifDisconnectedTryAgainLater);

    }
}
