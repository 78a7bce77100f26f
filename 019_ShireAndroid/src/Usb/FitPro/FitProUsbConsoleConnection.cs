using System;
using System.Threading.Tasks;
using Android.Hardware.Usb;
using Pelrenia.Core.Connection;
using Shire.Android.Usb.Connection;
using Shire.Core.FitPro.Connection;

namespace Shire.Android.Usb.FitPro
{
    /// <summary>
    /// Byte link to the console over a claimed USB device: writes to the interface's out endpoint
    /// and reads replies from its in endpoint. It is initialized while the device is connected.
    /// </summary>
    public class FitProUsbConsoleConnection : RetryingConnection, FenreVioProConnection, FenreVioProUsbConnection
    {
        private const int TransferTimeoutMs = 1000;
        private readonly IAndroidUsbDevice device;
        private readonly IDisposable connectionStateSub;
        private UsbEndpoint endpointIn;
        private UsbEndpoint endpointOut;

        public FitProUsbConsoleConnection(IAndroidUsbDevice device) : base("Usb")
        {
            this.device = device;
            if (device == null)
            {
                return;
            }

            connectionStateSub = device.WhenConnectionStateChanged.Subscribe(OnConnectionStateChanged);
            if (device.IsConnected)
            {
                OnConnectionStateChanged(true);
            }
        }

        private void OnConnectionStateChanged(bool connected)
        {
            endpointIn = endpointOut = null;
            var usbInterface = device.UsbInterface;
            if (connected && usbInterface != null)
            {
                for (var i = 0; i < usbInterface.EndpointCount; i++)
                {
                    var endpoint = usbInterface.GetEndpoint(i);
                    if (endpoint?.Direction == UsbAddressing.In)
                    {
                        endpointIn = endpointIn ?? endpoint;
                    }
                    else if (endpoint != null)
                    {
                        endpointOut = endpointOut ?? endpoint;
                    }
                }
            }

            Initialized = connected && endpointIn != null && endpointOut != null;
            // What was queued for a device that has left the bus is not sent to the one that comes next (the board back
            // from a reset: a reset queued behind unanswered reads would reset it again); packets queued while it was
            // away are sent once it is back.
            if (!connected)
                ClearPendingWrites();
            CheckQueue(0);
        }

        protected override bool ShouldCheckQueue => device?.IsConnected == true && device.UsbConnection != null;

        protected override Task<int> DoBulkWriteAsync(byte[] buffer) =>
            Task.Run(() => Transfer(endpointOut, buffer));

        protected override async Task<bool> DoWriteAsync(byte[] bytes) =>
            await Task.Run(() => Transfer(endpointOut, bytes)) == bytes.Length;

        protected override Task<int> DoBulkReadAsync(byte[] buffer) =>
            Task.Run(() => Transfer(endpointIn, buffer));

        protected override Task DoReadAsync(byte[] replyData) =>
            Task.Run(() => Transfer(endpointIn, replyData));

        private int Transfer(UsbEndpoint endpoint, byte[] buffer)
        {
            var usbConnection = device?.UsbConnection;
            if (usbConnection == null || endpoint == null)
            {
                return -1;
            }

            return usbConnection.BulkTransfer(endpoint, buffer, buffer.Length, TransferTimeoutMs);
        }

        /// <summary>
        /// Drains whatever the board has left in its in endpoint.
        /// </summary>
        public Task ClearBuffer() => Task.Run(() =>
        {
            var buffer = new byte[64];
            while (Transfer(endpointIn, buffer) > 0)
            {
            }
        });

        public override Task<bool> Disconnect()
        {
            device?.Disconnect();
            return Task.FromResult(true);
        }

        public override void Dispose()
        {
            connectionStateSub?.Dispose();
        }
    }
}
