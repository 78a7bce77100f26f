// Stands in for Plugin.Connectivity's abstractions: the network state the app reads and its change event.
using System;
using System.Threading.Tasks;

namespace Plugin.Connectivity.Abstractions
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity : IDisposable
    {
        bool IsConnected { get; }

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
