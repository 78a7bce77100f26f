/*
 * Checks for updates and returns a CheckUpdateState. It also offers observables for each console
 * app update and brainboard update it fetches.
 */
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.ConsoleAppsUpdates;
using Shire.Core.Services.Update;

namespace Wolf.Core.Services
{
    public interface ICheckUpdateService
    {
        System.IObservable<AppUpdate> WhenConsoleAppUpdateFetched { get; }
        System.IObservable<BrainboardUpdate> WhenBrainboardUpdateFetched { get; }
        Task<CheckUpdateState> CheckForUpdate();
    }
}
