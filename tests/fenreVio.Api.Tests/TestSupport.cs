using System;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Environments;
using fenreVio.Api.Util;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xunit;

// The tests switch the process-wide connectivity state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace fenreVio.Api.Tests
{
    static class TestSupport
    {
        public const string ClientId = "wolf-console";
        public const string ClientSecret = "wolf-console-secret";

        /// <summary>
        /// The app's own way to a local server: an environment pointed at it by ConfigureViperSettings
        /// (its API endpoints and its gateway).
        /// </summary>
        public static IFenrevioEnvironment Environment(string url) => new LocalEnvironment(url);

        class LocalEnvironment : FenrevioTestEnvironment
        {
            public LocalEnvironment(string url) : base(TestSupport.ClientId, TestSupport.ClientSecret)
            {
                ConfigureViperSettings(url);
            }
        }

        public static FenrevioApiService NewService(string url)
            => new FenrevioApiService(new BlobCacheService(new InMemoryBlobCache(), new InMemoryBlobCache()), Environment(url),
                new AuthenticatedHttpClientHandlerFactory(), gzipPostData: true, isDebug: false);

        /// <summary>Runs the action with the device reported offline.</summary>
        public static async Task Offline(Func<Task> action)
        {
            var online = CrossConnectivity.Current;
            CrossConnectivity.Current = new FixedConnectivity();
            try
            {
                await action();
            }
            finally
            {
                CrossConnectivity.Current = online;
            }
        }

        class FixedConnectivity : IConnectivity
        {
            public bool IsConnected => false;
            public Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000) => Task.FromResult(false);
            public event ConnectivityChangedEventHandler ConnectivityChanged { add { } remove { } }
            public void Dispose() { }
        }
    }
}
