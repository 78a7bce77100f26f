// Stands in for Plugin.Connectivity's CrossConnectivity: the machine's network state through System.Net.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static IConnectivity current;

        /// <summary>The platform implementation; a test may set its own.</summary>
        public static IConnectivity Current
        {
            get => current ?? (current = new ConnectivityImplementation());
            set => current = value;
        }
    }

    public class ConnectivityImplementation : IConnectivity
    {
        bool lastConnected;
        bool? set;

        public ConnectivityImplementation()
        {
            lastConnected = IsConnected;
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }

        /// <summary>Connected while some network interface is up (loopback reports its state as unknown).</summary>
        public bool IsConnected
        {
            get
            {
                if (set.HasValue)
                    return set.Value;
                try
                {
                    // Unlike the plugin on Android, which asks the system's connectivity service
                    // about the active network, this stub counts every interface that is up or in
                    // an unknown state, so a machine with only a loopback interface still reports
                    // connected.
                    var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown).ToList();
                    return up.Count > 0;
                }
                catch (NetworkInformationException)
                {
                    return false;
                }
            }
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        /// <summary>The device's network lost (false) or back (true), as the host's `network off|on` plays it: the state
        /// reported from then on, told as a change.</summary>
        public void Set(bool connected)
        {
            set = connected;
            OnNetworkAvailabilityChanged(this, null);
        }

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri))
            {
                host = uri.Host;
                if (!uri.IsDefaultPort || port == 80)
                    port = uri.Port;
            }
            try
            {
                using (var client = new TcpClient())
                {
                    var connect = client.ConnectAsync(host, port);
                    var done = await Task.WhenAny(connect, Task.Delay(msTimeout)).ConfigureAwait(false);
                    return done == connect && !connect.IsFaulted && client.Connected;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            var connected = IsConnected;
            if (connected == lastConnected)
                return;
            lastConnected = connected;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
        }

        public void Dispose()
        {
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
        }
    }
}
