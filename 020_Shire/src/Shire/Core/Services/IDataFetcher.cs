/*
 * Fetches console workouts for a software number and exposes them both as a property and as a
 * stream of loaded results.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services
{
    public interface IDataFetcher
    {
        ConsoleWorkouts ConsoleWorkouts { get; }

        Task FetchConsoleWorkouts(int softwareNumber);

        IObservable<ConsoleWorkouts> WhenConsoleWorkoutsLoaded { get; }
    }
}
