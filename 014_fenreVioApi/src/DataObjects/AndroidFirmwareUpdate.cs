/*
 * Fetches the firmware update the server lists for a given Android version string, running the
 * call through DefaultPolicy and caching nothing.
 */
using Polly;
using System;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class AndroidFirmwareUpdate : WebDataObject
    {
        public string Version { get; set; }
        public string UpdateVersion { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }

        public async static Task<AndroidFirmwareUpdate> Get(IFenrevioApiService api, string version) =>
            await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetAndroidFirmwareUpdate(version);
            });
    }
}
