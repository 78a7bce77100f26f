// Stands in for Xamarin.Essentials' Connectivity: the machine's network state through System.Net (as the
// Plugin.Connectivity stand-in: online while some network interface is up).
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces()
                        .Any(n => n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown)
                        ? NetworkAccess.Internet
                        : NetworkAccess.None;
                }
                catch (NetworkInformationException)
                {
                    return NetworkAccess.Unknown;
                }
            }
        }
    }
}
