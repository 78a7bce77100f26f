/*
 * Keeps a BLE device connected and re-establishes the connection when it drops. The constructor
 * subscribes to the device's state changes before connecting, so the Connected transition it
 * triggers is not missed. Each Connected event runs characteristic discovery and then Connected(),
 * which resets the retry counter. Each LostConnection event, while ShouldReconnect is true, starts
 * a reconnect loop. That loop uses backoff delays from BackoffFunction and gives up after
 * MaxRetries + 1 attempts. A newer loss cancels an older loop through a shared
 * CancellationTokenSource.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.FitPro.Connection;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Util;

namespace Shire.Core.Ble
{
    /// <summary>
    /// A device that knows how to try very hard to reconnect to itself.
    /// </summary>
    public abstract class PersistentConnection : BaseConnection, IDisposable
    {
        public IDevice Device { get; }

        /// <summary>
        /// Read only when a LostConnection event arrives. Clearing it stops new reconnect loops but
        /// does not stop one already running.
        /// </summary>
        public bool ShouldReconnect { get; set; } = true;

        /// <summary>
        /// Non-null while a reconnect loop runs. A later loop cancels it, and that makes the
        /// earlier loop return at its next token check.
        /// </summary>
        CancellationTokenSource reconnectCts;
        readonly IDisposable connLostSub, connectedSub;
        IDisposable connectionCycleSub;

        /// <summary>
        /// Shared by the reconnect loop and RetryDelay. It is set back to 0 on success, when
        /// reconnecting is pointless, when retries are exhausted, and in Connected().
        /// </summary>
        int retryCount;
        int cycleConnectionCount;

        /// <summary>
        /// The loop runs while retryCount &lt;= MaxRetries, so the default of 4 allows five
        /// attempts, with counts 0 through 4.
        /// </summary>
        protected virtual int MaxRetries
        {
            get { return 4; }
        }

        /// <summary>
        /// Recomputed on each read from the current retryCount. With ConsoleBackoff, a count of 2
        /// gives (2+1)^2 = 9 seconds.
        /// </summary>
        protected virtual TimeSpan RetryDelay
        {
            get { return BackoffFunction(retryCount); }
        }

        /// <summary>
        /// The number of seconds to wait before reconnecting.
        /// </summary>
        public Func<int, TimeSpan> BackoffFunction = ConsoleBackoff;
        readonly IBleRadioStatusService bluetoothStatusService;

        protected PersistentConnection(IDevice device, IBleRadioStatusService bluetoothStatusService)
        {
            Device = device;
            this.bluetoothStatusService = bluetoothStatusService;

            // The first Connected event passes through at once. After that, Throttle forwards a
            // Connected event only once 50 ms pass with no newer one, so a burst of repeats
            // triggers discovery only once more.
            connectedSub = Device.WhenStateChanged
                                 .Where(x => x == DeviceState.Connected)
                                 .Publish(p => p.Take(1).Concat(p.Throttle(TimeSpan.FromMilliseconds(50))))
                                 .SubscribeAsync(HandleConnectedAsync);

            connLostSub = Device.WhenStateChanged
                                .Where(x => x == DeviceState.LostConnection && ShouldReconnect)
                                .SubscribeAsync(async x =>
            {
                Log.Trace("Ble", $"Lost persistent connection to {Device?.Name}");
                // Initialized comes from BaseConnection. It is cleared before reconnecting so that
                // consumers such as RetryingConnection's queue stop sending until it is set again.
                Initialized = false;

                await ReconnectLostConnection();
            });

            // An already-connected device produces no new Connected transition, so the handler is
            // run directly on the thread pool.
            if (device.State == DeviceState.Connected)
            {
                Task.Run(async () => await HandleConnectedAsync(device.State));
            }
            else
            {
                Device.Connect();
            }
        }

        public virtual void Dispose()
        {
            Device?.Disconnect(false);
            connectedSub?.Dispose();
            connLostSub?.Dispose();
        }

        protected virtual async Task Connected()
        {
            Device.Connected();
            retryCount = 0;
        }

        /// <summary>
        /// A discovery failure is only logged. Connected() still runs, so the retry counter is
        /// reset either way.
        /// </summary>
        async Task HandleConnectedAsync(DeviceState state)
        {
            try
            {
                var success = await Device.DiscoverCharacteristics(default(CancellationToken));
                Log.Trace("BLE", $"Remote characteristic auto discovery: {success} for device: {Device?.Name}");
            }
            catch (Exception ex)
            {
                Log.Error("BLE", $"Could not auto discover remote characteristics: {ex}  for device: {Device?.Name}");
            }
            await Connected();
        }

        /// <summary>
        /// Each call drops the cycle subscription and reconnects, at most MaxRetries times in
        /// total, because nothing here resets cycleConnectionCount.
        /// </summary>
        protected void CycleConnectionReconnect(DeviceState x)
        {
            connectionCycleSub?.Dispose();
            connectionCycleSub = null;
            if (cycleConnectionCount < MaxRetries)
            {
                cycleConnectionCount++;
                Device?.Connect();
            }
        }

        protected void CycleConnectionReconnectError(Exception error)
        {
            Log.Trace("Connection", $"Reconnection attempts failed: {error}");
        }

        async Task ReconnectLostConnection()
        {
            // Only one loop may own retryCount and reconnectCts. Cancelling makes the older loop
            // exit without touching them.
            if (reconnectCts != null)
            {
                reconnectCts.Cancel();
                Log.Trace("Ble", "Already attempting to reconnect lost connection, so cancelling previous one.");
            }

            reconnectCts = new CancellationTokenSource();
            var token = reconnectCts.Token;

            while (retryCount <= MaxRetries)
            {
                if (retryCount > 0)
                {
                    Log.Trace("Connection", $"Trying to reconnect, attempt #{retryCount}, additional delay (ms): {RetryDelay.TotalMilliseconds}");
                }

                var shouldKeepReconnecting = true;
                // The three checks below are independent; any one of them ends the loop after this
                // pass without a connect attempt.
                if (Device.RequestedDisconnect)
                {
                    Log.Trace("Ble", "Not trying to reconnect because a disconnected was requested!");
                    shouldKeepReconnecting = false;
                }
                if (Device.State == DeviceState.Connected || Device.State == DeviceState.Connecting)
                {
                    Log.Trace("Ble", $"Not trying to reconnect because we are now {Device.State}");
                    shouldKeepReconnecting = false;
                }
                if (bluetoothStatusService != null && !bluetoothStatusService.IsBluetoothRadioEnabled())
                {
                    Log.Trace("Ble", "Not trying to reconnect to the device because BT is off");
                    shouldKeepReconnecting = false;
                }

                if (shouldKeepReconnecting)
                {
                    try
                    {
                        Log.Trace("Ble", $"Attempting reconnect to {Device?.Name}");
                        // A failed attempt is only logged, and the loop carries on to the next
                        // count.
                        await Device.Connect(RetryDelay);
                    }
                    catch (Exception ex)
                    {
                        Log.Trace("Connection", $"Could not reconnect to device {Device?.Name}: {ex}");
                    }
                }

                // A newer loop has taken over and owns retryCount and reconnectCts, so this one
                // leaves them alone.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // No need to try again
                if (!shouldKeepReconnecting || Device?.State == DeviceState.Connected)
                {
                    // Ends the loop when reconnecting is pointless or has worked, and clears the
                    // state so the next loss starts from count 0.
                    reconnectCts = null;
                    retryCount = 0;
                    return;
                }

                /// Weird code, but start at index 1 since we already tried this many seconds before this attempt, then keep going
                ++retryCount;
            }

            // Reached after MaxRetries + 1 passes with no success. The state is cleared so a later
            // loss starts a fresh cycle.
            Log.Trace("Ble", $"Not trying to reconnect to device {Device?.Name} because max retries have been exceeded");
            retryCount = 0;
            reconnectCts = null;
        }

        public static TimeSpan ConsoleBackoff(int count)
        {
            // Squares count + 1: counts 0, 1, 2, 3 and 4 give 1, 4, 9, 16 and 25 seconds.
            int seconds = (int)Math.Pow(count + 1, 2);
            return TimeSpan.FromSeconds(seconds);
        }

        static readonly int[] wearableBackoffs = new int[] { 10, 30, 60, 120, 240 };
        public static TimeSpan WearableBackoff(int count)
        {
            // The index is clamped, so counts below 0 use 10 s and counts of 4 or more use 240 s.
            // For example, count 7 gives 240 s.
            int seconds = wearableBackoffs[MathUtils.Clamp(count, 0, wearableBackoffs.Length - 1)];
            return TimeSpan.FromSeconds(seconds);
        }
    }
}
