/*
 * Mirrors a subset of HttpClient's members behind an interface and is disposable like it.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Wolf.Core.Util.Downloader {
    public interface IHttpClient : IDisposable {
        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request);
        /// <summary>
        /// Passing ResponseHeadersRead lets the task complete once headers arrive, so a large body
        /// can be streamed instead of buffered first.
        /// </summary>
        Task<HttpResponseMessage> GetAsync(Uri requestUri, HttpCompletionOption completionOption, CancellationToken cancellationToken);
        Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content);
        HttpRequestHeaders DefaultRequestHeaders { get; }
    }
}
