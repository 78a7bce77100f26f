/*
 * Connects the console service to a chosen device for onboarding and reports whether that device
 * ended up both connected and initialized. Connect returns early when the requested device is
 * already the service's current device and is Connected. Otherwise a TCP device first gets an
 * address prompt, the console service is asked to connect, and two waits run in order: first for a
 * Connected state, then for console initialization. Both waits use TimeoutMilliseconds and the
 * caller's token. Cancellation propagates unchanged, while other failures surface as
 * BleOnboardingConnectFailedException. GetCurrentConsoleType maps the connected console's machine
 * type to a short category string.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Pelrenia.Core;
using Pelrenia.Core.Ble;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Tcp;

namespace Wolf.Core.Services.BleOnboarding
{
    public class BleOnboardingConnectingService : IBleOnboardingConnectingService
    {
        /// <summary>
        /// Passed to the console service's Connect; 60 seconds, the same span as the
        /// TimeoutMilliseconds default of 60000.
        /// </summary>
        private const int DefaultConnectionTimeoutSeconds = 60;

        private readonly ILocalSettings localSettings;
        private readonly IBleConsoleService bleConsoleService;
        private readonly IBleTcpConnectionService bleTcpConnectionService;

        /// <summary>
        /// Null when the console service is null or its current device is not an IBleDevice.
        /// </summary>
        public IBleDevice CurrentDevice => bleConsoleService?.CurrentDevice as IBleDevice;
        /// <summary>
        /// Bounds each of the two waits in Connect separately, so together they can take up to
        /// twice this value.
        /// </summary>
        public double TimeoutMilliseconds { get; set; } = 60000;

        public BleOnboardingConnectingService(ILocalSettings localSettings, IBleConsoleService bleConsoleService, IBleTcpConnectionService bleTcpConnectionService)
        {
            this.localSettings = localSettings;
            this.bleConsoleService = bleConsoleService;
            this.bleTcpConnectionService = bleTcpConnectionService;
        }

        public async Task<IBleDevice> Connect(IBleDevice device, CancellationToken token)
        {
            // A device that matches but is not yet Connected still goes through the full connect
            // sequence.
            var sameDevice = bleConsoleService.CurrentDevice == device;
            var sameDeviceConnectedSuccessfully = sameDevice && bleConsoleService.ConnectionState == ConsoleConnectionState.Connected;

            if (sameDeviceConnectedSuccessfully)
            {
                return device;
            }

            // A TCP device needs an address first; when the prompt yields none, the method throws
            // before any connect attempt, and without a TCP connection service the prompt is
            // skipped.
            if (device is TcpDevice tcpDevice && bleTcpConnectionService != null)
            {
                bool gotAddress = await bleTcpConnectionService.PromptForVirtualConsoleAddress(tcpDevice);
                if (!gotAddress)
                {
                    throw new BleOnboardingConnectFailedException("Couldn't retrieve valid IP for TCP device");
                }
            }

            try
            {
                // The timeout param here doesn't actually do anything at the moment... seems to
                // never timeout.  Yet it forces the token to be canceled in the Connect method.
                await bleConsoleService.Connect(device, DefaultConnectionTimeoutSeconds).ConfigureAwait(false);

                // Returns Connected whenever it completes normally; a timeout throws
                // TimeoutException, which the general catch below wraps.
                var consoleState = await WaitForConnected(token).ConfigureAwait(false);

                var isConsoleInitialized = await WaitForConsoleInitialized(token).ConfigureAwait(false);

                bool connectedSuccessfully = consoleState == ConsoleConnectionState.Connected && isConsoleInitialized;

                if (connectedSuccessfully)
                {
                    Log.Trace("Ble", "Device connected, successful connection.");
                    // Returns the console service's current device rather than the argument, so
                    // callers get the instance the service holds after connecting.
                    return bleConsoleService.CurrentDevice as IBleDevice;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation, including the TaskCanceledException from a canceled ToTask, is
                // rethrown unwrapped so callers can tell it apart from a connection failure.
                throw;
            }
            catch (Exception e)
            {
                Log.Error("Ble", "Error connecting to BLE device: ", e);
                throw new BleOnboardingConnectFailedException("Error connecting to BLE device: " + e.Message);
            }

            // Reached only when the initialization wait returned false, since the connection wait
            // either yields Connected or throws.
            throw new BleOnboardingConnectFailedException("Failed to connect to device");
        }

        public async Task Disconnect()
        {
            await bleConsoleService.Disconnect(true).ConfigureAwait(false);
        }

        public string GetCurrentConsoleType()
        {
            // Null when there is no console or no console info, which falls through to none.
            var machineType = bleConsoleService.Console?.ConsoleInfo?.MachineType;
            if (machineType.HasValue)
            {
                // Related machine types share a category: ElliptiBike yields elliptical and
                // Converge yields strider; unlisted types fall through to none.
                switch (machineType.Value)
                {
                    case ConsoleType.Elliptical:
                    case ConsoleType.ElliptiBike:
                        return "elliptical";
                    case ConsoleType.Rower:
                        return "rower";
                    case ConsoleType.Cycle:
                    case ConsoleType.Bike:
                        return "cycle";
                    case ConsoleType.Treadmill:
                    case ConsoleType.TreadmillZwift:
                        return "treadmill";
                    case ConsoleType.Strider:
                    case ConsoleType.Converge:
                        return "strider";
                }
            }

            return "none";
        }

        private async Task<ConsoleConnectionState> WaitForConnected(CancellationToken token)
        {
            // Avoids waiting for a state change when the state is already Connected.
            if (bleConsoleService.ConnectionState == ConsoleConnectionState.Connected)
            {
                return ConsoleConnectionState.Connected;
            }

            // The filter sits before Timeout, so intermediate non-Connected states do not restart
            // the timer; the wait ends at the first Connected value, on timeout, or when the token
            // is canceled.
            var consoleState = await bleConsoleService.WhenConnectionStateChanged
                .Where(x => x == ConsoleConnectionState.Connected)
                .Timeout(TimeSpan.FromMilliseconds(TimeoutMilliseconds))
                .Take(1)
                .ToTask(token)
                .ConfigureAwait(false);

            return consoleState;
        }

        private async Task<bool> WaitForConsoleInitialized(CancellationToken token)
        {
            // IsConnectedToConsole is evaluated first, so Console is only read when that is true.
            if (bleConsoleService.IsConnectedToConsole && bleConsoleService.Console.IsInitialized)
            {
                return true;
            }

            try
            {
                // Waits for the first initialization signal; the emitted value is ignored.
                await bleConsoleService.WhenConsoleInitialized
                    .Timeout(TimeSpan.FromMilliseconds(TimeoutMilliseconds))
                    .Take(1)
                    .ToTask(token)
                    .ConfigureAwait(false);
            }
            catch (TimeoutException)
            {
                // A timeout becomes false rather than an error, so Connect ends with its generic
                // failure; cancellation is not caught here and propagates.
                return false;
            }

            return true;
        }
    }
}
