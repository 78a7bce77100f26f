/*
 * Opens a TCP link to a console at an address read from a device's advertisement records, and
 * frames the bytes sent to it and received from it. The constructor parses "host" or "host:port"
 * and starts DoConnection in the background, then returns before the socket is connected.
 * DoConnection retries the connect, waits three seconds, sets Initialized and starts DoReadLoop.
 * SendBytes prefixes each payload with two fixed bytes and a length byte. DoReadLoop reads the
 * same three-byte header and publishes each payload through whenValueUpdated.
 */
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Scan;
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using fenreVio.Logger;
using Org.BouncyCastle.Utilities.Net;
using Shire.Core.FitPro.Connection;

namespace Shire.Core.Tcp
{
    public class FitProTcpConnection : BaseConnection, IDisposable, FenreVioProConnection
    {
        private IDevice device;
        private TcpClient tcpClient;
        private string addressString;
        private string ipAddress;
        private int port;
        /// <summary>
        /// Held by SendBytes so that frames from concurrent callers are written whole, one after
        /// another.
        /// </summary>
        private object lockObject = new object();

        public FitProTcpConnection(IDevice device)
        {
            this.device = device;

            // Takes the first DeviceAddress record. Its bytes are decoded as UTF-8 text in the
            // form "host" or "host:port", and a missing record aborts construction.
            AdvertisementRecord addressRecord = device.AdvertisementRecords.Where(record => record.Type == AdvertisementRecordType.DeviceAddress).FirstOrDefault();
            if (addressRecord == null)
            {
                throw new ArgumentException("The device has no address record");
            }

            addressString = Encoding.UTF8.GetString(addressRecord.Data, 0, addressRecord.Data.Length);
            // IsAddressValid returns an empty string when the address passes and a reason
            // otherwise, so any other value throws here.
            string isValid = IsAddressValid(addressString);
            if (isValid != "")
            {
                throw new ArgumentException("Invalid device address. $" + isValid);
            }

            // Validation has already guaranteed exactly two parts and a port that parses as a
            // ushort, so int.Parse cannot fail here.
            if (addressString.Contains(":"))
            {
                // We have an address with the port specified
                string[] split = addressString.Split(':');
                ipAddress = split[0];
                port = int.Parse(split[1]);
            }
            else
            {
                ipAddress = addressString;
                // The default port when the record names none.
                port = 34567;
            }

            tcpClient = new TcpClient();
            Task.Run(async () => await DoConnection());
        }

        /// <summary>
        /// Returns "" for a valid address, else a short reason. With a colon, the text must split
        /// into exactly two parts, the port must fit 0–65535 and the host must pass
        /// IPAddress.IsValid. Any address with more than one colon returns "Must be address:port".
        /// </summary>
        public static string IsAddressValid(string addr)
        {
            if (addr.Contains(":"))
            {
                string[] split = addr.Split(':');
                if (split.Length != 2)
                {
                    return "Must be address:port";
                }
                ushort port;
                if (!UInt16.TryParse(split[1], out port))
                {
                    return "Invalid port number";
                }

                if (!IPAddress.IsValid(split[0]))
                {
                    return "Invalid IP address";
                }
            }
            else
            {
                if (!IPAddress.IsValid(addr))
                {
                    return "Invalid IP address";
                }
            }

            return "";
        }

        /// <summary>
        /// Renders bytes as dash-separated hex, e.g. {0x01, 0xAB} gives "01-AB"; an empty array
        /// gives "".
        /// </summary>
        private string FormatBytes(byte[] bytes)
        {
            string buff = "";
            for (int i = 0; i < bytes.Length; ++i)
            {
                buff += string.Format("{0:X2}", bytes[i]);
                if (i < bytes.Length - 1)
                {
                    buff += "-";
                }
            }

            return buff;
        }

        /// <summary>
        /// Sends the bytes to the treadmill
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public async Task SendBytes(byte[] bytes)
        {
            lock (lockObject)
            {
                Log.Trace("FitPro", "SendBytes: " + FormatBytes(bytes));

                // Frame layout is marker, marker, length, payload; {0x10, 0x20} becomes
                // BE-CE-02-10-20. The length cast keeps only the low eight bits, so payloads must
                // be at most 255 bytes for the header to match.
                byte[] message = new byte[bytes.Length + 3];
                message[0] = 0xBE;      // Magic numbers for RS-232 TCP/IP commands
                message[1] = 0xCE;
                message[2] = (byte)bytes.Length;
                Array.Copy(bytes, 0, message, 3, bytes.Length);
                Log.Trace("FitPro", "TCP Message: " + FormatBytes(message));

                try
                {
                    // Runs synchronously under the lock, since the method contains no await.
                    tcpClient.GetStream().Write(message, 0, message.Length);
                    tcpClient.GetStream().Flush();
                }
                catch (Exception ex)
                {
                    Log.Trace("Connection", "Failed to send bytes via TCP/IP: #" + ex.Message);
                    // A failed write disconnects both the device and the socket.
                    device.Disconnect(true);
                    tcpClient.Client.Disconnect(true);
                }
            }
        }

        /// <summary>
        /// The delay is ignored; this behaves exactly like SendBytes.
        /// </summary>
        public async Task SendBytesWithReadDelay(byte[] bytes, TimeSpan delay)
        {
            // There no wait on such a fast read process
            await SendBytes(bytes);
        }

        /// <summary>
        /// Disconnects the TCP/IP socket
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Disconnect()
        {
            // Always reports true.
            tcpClient.Client.Disconnect(true);
            return true;
        }

        /// <summary>
        /// Task to execute connection to the device
        /// </summary>
        /// <returns></returns>
        private async Task DoConnection()
        {
            bool isConnected = false;
            // Up to ten attempts with five seconds after each SocketException, so roughly fifty
            // seconds of waits before giving up. Other exception types end the task immediately.
            int attemptsRemaining = 10;

            while (attemptsRemaining > 0)
            {
                try
                {
                    await tcpClient.ConnectAsync(ipAddress, port);
                    isConnected = true;
                    break;
                }
                catch (SocketException ex)
                {
                    Log.Trace("FitPro", "TCP console connection failed: " + ex.Message);
                    await Task.Delay(5000);
                }

                --attemptsRemaining;
            }

            if (isConnected)
            {
                // It takes several seconds for the treadmill to be ready to start accepting commands once a TCP connection is made
                await Task.Delay(3000);

                // Stays false if every attempt fails, in which case no read loop is started.
                Initialized = true;

                // Now start a separate thread to listen for data from the treadmill
                Task.Run(() => DoReadLoop());
            }
        }

        /// <summary>
        /// Method to handle the read loop coming from the TCP/IP treadmill
        /// </summary>
        void DoReadLoop()
        {
            // Each pass reads a 3-byte header, then the number of bytes given by its length byte,
            // and publishes that payload. The loop ends on IOException or when the console closes
            // the connection; any other exception ends the task.
            byte[] headerBuff = new byte[3];
            byte[] data = new byte[20];

            while (true)
            {
                try
                {
                    // False means the stream ended, because Read returned 0.
                    if (!ReadFully(headerBuff, 3))
                    {
                        break;
                    }
                    // The payload length comes from the third header byte. The two marker bytes
                    // are not checked.
                    var msgLen = headerBuff[2];

                    data = new byte[msgLen];
                    // A zero-length payload reads nothing, and the m > 0 check then skips
                    // publishing it.
                    if (!ReadFully(data, msgLen))
                    {
                        break;
                    }
                    int m = msgLen;
                    if (m > 0)
                    {
                        byte[] data2 = new byte[m];
                        System.Array.Copy(data, data2, m);
                        Log.Trace("FitPro", "Received bytes: " + FormatBytes(data2));

                        // Update the values
                        whenValueUpdated.OnNext(data2);
                    }
                }
                catch (IOException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Read may return fewer bytes than asked for, so this loops until count bytes are in buff.
        /// It returns false as soon as Read returns 0; a count of 0 returns true at once.
        /// </summary>
        private bool ReadFully(byte[] buff, int count)
        {
            int total = 0;
            while (total < count)
            {
                int r = tcpClient.GetStream().Read(buff, total, count - total);
                if (r == 0)
                {
                    return false;
                }
                total += r;
            }
            return true;
        }

        #region IDisposable Support
        bool disposedValue = false;

        /// <summary>
        /// Only the TcpClient is released, and repeat calls do nothing because disposedValue is
        /// already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    tcpClient?.Dispose();
                    tcpClient = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion IDisposable Support

    }
}
