/*
 * Turns a BLE device into a heart rate source. State changes from the device flow through
 * HandleConnectedAsync into Connected, which finds the heart rate service, reads the body sensor
 * location and subscribes to measurement notifications. Each valid reading is then pushed out
 * through WhenHeartRateChange. The field connectedCount, shared by those two methods, lets setup
 * run only once per connection. Any missing service or characteristic disconnects the device
 * through hasFailed, and Dispose drops the subscriptions and disconnects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Extensions;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Service;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Util;

namespace Pelrenia.Core.HeartRate {
    public class HeartRateConnection : BaseConnection, IHeartRateConnection {
        private const string Tag = nameof( HeartRateConnection );
        private const string ConnectionTag = "BleConnection";

        private const int MaxServiceRetries = 5;

        protected readonly Subject<int> whenHeartRateChange = new Subject<int>();
        public IObservable<int> WhenHeartRateChange => whenHeartRateChange;

        private ICharacteristic hrDataCharacteristic;
        private IDisposable hrSub;
        private IDisposable connectedSub;
        private int connectedCount;

        private int lastHeartRate;

        public HeartRateBodyLocation BodyLocation { get; private set; }

        public IBleDevice Device { get; set; }

        private bool disposedValue = false;
        private bool receivedHeartRateUpdateAfterConnecting = false;

        public HeartRateConnection( IBleDevice device, IBleRadioStatusService bluetoothStatusService ) {
            Device = device;

            // The first matching state passes at once. Later ones are throttled, so a burst of
            // changes within 50 ms yields only the last state of the burst.
            connectedSub = Device.WhenStateChanged.Where( x => x == DeviceState.Connected || x == DeviceState.LostConnection ).Publish( p => {
                return
                    p.Take( 1 ).Concat(
                        p.Throttle( TimeSpan.FromMilliseconds( 50 ) ) );
            } ).SubscribeAsync( HandleConnectedAsync );

            // A device that is already connected is set up directly on a background task instead
            // of waiting for a state change. Otherwise Connect is requested, and its Connected
            // event triggers setup.
            if ( device.State == DeviceState.Connected ) {
                Task.Run( async () => { await HandleConnectedAsync( device.State ); } );
            } else {
                Device.Connect();
            }
        }

        private async Task HandleConnectedAsync( DeviceState state ) {
            switch ( state ) {
                case DeviceState.Connected:
                    await Connected();
                    break;
                case DeviceState.LostConnection:
                    // Resetting the count lets the next Connected run the full setup again.
                    connectedCount = 0;
                    Log.Trace( Tag, "LostConnection", null );
                    break;
                default:
                    Log.Trace( Tag, $"Other Connection State: {state}", null );
                    break;
            }
        }

        protected async Task Connected() {
            // Only the first Connected after construction or a lost connection runs setup. Any
            // later Connected disconnects the device and returns.
            if ( ++connectedCount > 1 ) {
                if ( Device != null ) {
                    Log.Trace( Tag, $"Disconnecting on connect because already connected", null );
                    await Device.Disconnect( false );
                }

                return;
            }

            List<IService> services = null;
            // Makes up to MaxServiceRetries (5) attempts and stops at the first non-null result. A
            // failure is logged and retried immediately, with no delay.
            for ( int i = 1; services == null && i <= MaxServiceRetries; i++ ) {
                try {
                    services = await Device.GetServices();
                } catch ( Exception ex ) {
                    // With i = 4, 5 <= 5 gives "Attemps: 4". With i = 5, 6 > 5 gives the abort
                    // text.
                    var message = i + 1 <= MaxServiceRetries ? $"Attemps: {i}" : "Failed too many times, aborting.";
                    Log.Trace( Tag, $"Getting heart rate services failed due to {ex.ToConciseString()}. {message}", null );
                }
            }

            // Cleared before StartUpdates, so the timeout handling below only counts readings from
            // this connection.
            receivedHeartRateUpdateAfterConnecting = false;

            if ( hasFailed( services, "services are null" ) ) {
                return;
            }

            try {
                var heartRateService = services.FirstOrDefault( x => x.Id.Equals( KnownServices.HeartRate.Id ) );
                if ( hasFailed( heartRateService, "heartRateService is null" ) ) {
                    return;
                }

                var characteristics = await heartRateService.GetCharacteristics();
                if ( hasFailed( characteristics, "characteristics are null" ) ) {
                    return;
                }

                var heartRateBodyLocationCharacteristic = characteristics.FirstOrDefault( x => x.Id.Equals( KnownCharacteristics.BodySensorLocation.Id ) );
                if ( heartRateBodyLocationCharacteristic != null ) {
                    var bodyLocation = await heartRateBodyLocationCharacteristic.Read();
                    // The first byte is cast to the enum, and an empty or null read falls back to
                    // Other. If the characteristic is absent, BodyLocation keeps whatever value it
                    // had before.
                    BodyLocation = bodyLocation?.Length > 0 ? ( HeartRateBodyLocation ) bodyLocation[ 0 ] : HeartRateBodyLocation.Other;
                }

                hrDataCharacteristic = characteristics.FirstOrDefault( x => x.Id.Equals( KnownCharacteristics.HeartRateMeasurement.Id ) );
                if ( hasFailed( hrDataCharacteristic,
                    "hrDataCharacteristic is null" ) ) {
                    return;
                }

                // The previous subscription is dropped first, so a reconnect does not deliver each
                // reading twice.
                hrSub?.Dispose();
                // Subscribing before StartUpdates catches early notifications, and these can set
                // the received flag while StartUpdates is still pending.
                hrSub = hrDataCharacteristic.WhenDataChanged.Subscribe( HeartRateDataUpdate );

                try {
                    await hrDataCharacteristic.StartUpdates();
                } catch ( TimeoutException ex ) {
                    if ( !receivedHeartRateUpdateAfterConnecting ) {
                        Log.Error( Tag, $"hrDataCharacteristic.StartUpdates() timed out without receiving a heart rate", ex );
                        return;
                    }

                    Log.Trace( Tag, $"hrDataCharacteristic.StartUpdates() but we received a heart rate", null );
                }

                Initialized = true;
            } catch ( Exception ex ) {
                // Any other exception disconnects with false, whereas hasFailed passes true.
                Device?.Disconnect( false );
                Log.Error( Tag, $"Error in {nameof( HeartRateConnection )}.{nameof( Connected )}(): {ex.ToConciseString()}", null );
            }
        }

        private void HeartRateDataUpdate( byte[] bytes ) {
            // Only byte 1 is read, as an unsigned 8-bit value: {0x00, 0x48} gives 72. Payloads
            // shorter than two bytes are logged and dropped.
            if ( bytes?.Length > 1 ) {
                int hr = bytes[ 1 ];
                // Because lastHeartRate starts at 0, zero readings are dropped until a non-zero
                // value arrives. After that, the first zero passes and the following zeros are
                // dropped. Repeated non-zero values are still emitted.
                if ( lastHeartRate == hr && lastHeartRate == 0 ) {
                    return;
                }

                receivedHeartRateUpdateAfterConnecting = true;
                lastHeartRate = hr;
                Log.Trace( Tag, $"{nameof( HeartRateConnection )}.{nameof( HeartRateDataUpdate )} heart rate value changed. Value: {hr} Device: {Device?.Name}", null );
                whenHeartRateChange.OnNext( hr );
            } else {
                Log.Error( Tag, $"Error in {nameof( HeartRateConnection )}.{nameof( HeartRateDataUpdate )}(), heart rate was not passed in correctly", null );
            }
        }

        /// <summary>
        /// disposedValue makes repeated calls do nothing. The device is disconnected and cleared
        /// before connectedSub is disposed.
        /// </summary>
        protected virtual void Dispose( bool disposing ) {
            if ( !disposedValue ) {
                if ( disposing ) {
                    hrSub?.Dispose();
                    Log.Trace( ConnectionTag, $"Disconnecting device {Device?.Name} in HeartRateConnection on Dispose", null );
                    Device?.Disconnect( false );
                    Device = null;
                    connectedSub?.Dispose();
                    connectedSub = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose() {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// Returns false for a non-null value. For null it disconnects the device, logs the reason
        /// and returns true, so the caller can simply return.
        /// </summary>
        private bool hasFailed( object something, string reason ) {
            if ( something != null ) {
                return false;
            }
            Device?.Disconnect( true );
            Log.Error( Tag, $"Failed to connect in {nameof( HeartRateConnection )}.{nameof( Connected )}(): {reason}", null);
            return true;
        }
    }
}
