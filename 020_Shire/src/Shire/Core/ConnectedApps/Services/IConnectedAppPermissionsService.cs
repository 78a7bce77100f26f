/*
 * Sends on/off states for connected-app permissions, keyed by ConnectedAppPermission, Send or
 * Receive.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Shire.Core.ConnectedApps.Services
{
    public interface IConnectedAppPermissionsService
    {
        Task UpdatePermissionsAsync(Dictionary<ConnectedAppPermission, bool> permissions, CancellationToken cancellationToken = default);
    }
}
