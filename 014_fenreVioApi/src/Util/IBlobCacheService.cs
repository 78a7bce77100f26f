using Akavache;
using System.Reactive.Linq;
using Splat;

namespace fenreVio.Api.Util
{
    /// <summary>
    /// Two stores with different lifetimes: Secure is tied to the current user, LocalMachine to the
    /// current endpoint.
    /// </summary>
    public interface IBlobCacheService
    {
        /// <summary>
        /// 'secure' collection, i.e. for items whose lifespan should be based on the current user
        /// </summary>
        IBlobCache Secure { get; set; }

        /// <summary>
        /// 'non-secure' collection, i.e. for items whose lifespan should be based on the fenreVio endpoint.
        /// </summary>
        IBlobCache LocalMachine { get; }

        /// <summary>
        /// Clears the cached data held by this service.
        /// </summary>
        void Wipe();
    }
}
