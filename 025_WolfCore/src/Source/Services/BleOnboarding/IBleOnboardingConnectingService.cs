/*
 * Declares the onboarding connect step: connect to a chosen BLE device with cancellation and get a
 * device back, disconnect, and report the console type as a string.
 */
using System.Threading;
using System.Threading.Tasks;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core;

namespace Wolf.Core.Source.Services.BleOnboarding
{
    public interface IBleOnboardingConnectingService
    {
        IDevice CurrentDevice { get; }
       
        Task<IDevice> Connect(IDevice device, CancellationToken token);
        Task Disconnect();
        string GetCurrentConsoleType();
    }
}
