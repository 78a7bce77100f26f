/*
 * Declares a synchronous US-location flag plus an awaitable prefetch that returns nothing.
 */
namespace Wolf.Core.Services.GeoLocation
{
    using System.Threading.Tasks;

    public interface IGeoLocationService
    {
        bool IsLocatedInUs { get; }

        Task PreFetchIsLocatedInUs();
    }
}
