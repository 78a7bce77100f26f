using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace fenreVio.Api.Tests
{
    /// <summary>Starts the stand-in web API in-process on a free 127.0.0.1 port for the tests of a class.</summary>
    public class ApiServerFixture : IAsyncLifetime
    {
        WebApplication app;

        public string Url { get; private set; }

        /// <summary>The server's data, as requests changed it.</summary>
        public ApiServer.Store Store => (ApiServer.Store)app.Services.GetService(typeof(ApiServer.Store));

        public async Task InitializeAsync()
        {
            app = ApiServer.ApiServerHost.Create(new[] { "--urls", "http://127.0.0.1:0" });
            await app.StartAsync();
            Url = ApiServer.ApiServerHost.Address(app).TrimEnd('/') + "/";
        }

        public async Task DisposeAsync()
        {
            await app.StopAsync(new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5)).Token);
            await app.DisposeAsync();
        }
    }
}
