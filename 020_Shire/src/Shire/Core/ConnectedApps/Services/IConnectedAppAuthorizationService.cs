using System.Threading;
using System.Threading.Tasks;

namespace Shire.Core.ConnectedApps.Services
{
    public interface IConnectedAppAuthorizationService
    {
        /// <summary>
        /// Links or unlinks the connected app for the current user; AuthorizeAsync answers whether the
        /// link was made.
        /// </summary>
        Task<bool> AuthorizeAsync(CancellationToken cancellationToken = default);
        Task DeauthorizeAsync(CancellationToken cancellationToken = default);
    }
}
