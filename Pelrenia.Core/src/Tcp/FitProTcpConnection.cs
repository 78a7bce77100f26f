/*
 * Talks to a console over TCP at an address read from the device's advertisement records. The
 * constructor parses and validates "ip" or "ip:port", using port 34567 when none is given. It then
 * connects in the background with retries; once connected it sets Initialized and starts a read
 * loop. The loop splits the incoming stream into frames and pushes each payload to
 * whenValueUpdated. SendBytes wraps each payload in the same three-byte header, two fixed bytes
 * followed by a length byte. A failed send disconnects both the device and the socket.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Org.BouncyCastle.Utilities.Net;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Connection;
using fenreVio.Logger;
using System.Text;
using System.Threading;

namespace Pelrenia.Core.Tcp
{
    public class FitProTcpConnection : BaseConnection, IDeviceConnection, IDisposable
    {
        private const string Tag = "TcpConnection";
        private TcpClient tcpClient;
        private readonly IBleDevice device;
        private readonly string ipAddress;
        private readonly int port;

        /// <summary>
        /// Returns before any connection exists. It throws ArgumentException when the address
        /// record is missing or invalid.
        /// </summary>
        public FitProTcpConnection(IBleDevice device)
        {
            this.device = device;

            // The device address is carried as UTF-8 text in the DeviceAddress advertisement
            // record; the one added last is the address entered latest.
            var addressRecord = device.AdvertisementRecords.LastOrDefault(r => r.Type == AdvertisementRecordType.DeviceAddress);

            if(addressRecord == null)
            {
                throw new ArgumentException("The device has no address record");
            }

            // The whole record payload is decoded as the address text.
            string address = System.Text.Encoding.UTF8.GetString(addressRecord.Data, 0, addressRecord.Data.Length);

            string errorMessage = IsAddressValid(address);

            // IsAddressValid signals success with an empty string, so any other text is the error
            // to report.
            if(errorMessage != "")
            {
                throw new ArgumentException("Invalid device address. $" + errorMessage);
            }

            if(address.Contains(":"))
            {
                var components = address.Split(':');

                this.ipAddress = components[0];
                this.port = int.Parse(components[1]);
            }
            else
            {
                this.ipAddress = address;
                this.port = 34567;
            }

            tcpClient = new TcpClient();

            // The connection is started without waiting for it, so the constructor never blocks on
            // the network.
            Task.Run(async () => await DoConnection());
        }

        public static string IsAddressValid(string addr)
        {
            // ipv4
            if(addr.Contains(":"))
            {
                string[] components = addr.Split(':');

                if(components.Length != 2)
                {
                    return "Must be address:port";
                }

                ushort port;

                if(ushort.TryParse(components[1], out port) == false)
                {
                    return "Invalid port number";
                }

                bool validIp = IPAddress.IsValid(components[0]);

                if(validIp == false)
                {
                    return "Invalid IP address";
                }
            }
            else
            {
                bool validIp = IPAddress.IsValid(addr);

                if(validIp == false)
                {
                    return "Invalid IP address";
                }
            }

            return "";
        }

        /// <summary>
        /// The length of time to wait on a read operation before timing out
        /// </summary>
        public TimeSpan Timeout
        {
            get { return TimeSpan.FromMilliseconds(500); }
        }

        /// <summary>
        /// Serializes SendBytes so that frames from concurrent callers do not interleave on the
        /// stream.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Renders bytes as two-digit hex values joined by dashes; for example {0x01, 0xAB} gives
        /// "01-AB", and an empty array gives "".
        /// </summary>
        private string FormatBytes(byte[] bytes)
        {
            string formattedString = "";

            for(int i = 0; i < bytes.Length; i++)
            {
                formattedString += $"{bytes[i]:X2}";

                if(i < bytes.Length - 1)
                    formattedString += "-";
            }

            return formattedString;
        }

        /// <summary>
        /// Writes synchronously while holding the lock and returns a completed task whether or not
        /// the write succeeded.
        /// </summary>
        public Task SendBytes(byte[] bytes)
        {
            lock(lockObject)
            {
                Log.Trace(Tag, "SendBytes: " + FormatBytes(bytes));

                byte[] packet = new byte[bytes.Length + 3];

                // from FitDevKit
                packet[0] = 190;
                packet[1] = 206;
                // The payload length sits in this single byte. DoReadLoop reads the same position
                // to size its payload read.
                packet[2] = (byte)bytes.Length;

                Array.Copy(bytes, 0, packet, 3, bytes.Length);

                Log.Trace(Tag, "TCP Message: " + FormatBytes(packet));

                try
                {
                    // Before the connection completes, GetStream throws InvalidOperationException,
                    // which lands in the catch below like any other write failure.
                    tcpClient.GetStream().Write(packet, 0, packet.Length);
                    tcpClient.GetStream().Flush();
                }
                catch(Exception e)
                {
                    Log.Trace(Tag, "Failed to send bytes via TCP/IP: #" + e.Message);


                    // On any send failure the device is disconnected and the socket shut down. The
                    // caller is not told, because the returned task still completes normally.
                    device.Disconnect(true);
                    tcpClient?.Client?.Disconnect(true);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The delay argument is ignored; this behaves exactly like SendBytes.
        /// </summary>
        public async Task SendBytesWithReadDelay(byte[] bytes, TimeSpan delay)
        {
            await SendBytes(bytes);
        }

        /// <summary>
        /// Shuts the socket down first, then returns the device's own disconnect result.
        /// </summary>
        public Task<bool> Disconnect()
        {
            tcpClient?.Client?.Disconnect(true);
            return device.Disconnect();
        }

        /// <summary>
        /// Does nothing, because incoming data is delivered only by the read loop.
        /// </summary>
        public Task ReadBytesWithDelay(TimeSpan delay)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Makes up to 10 connection attempts and waits 5 s after each SocketException, so giving
        /// up takes at least 50 s. Other exception types are not caught here.
        /// </summary>
        private async Task DoConnection()
        {
            bool connected = false;

            const int reconnectAttempts = 10;

            for(int attemptsRemaining = reconnectAttempts; attemptsRemaining > 0; attemptsRemaining--)
            {
                try
                {
                    await tcpClient.ConnectAsync(ipAddress, port);
                    connected = true;
                    break;
                }
                catch(SocketException se)
                {
                    Log.Trace(Tag, "TCP console connection failed: " + se.Message);

                    await Task.Delay(5000);
                }
            }

            // When every attempt fails, Initialized is never set and no read loop starts.
            if(connected)
            {
                // pause to let things settle
                await Task.Delay(3000);

                // Initialized is set only after the 3 s pause, so callers waiting on it do not
                // send before then.
                Initialized = true;

                // The loop runs on its own task and is not awaited, so DoConnection finishes once
                // the loop is started.
                Task.Run(DoReadLoop);
            }
        }

        /// <summary>
        /// Runs until the stream ends or an IOException or InvalidOperationException occurs. It
        /// then exits without reporting a disconnect.
        /// </summary>
        private void DoReadLoop()
        {
            byte[] header = new byte[3];
            byte[] bytes = new byte[20];

            while(true)
            {
                try
                {
                    // Reads the three-byte frame header, then as many payload bytes as its length
                    // byte gives. A connection closed by the console ends the loop.
                    if(!ReadFully(header))
                        break;

                    // The payload size comes from the third header byte, 0–255; the first two
                    // header bytes are not checked. For example, header BE-CE-04 leads to a read
                    // of 4 payload bytes.
                    bytes = new byte[header[2]];
                    if(!ReadFully(bytes))
                        break;

                    // A zero-length frame is consumed but not published.
                    if(bytes.Length > 0)
                    {
                        Log.Trace(Tag, "Received bytes: " + FormatBytes(bytes));

                        // Each frame's payload is published as one value.
                        whenValueUpdated.OnNext(bytes);
                    }
                }
                catch(Exception e) when (e is System.IO.IOException || e is InvalidOperationException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than requested, so the loop keeps reading until the
        /// buffer is full. It returns false as soon as Read returns 0, which marks the end of the
        /// stream. An empty buffer returns true at once.
        /// </summary>
        private bool ReadFully(byte[] buffer)
        {
            for(int total = 0, read; total < buffer.Length; total += read)
            {
                read = tcpClient.GetStream().Read(buffer, total, buffer.Length - total);
                if(read == 0)
                    return false;
            }
            return true;
        }

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Disposes the client once and nulls the field; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(!disposedValue)
            {
                if(disposing)
                {
                    tcpClient?.Dispose();
                    tcpClient = null;
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
    }
}
