/*
 * Downloads the console model catalog with the injected HttpClient and keeps it as a dictionary of
 * ConsoleType keyed by string. Types starts empty, and each Fetch call replaces it as a whole.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using fenreVio.Api;

namespace Shire.Core.FitPro.Console
{
    public class ConsoleTypes
    {
        const string HardwareTypesEndpoint = "http://hardware-catalog.example/wearable/hardware_type.json";

        public Dictionary<string, ConsoleType> Types { get; set; } = new Dictionary<string, ConsoleType>();
        readonly HttpClient httpClient;

        public ConsoleTypes(HttpClient httpClient)
        {
            this.httpClient = httpClient;
        }

        public async Task<ConsoleTypes> Fetch()
        {
            // The JSON must be an object whose property names become the keys. A literal null body
            // leaves Types null, and HTTP or parse errors surface as exceptions from the awaited
            // task.
            Types = JsonConvert.DeserializeObject<Dictionary<string, ConsoleType>>(await httpClient.GetStringAsync(HardwareTypesEndpoint));
            // Returning this lets a caller construct and fetch in one awaited expression.
            return this;
        }

    }
}
