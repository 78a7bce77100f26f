using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services.Dashboard
{
    /// <summary>
    /// Disposable because it holds the three connection observables.
    /// </summary>
    public interface INoWifiDashboardService : IDisposable
    {
        /// <summary>
        /// An observable that emits when the 'try again' button is clicked
        /// and the connect process is being started again.
        /// </summary>
        IObservable<string> WhenAttemptingToConnect { get; }

        /// <summary>
        /// An observable that emits after a success message is shown (barcode scan, nfc scan, or manual selection entry).
        /// </summary>
        IObservable<string> WhenSuccessfullyConnected { get; }

        /// <summary>
        /// An observable that emits after a failure message is shown (barcode scan, nfc scan, or manual selection entry).
        /// </summary>
        IObservable<string> WhenFailedToConnect { get; }
        
        /// <summary>
        /// Resets the service state back to default.
        /// </summary>
        void ResetState();

        /// <summary>
        /// Connects to the given device.
        /// </summary>
        Task TryAgain();
    }
}
