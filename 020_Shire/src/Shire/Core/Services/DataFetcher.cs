using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;

namespace Shire.Core.Services
{
    /// <summary>
    /// A service that fetches specific data and exposes it as an observable
    /// so consumers can subscribe to changes.
    /// 
    /// NOTE: This avoids the pattern where P/VMs make too many API calls,
    /// resulting in a lot of lines of code to subscribe and manage the API
    /// subscription (for error conditions, unsubscribing, handling navigation,
    /// etc.).
    /// </summary>
    public class DataFetcher : IDataFetcher
    {
        private readonly IFenrevioApiService FenrevioApi;

        public ConsoleWorkouts ConsoleWorkouts { get; private set; }

        public IObservable<ConsoleWorkouts> WhenConsoleWorkoutsLoaded
        {
            get
            {
               return _whenConsoleWorkoutsLoaded;
            }
        }

        private readonly Subject<ConsoleWorkouts> _whenConsoleWorkoutsLoaded = new Subject<ConsoleWorkouts>();

        public DataFetcher(IFenrevioApiService fenrevioApi)
        {
            FenrevioApi = fenrevioApi;
        }

        /// <summary>
        /// Only a successful fetch updates ConsoleWorkouts and notifies subscribers. On failure the
        /// previous value is kept and the error is only logged.
        /// </summary>
        public async Task FetchConsoleWorkouts(int softwareNumber)
        {
            try
            {
                ConsoleWorkouts = await ConsoleWorkouts.Get(FenrevioApi, softwareNumber);
                // Subscribers receive the same instance that is stored in ConsoleWorkouts.
                _whenConsoleWorkoutsLoaded.OnNext(ConsoleWorkouts);
            }
            catch (Exception ex)
            {
                Log.Error("Api", "Exception when fetching console workouts " + ex.Message);
            }
        }
    }
}
