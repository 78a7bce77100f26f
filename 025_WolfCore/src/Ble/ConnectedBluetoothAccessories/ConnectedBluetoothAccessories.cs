/*
 * Keeps a count, from 0 to 2, of the connected headphone and heart-rate accessories and publishes
 * each change to subscribers. The constructor reads both helpers for the starting count, then
 * subscribes to each helper's connection stream. Every connection event recomputes the count and
 * assigns it to DeviceCount. Disposing releases both subscriptions.
 */
using System;
using System.Reactive.Subjects;
using Shire.Core.Ble;
using Shire.Core.Ble.Headphone;
using Pelrenia.Core.HeartRate;
using Pelrenia.Core.Util;
using Shire.Core.Ble.HeartRate;

namespace Wolf.Core.Ble.ConnectedBluetoothAccessories
{
    public class ConnectedBluetoothAccessories : IConnectedBluetoothAccessories
    {
        protected bool isDisposed = false;
        private int _deviceCount;
        public IObservable<int> WhenDeviceCountChanged => _whenDeviceCountChanged;
        private readonly Subject<int> _whenDeviceCountChanged = new Subject<int>();

        public int DeviceCount
        {
            get { return _deviceCount; }
            set
            {
                // Equal values are dropped, so an event that leaves the total unchanged emits
                // nothing; e.g. a heart-rate event while the count stays at 1 sends no value.
                if (value == _deviceCount) return;
                _deviceCount = value;
                _whenDeviceCountChanged.OnNext(_deviceCount);
            }
        }

        private readonly HeadphoneConnectionHelperBase headphoneConnectionHelper;
        private readonly IHeartRateHelper heartRateConnectionHelper;
        private readonly IDisposable headphoneConnectionChangedSub;
        private readonly IDisposable heartRateConnectionChangedSub;


        public ConnectedBluetoothAccessories(Services.IHeartRateService heartRateService, HeadphoneConnectionHelperBase headphoneConnectionHelper)
        {

            this.headphoneConnectionHelper = headphoneConnectionHelper;
            this.heartRateConnectionHelper = heartRateService.HeartRate;
            // The field is set directly rather than through DeviceCount, so no value is emitted at
            // construction and subscribers see only later changes.
            _deviceCount = CountConnectedDevices();
            this.headphoneConnectionChangedSub = headphoneConnectionHelper.OnConnected.SubscribeWithErrorLogging(HandleHeadphoneConnectionStateChanged);
            this.heartRateConnectionChangedSub = heartRateService.HeartRate.WhenConnectionChanged.SubscribeWithErrorLogging(HandleHRMConnectionStateChanged);
        }

        /// <summary>
        /// Takes the headphone state from the event value rather than querying the helper, and
        /// combines it with the current heart-rate state; e.g. isConnected true with the monitor
        /// disconnected gives 1.
        /// </summary>
        private void HandleHeadphoneConnectionStateChanged(bool isConnected)
        {
            var count = 0;
            count += isConnected ? 1 : 0;
            count += heartRateConnectionHelper.IsConnected ? 1 : 0;
            this.DeviceCount = count;
        }

        /// <summary>
        /// The event value is ignored and both helpers are re-read.
        /// </summary>
        private void HandleHRMConnectionStateChanged(bool _)
        {
            this.DeviceCount = CountConnectedDevices();
        }

        private int CountConnectedDevices()
        {
            var count = 0;
            count += headphoneConnectionHelper.IsConnected() ? 1 : 0;
            count += heartRateConnectionHelper.IsConnected ? 1 : 0;
            return count;
        }

        /// <summary>
        /// The isDisposed guard turns repeated calls into no-ops; the subscriptions are released
        /// only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;
            if (disposing)
            {
                headphoneConnectionChangedSub.Dispose();
                heartRateConnectionChangedSub.Dispose();
            }
            isDisposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
