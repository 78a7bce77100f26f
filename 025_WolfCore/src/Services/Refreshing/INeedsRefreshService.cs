/*
 * Declares cause-tagged refresh requests and an observable of refresh payloads; it is disposable.
 */
using System;

namespace Wolf.Core.Services.Refreshing
{
    public interface INeedsRefreshService : IDisposable
    {
        IObservable<IRefreshPayload> WhenNeedsRefresh { get; }

        void RequestRefresh(RefreshCause cause);
    }
}
