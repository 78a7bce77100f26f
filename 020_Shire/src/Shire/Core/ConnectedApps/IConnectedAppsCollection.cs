/*
 * Holds one container per connected app, reached by ConnectedApp key or as a read-only list;
 * UpdateAsync updates them and can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Shire.Core.ConnectedApps
{
    public interface IConnectedAppsCollection
    {
        IConnectedAppContainer this[ConnectedApp connectedApp] { get; }

        System.Collections.Generic.IReadOnlyList<IConnectedAppContainer> ConnectedApps { get; }

        Task UpdateAsync(CancellationToken cancellationToken = default);
    }
}
