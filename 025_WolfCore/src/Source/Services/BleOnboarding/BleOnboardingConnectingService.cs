/*
 * Connects onboarding to a fitness console device and reports the console's type. Connect returns
 * at once if the same device is already connected, and for TCP devices it asks for an address
 * first. It then starts the console connection and waits, in order, for a Connected state and for
 * console initialization. Each wait is bounded by TimeoutMilliseconds and the caller's token.
 * Cancellation passes through unchanged, while every other failure, timeouts included, becomes a
 * BleOnboardingConnectFailedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;

using fenreVio.Logger;

using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;

using Wolf.Core.Services;
using Shire.Core.Tcp;
using Pelrenia.Core;

namespace Wolf.Core.Source.Services.BleOnboarding
{
    public class BleOnboardingConnectingService : IBleOnboardingConnectingService
    {
        /// <summary>
        /// Passed directly to the console service's connect call, and multiplied by 1000 for the
        /// default wait window: 60 s becomes 60000 ms.
        /// </summary>
        const int DefaultConnectionTimeoutSeconds = 60;

        private readonly ILocalSettings localSettings;
        private readonly IBleConsoleService bleConsoleService;
        private readonly IBleTcpConnectionService bleTcpConnectionService;

        /// <summary>
        /// Each of the two waits gets this window separately, so with the default up to about two
        /// minutes can pass after the connect call returns. Changing this value does not change the
        /// 60 passed to the console service's Connect.
        /// </summary>
        public double TimeoutMilliseconds { get; set; } = DefaultConnectionTimeoutSeconds * 1000;
        public IDevice CurrentDevice => bleConsoleService?.CurrentDevice;

        public BleOnboardingConnectingService(ILocalSettings localSettings, IBleConsoleService bleConsoleService, IBleTcpConnectionService bleTcpConnectionService)
        {
            this.localSettings = localSettings;
            this.bleConsoleService = bleConsoleService;
            this.bleTcpConnectionService = bleTcpConnectionService;
        }

        public async Task<IDevice> Connect(IDevice device, CancellationToken token)
        {
            // IDevice is an interface, so == compares references: a different object that
            // describes the same hardware does not count as already connected.
            var alreadyConnectedToThisDevice = bleConsoleService.CurrentDevice == device &&
                                               bleConsoleService.ConnectionState == ConsoleConnectionState.Connected;
            if (alreadyConnectedToThisDevice)
                return device;

            // TCP devices need an address before connecting; without a TCP connection service they
            // go straight to the connect step.
            if (device is TcpDevice tcpDevice && bleTcpConnectionService != null)
            {
                var success = await bleTcpConnectionService.PromptForVirtualConsoleAddress(tcpDevice);

                if (!success)
                {
                    throw new BleOnboardingConnectFailedException("Couldn't retrieve valid IP for TCP device");
                }
            }

            try
            {
                await bleConsoleService.Connect(device, DefaultConnectionTimeoutSeconds).ConfigureAwait(false);

                // The two waits run one after the other, and ConfigureAwait(false) lets the rest
                // of this method continue off the calling thread.
                var consoleState = await WaitForConnected(token).ConfigureAwait(false);
                var equipmentOptions = await WaitForConsoleInitialized(token).ConfigureAwait(false);
                // The waits either return Connected and true or throw, so failing this check falls
                // through to the generic throw below.
                if (consoleState == ConsoleConnectionState.Connected && equipmentOptions)
                {
                    Log.Trace("Ble", "Device connected, successful connection.");
                    return bleConsoleService.CurrentDevice;
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrown unchanged so callers can tell a cancellation from a failed connect.
                throw;
            }
            catch (Exception e)
            {
                Log.Error("Ble", "Error connecting to BLE device: ", e);
                // Timeouts from either wait also land here and are reported with their inner
                // message.
                throw new BleOnboardingConnectFailedException("Error connecting to BLE device: " + e.Message);
            }
            throw new BleOnboardingConnectFailedException("Failed to connect to device");
        }

        public async Task Disconnect()
        {
            await bleConsoleService.Disconnect().ConfigureAwait(false);
        }

        public string GetCurrentConsoleType()
        {
            // A missing console or missing console info gives null, which matches no case and
            // yields none. Commercial variants share the home model's name, so CycleCommercial
            // gives cycle.
            switch (bleConsoleService.Console?.ConsoleInfo?.MachineType)
            {
                case ConsoleType.Rower:
                    return "rower";
                case ConsoleType.Cycle:
                case ConsoleType.CycleCommercial:
                    return "cycle";
                case ConsoleType.Treadmill:
                case ConsoleType.TreadmillCommercial:
                    return "treadmill";
                case ConsoleType.Elliptical:
                case ConsoleType.EllipticalCommercial:
                    return "elliptical";
                case ConsoleType.Strider:
                case ConsoleType.StriderCommercial:
                    return "strider";
                default:
                    return "none";
            }
        }

        private async Task<ConsoleConnectionState> WaitForConnected(CancellationToken token)
        {
            // Checked first so an already connected console does not wait for a state change that
            // may never come.
            if (bleConsoleService.ConnectionState == ConsoleConnectionState.Connected)
            {
                return ConsoleConnectionState.Connected;
            }
            
            // Intermediate states are filtered out. If no Connected value arrives within the
            // window, Timeout throws, and a cancelled token cancels the task.
            var whenConnected = await bleConsoleService.WhenConnectionStateChanged
                .Where(x => x == ConsoleConnectionState.Connected)
                .Timeout(TimeSpan.FromMilliseconds(TimeoutMilliseconds))
                .Take(1)
                .ToTask(token)
                .ConfigureAwait(false);

            return whenConnected;
        }

        private async Task<bool> WaitForConsoleInitialized(CancellationToken token)
        {
            // The connection is checked first, so Console is read only when connected.
            if (bleConsoleService.IsConnectedToConsole && bleConsoleService.Console.IsInitialized)
            {
                return true;
            }

            // Same pattern as WaitForConnected: only true values count, and the same timeout and
            // token apply.
            var whenOptionsRetrieved = await bleConsoleService.WhenEquipmentConsoleInitialized
                .Where(x => x == true)
                .Timeout(TimeSpan.FromMilliseconds(TimeoutMilliseconds))
                .Take(1)
                .ToTask(token)
                .ConfigureAwait(false);

            return whenOptionsRetrieved;
        }
    }
}
