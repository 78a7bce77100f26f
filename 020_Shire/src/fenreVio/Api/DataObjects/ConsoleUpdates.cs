/*
 * Fetches the list of app items for a console software number from api.Service inside
 * DefaultPolicy. Nothing is cached, so each call goes to the service, and exceptions left after
 * the policy reach the caller.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class ConsoleUpdates : WebDataObject
    {
        public List<ConsoleUpdateItem> Apps { get; set; }

        public class ConsoleUpdateItem
        {
            public string Type { get; set; }
            public string Name { get; set; }
            public string Version { get; set; }
            public string Url { get; set; }
        }

        public static async Task<ConsoleUpdates> GetConsoleUpdates(IFenrevioApiService api, int softwareNumber, bool force = false)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var updates = await api.Service.GetConsoleUpdates(softwareNumber);

                return updates;
            });

            return result;
        }
    }
}
