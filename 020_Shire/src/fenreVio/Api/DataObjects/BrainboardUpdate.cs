/*
 * Fetches firmware update records for the brainboard. Get asks the main service by software
 * number, and the other lookups go through gateway services: one by id, one for a user and
 * software number, and one listing every update. Each call is wrapped in the shared DefaultPolicy.
 */
using System.Threading.Tasks;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class BrainboardUpdate : WebDataObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
        public string Version { get; set; }
        public int SoftwareNumber { get; set; }
        public List<int> SoftwareNumbers { get; set; }
        [JsonConverter(typeof(NullableUnixTimeConverter))]
        public System.Nullable<System.DateTime> LastUpdated { get; set; }

        public static async Task<BrainboardUpdate> Get(IFenrevioApiService api, int softwareNumber)
        {
            var brainboardUpdate = await DefaultPolicy.ExecuteAsync(async () =>
            {
                // This is the only lookup here that uses api.Service and not a gateway service.
                return await api.Service.GetBrainboardUpdates(softwareNumber);
            });
            return brainboardUpdate;
        }

        public static async Task<BrainboardUpdate> GetBrainboardUpdate(IFenrevioApiService api, string id)
        {
            var brainboardUpdate = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.GatewayService.GatewayGetBrainboardUpdate(id);
            });
            return brainboardUpdate;
        }

        public static async Task<BrainboardUpdate> DetermineBrainboardUpdate(IFenrevioApiService api, string userKey, int softwareNumber)
        {
            var update = await DefaultPolicy.ExecuteAsync(async () => 
            {
                // This call needs the typed gateway client IJalneRexUpdatesApi, and not the
                // default GatewayService.
                return await api.GetGatewayService<Gateway.IJalneRexUpdatesApi>().GatewayDetermineBrainboardUpdate(userKey, softwareNumber);
            });
            return update;
        }

        public static async Task<List<BrainboardUpdate>> ListBrainboardUpdates(IFenrevioApiService api) 
        {
            var updates = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.GatewayService.GatewayListBrainboardUpdates();
            });
            return updates;
        }
    }
}
