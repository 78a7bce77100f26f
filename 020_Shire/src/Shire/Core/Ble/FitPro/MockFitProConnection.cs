/*
 * Wearable connection with no device behind it. It is initialized from construction and reports a
 * fixed battery level of 100. Its send and dispose members do nothing, and Disconnect always
 * reports success.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.FitPro.Connection;
using Pelrenia.Core.Connection;

namespace Shire.Core.Ble.FitPro
{
    public class MockFitProConnection : BaseConnection, FenreVioProWearableConnection
    {
        public MockFitProConnection()
        {
            this.Initialized = true;
        }

        public async Task<bool> Disconnect()
        {
            return true;
        }

        public async Task<int> GetBatteryLevel()
        {
            return 100;
        }

        public async Task SendBytes(byte[] bytes)
        {
        }

        public void Dispose()
        {
        }


        public async Task SendBytesWithReadDelay(byte[] bytes, TimeSpan delay)
        {
        }
    }
}
