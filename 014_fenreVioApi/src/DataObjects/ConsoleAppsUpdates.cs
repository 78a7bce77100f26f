/*
 * Describes app update information for one software number, fetched in a single call through
 * WebDataObject.DefaultPolicy without caching. The JSON nests info, then apps, then updates, so
 * each AppUpdate is reached through Info.Apps.Updates. The nested classes exist only to mirror
 * that shape for Newtonsoft.Json.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class ConsoleAppsUpdates : WebDataObject
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("info")]
        public InfoContainer Info { get; set; }

        [JsonProperty("sn")]
        public List<int> SoftwareNumbers { get; set; }

        /// <summary>
        /// Converted by Util.UnixTimeConverter rather than the default date handling.
        /// </summary>
        [JsonProperty("lastUpdated")]
        [JsonConverter(typeof(Util.UnixTimeConverter))]
        public System.DateTime LastUpdated { get; set; }

        public static async Task<ConsoleAppsUpdates> Get(IFenrevioApiService api, int softwareNumber)
        {
            return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.GetConsoleAppsUpdates(softwareNumber));
        }

        /// <summary>
        /// Newtonsoft.Json leaves a property null when its field is missing from the JSON, so
        /// callers walking Info.Apps.Updates should check each level.
        /// </summary>
        public class InfoContainer
        {
            [JsonProperty("apps")]
            public AppsContainer Apps { get; set;}
        }

        public class AppsContainer
        {
            [JsonProperty("updates")]
            public List<AppUpdate> Updates { get; set;}
        }

        public class AppUpdate
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("fqn")]
            public string Fqn { get; set; }

            [JsonProperty("url")]
            public string Url { get; set; }

            [JsonProperty("version")]
            public string Version { get; set; }
        }
    }
}
