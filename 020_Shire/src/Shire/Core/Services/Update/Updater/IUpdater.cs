/*
 * Runs an update asynchronously from UpdateArgs and exposes its size. Progress, the updating flag
 * and update-state changes are each published as a stream; disposable.
 */
using System;
using System.Threading.Tasks;

namespace Shire.Core.Services.Update.Updater
{
    public interface IUpdater : IDisposable
    {
        int UpdateSize { get; }
        IObservable<int> WhenProgressChanged { get; }
        IObservable<bool> WhenIsUpdatingChanged { get; }
        IObservable<UpdateState> WhenUpdateStateChanged { get; }

        Task AttemptUpdateAsync(UpdateArgs args);
    }
}
