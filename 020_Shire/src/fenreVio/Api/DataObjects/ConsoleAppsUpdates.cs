/*
 * Fetches app update information for a console and formats it as text for logs. Get asks
 * api.Service for a ConsoleAppsUpdates by software number. GetAppUpdate and ListAppUpdates ask the
 * gateway service, and DetermineAppUpdate asks the IJalneRexUpdatesApi gateway using a user key.
 * Each call runs in DefaultPolicy and catches nothing, so failures left after the policy reach the
 * caller. The nested InfoContainer, AppsContainer and AppUpdate types mirror the returned data,
 * and their ToString overrides build the nested text that the outer ToString prints.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using fenreVio.Api.Gateway;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using fenreVio.Logger;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class ConsoleAppsUpdates : WebDataObject
    {
        public string Id { get; set; }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime LastUpdated { get; set; } = DateTime.MinValue;

        public InfoContainer Info { get; set; }

        public List<int> SoftwareNumbers { get; set; }

        public class InfoContainer
        {
            public AppsContainer Apps { get; set; }

            public override string ToString()
            {
                return $"Apps: {Apps}" ?? "Apps were null";
            }
        }

        public class AppsContainer
        {
            public List<AppUpdate> Updates { get; set; }
            /// <summary>
            /// The header has no line break, so the first entry shares its line. Two updates give
            /// "Updates: Update 0: ..." followed by a line "Update 1: ...", with counting starting
            /// at 0.
            /// </summary>
            public override string ToString()
            {
                var builder = new StringBuilder("Updates: ");
                var count = 0;
                if (Updates != null)
                {
                    foreach (var update in Updates)
                    {
                        builder.AppendLine($"Update {count}: {update}");
                        count++;
                    }
                }
                else
                {
                    builder.AppendLine("AppsContainer: Updates were null");
                }

                return builder.ToString();
            }
        }

        public class AppUpdate
        {
            public string Name { get; set; }
            public string Fqn { get; set; }
            public string Url { get; set; }
            public string Version { get; set; }
            public override string ToString()
            {
                return $"AppUpdate: Name: {Name}, Fqn: {Fqn}, Version: {Version}, Url: {Url}";
            }
        }

        public static async Task<ConsoleAppsUpdates> Get(IFenrevioApiService api, int softwareNumber)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var updates = await api.Service.GetConsoleAppsUpdates(softwareNumber);

                return updates;
            });

            return result;
        }

        public static async Task<AppUpdate> GetAppUpdate(IFenrevioApiService api, string id)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var appUpdate = await api.GatewayService.GatewayGetAppUpdate(id);

                return appUpdate;
            });

            return result;
        }

        public static async Task<InfoContainer> DetermineAppUpdate(IFenrevioApiService api, string ldUserKey)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                // ldUserKey is the only input, and the gateway returns an InfoContainer directly
                // rather than a full ConsoleAppsUpdates.
                var updates = await api.GetGatewayService<IJalneRexUpdatesApi>().GatewayDetermineAppUpdate(ldUserKey);

                return updates;
            });

            return result;
        }

        public static async Task<List<AppUpdate>> ListAppUpdates(IFenrevioApiService api)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var updates = await api.GatewayService.GatewayListAppUpdates();

                return updates;
            });
            
            return result;
        }

        /// <summary>
        /// Produces one line each for Id, Info, SoftwareNumbers and LastUpdated. The
        /// SoftwareNumbers line is left out when the list is null, and [12, 34] prints as "12,34".
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder("Id: " + Id + "\n");
            builder.AppendLine($"Info: {Info}");
            if (SoftwareNumbers != null)
            {
                builder.AppendLine("SoftwareNumbers: " + string.Join(",", SoftwareNumbers));
            }
            builder.AppendLine($"Last Updated: {LastUpdated}");
            return builder.ToString();
        }
    }
}
