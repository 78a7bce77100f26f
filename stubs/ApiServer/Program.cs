// Stand-in of the product's web API, and of the helpdesk (tickets), video (OAuth token, sources) and
// country (GeoIP) services the app calls: a small working server on 127.0.0.1 whose data come from
// the seed file it ships (seed.json) and from the requests it is sent.
//   dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5000 [--seed path] [--token-expires-in seconds]
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ApiServer
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var app = ApiServerHost.Create(args);
            await app.RunAsync();
        }
    }

    public static class ApiServerHost
    {
        /// <summary>Builds the server; --urls must name a 127.0.0.1 address (port 0 takes a free one).</summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5000";
            foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                if (new Uri(url.Replace("*", "x").Replace("+", "x")).Host != "127.0.0.1")
                    throw new ArgumentException($"the server binds to 127.0.0.1 only, not {url}");
            }
            builder.WebHost.UseUrls(urls);
            // Quiet by default (tests start it in-process); --Logging:LogLevel:Default Information shows requests.
            if (builder.Configuration["Logging:LogLevel:Default"] == null)
                builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.AddRequestDecompression();

            var store = Store.Load(builder.Configuration["seed"], builder.Configuration["token-expires-in"]);
            builder.Services.AddSingleton(store);

            var app = builder.Build();
            app.UseRequestDecompression();
            Routes.Map(app, store);
            Maps.Map(app, store);
            return app;
        }

        /// <summary>The address the started server listens on (with the port chosen for port 0).</summary>
        public static string Address(WebApplication app)
            => app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
    }
}
