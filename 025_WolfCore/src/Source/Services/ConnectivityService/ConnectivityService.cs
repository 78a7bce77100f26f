using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Shire.Core.Source.Services.ConnectivityService;
using Xamarin.Essentials;

namespace Wolf.Core.Source.Services.ConnectivityService
{
    public class ConnectivityService : IConnectivityService
    {
        private const string TestUrl = "https://www.connectivity-check.example";
        /// <summary>
        /// The getter checks again on every read. Only the Internet state makes a real HTTP
        /// request, run on the thread pool, to tell working data from a link with no data. All
        /// other states resolve at once from the reported network access.
        /// </summary>
        public Task<ConnectivityStatus> Status
        {
            get
            {
                switch (Connectivity.NetworkAccess)
                {
                    case NetworkAccess.Internet:
                        return Task.Run(async () =>
                        {
                            bool canMakeRequest = await CanMakeNetworkRequest();
                            return canMakeRequest ? ConnectivityStatus.Connected : ConnectivityStatus.ConnectedNoData;
                        });
                    case NetworkAccess.Local:
                        return Task.FromResult(ConnectivityStatus.ConnectedLocalOnly);
                    case NetworkAccess.ConstrainedInternet:
                        return Task.FromResult(ConnectivityStatus.ConnectedConstrained);
                    case NetworkAccess.None:
                        return Task.FromResult(ConnectivityStatus.Disconnected);
                    default:
                        return Task.FromResult(ConnectivityStatus.Unknown);
                }
            }
        }

        /// <summary>
        /// A new client is made for each check. Any exception, such as a DNS failure or timeout,
        /// and any non-success status code give false, and false maps to ConnectedNoData.
        /// </summary>
        private static async Task<bool> CanMakeNetworkRequest()
        {
            try
            {
                using (var client = new HttpClient())
                using (var response = await client.GetAsync(TestUrl))
                {
                    return response.IsSuccessStatusCode;
                }
            } catch {
                return false;
            }
        }
    }
}
