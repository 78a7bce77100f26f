// Android's network as the app sees it here: the product's download server, which the app names by its own host
// (downloads.example, e.g. the board-compatibility table BleSoftwareNumberCompatibilityService fetches), is the
// API stand-in at --api; so are the update server (updates.example, the boards' firmware, under updates/), the
// crash-report service (api.raygun.com, under the stand-in's raygun/), the analytics service (api.segment.io, under
// segment/) and the card payment gateway (its test and live hosts, under cybersource/); the maps web services
// (maps.googleapis.com, the stand-in's /maps/api: heights, directions, geocodes, place searches). Requests
// are re-addressed as they leave the app's HttpClient (its diagnostics hook runs before the request is sent);
// every other address is left as it is.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;

namespace AndroidHost
{
    sealed class Network : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        /// <summary>Server -> the path under the API stand-in where it is served.</summary>
        static readonly Dictionary<string, string> ProductServers = new() { ["downloads.example"] = "", ["api.raygun.com"] = "raygun/",
            ["api.segment.io"] = "segment/",
            ["ics2wstesta.ic3.com"] = "cybersource/", ["ics2wsa.ic3.com"] = "cybersource/", ["maps.googleapis.com"] = "", ["updates.example"] = "updates/" };
        readonly Uri api;

        Network(Uri api) => this.api = api;

        public static void Start(string apiUrl) => DiagnosticListener.AllListeners.Subscribe(new Network(new Uri(apiUrl)));

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key != "System.Net.Http.HttpRequestOut.Start" && e.Key != "System.Net.Http.Request")
                return;
            var request = e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) as HttpRequestMessage;
            if (request?.RequestUri != null && ProductServers.TryGetValue(request.RequestUri.Host, out var under))
                request.RequestUri = new Uri(api, under + request.RequestUri.PathAndQuery.TrimStart('/'));
        }

        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }
}
