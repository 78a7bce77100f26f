// Android's network as the app sees it here: the product's download server, which the app names by its own host
// (downloads.example, e.g. the board-compatibility table BleSoftwareNumberCompatibilityService fetches), is the
// API stand-in at --api. Requests are re-addressed as they leave the app's HttpClient (its diagnostics hook runs
// before the request is sent); every other address is left as it is.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;

namespace AndroidHost
{
    sealed class Network : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static readonly string[] ProductServers = { "downloads.example" };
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
            if (request?.RequestUri != null && Array.IndexOf(ProductServers, request.RequestUri.Host) >= 0)
                request.RequestUri = new Uri(api, request.RequestUri.PathAndQuery.TrimStart('/'));
        }

        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }
}
