using System.Threading.Tasks;
using fenreVio.Logger;
using Wolf.Core.Services.MainThread;

namespace Wolf.Core.ConnectedApps.Services
{
    /// <summary>
    /// Provides methods for launching associated workout links to a specific connected app.
    /// </summary>
    public class ConnectedAppWorkoutsService : Shire.Core.ConnectedApps.Services.IConnectedAppWorkoutsService
    {
        private readonly string workoutBrowserLinkPattern;
        private readonly IMainThreadService mainThreadService;

        public ConnectedAppWorkoutsService(string workoutBrowserLinkPattern, IMainThreadService mainThreadService)
        {
            this.workoutBrowserLinkPattern = workoutBrowserLinkPattern;
            this.mainThreadService = mainThreadService;
        }

        /// <summary>
        /// Launches the workout with the specified Id in a browser.
        /// </summary>
        /// <param name="connectedAppWorkoutId">ID of the connected app workout to launch</param>
        public Task OpenConnectedAppWorkoutAsync(string connectedAppWorkoutId)
        {
            // string.Format throws FormatException if the pattern has braces other than its
            // placeholders.
            string workoutLink = string.Format(workoutBrowserLinkPattern, connectedAppWorkoutId);

            Log.Trace("Settings", $"{nameof(OpenConnectedAppWorkoutAsync)} : Launching {nameof(workoutLink)}");
            // The browser launch is moved onto the main thread, because platform UI calls need the
            // main thread.
            return mainThreadService.InvokeOnMainThreadAsync(() => Xamarin.Essentials.Browser.OpenAsync(workoutLink));
        }
    }
}
