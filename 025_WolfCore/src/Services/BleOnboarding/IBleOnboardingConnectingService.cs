using Pelrenia.Core.Ble.Connection;
using System.Threading;
using System.Threading.Tasks;
using Pelrenia.Core;

namespace Wolf.Core.Services.BleOnboarding
{
    /// <summary>
    /// This service handles the interaction with whichever FitPro device a user is connecting over bluetooth
    /// </summary>
    public interface IBleOnboardingConnectingService
    {
        /// <summary>
        /// The current device connected for the onboarding flow
        /// </summary>
        IBleDevice CurrentDevice { get; }

        /// <summary>
        /// Connects the given device and keeps track of it as the current device
        /// </summary>
        /// <param name="device">The device that you want to connect</param>
        /// <param name="token">An onboarding cancellation token</param>
        Task<IBleDevice> Connect(IBleDevice device, CancellationToken token);

        /// <summary>
        /// Flushes the current device cache and clears out all existing device data
        /// </summary>
        Task Disconnect();

        /// <summary>
        /// Gives the console type of CurrentDevice as a string.
        /// </summary>
        string GetCurrentConsoleType();
    }
}
