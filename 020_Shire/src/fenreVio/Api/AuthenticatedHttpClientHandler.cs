/*
 * An HTTP message handler that adds authentication and a User-Agent header to each outgoing
 * request, can gzip JSON POST and PUT bodies, and passes the request to the native handler.
 * SendAsync checks connectivity first and rewrites the Authorization header through
 * ResolveAuthentication. It then sends the request and passes every non-null response to the
 * service's HandleResponse. On a 401 or 403 for a Bearer request, it refreshes the token and calls
 * SendAsync again on the same request, counting attempts in an x-retry-count header that
 * RetryCount reads. Other failures are logged with the request and response bodies and returned to
 * the caller, not thrown.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.Exceptions;
using fenreVio.Api.Support;
using fenreVio.Api.Util;
using fenreVio.Logger;
using fenreVio.Logger.Exceptions;
using MvvmCross.Platform;
using NLog;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace fenreVio.Api
{
    public class AuthenticatedHttpClientHandler : ModernHttpClient.NativeMessageHandler
    {
        /// <summary>
        /// Virtual, so a subclass can supply a different connectivity source; SendAsync checks it
        /// before every send, including retries.
        /// </summary>
        protected virtual IConnectivity Connectivity => CrossConnectivity.Current;

        public const string jsonMime = "application/json";

        private readonly IFenrevioApiService fenrevioApi;
        const string Bearer = "Bearer";
        const string Basic = "Basic";
        const string Both = "Both";

        /// <summary>
        /// Throws ArgumentNullException when the service's GetToken returns null.
        /// </summary>
        public AuthenticatedHttpClientHandler(IFenrevioApiService fenrevioApi)
        {
            this.fenrevioApi = fenrevioApi;
            if (fenrevioApi.GetToken() == null) { throw new ArgumentNullException(nameof(fenrevioApi.GetToken)); }
            if (fenrevioApi.GzipPostData)
            {
                // specifies gzip and deflate to be automatically decompressed
                this.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // A null request is logged and yields a null response instead of an exception.
            if (request == null)
            {
                Log.Error(Modules.Api, "Error in AuthenticatedHttpClientHandler, request is null");
                return null;
            }
            
            // Being offline is reported before any header or body work, with a
            // NoInternetConnectionException as the inner exception.
            if (!Connectivity.IsConnected) { throw new ConnectivityException($"{Connectivity.GetType().Name} reports no internet connection available.", new NoInternetConnectionException()); }

            // Runs on every pass, so the recursive call after RefreshToken sends the new Bearer
            // token; a missing or unrecognised scheme leaves the request with no Authorization
            // header.
            request.Headers.Authorization = await ResolveAuthentication(request.Headers.Authorization).ConfigureAwait(false);

            try
            {
                // A registered IUserAgent supplies the header name and value; otherwise the
                // default key and value are used, and any failure to add the header is only
                // logged.
                if (Mvx.TryResolve<IUserAgent>(out var userAgent))
                {
                    request.Headers.Add(userAgent.Name, userAgent.Value);
                }
                else
                {
                    request.Headers.Add(UserAgent.Key, UserAgent.Shire);
                }
            }
            catch (Exception e) { Log.Error(Modules.Api, "Could not set User-Agent header in AuthenticatedHttpClientHandler", e); }

            // store the request content so it can be logged if the request fails
            var requestContentString = string.Empty;
            if (request.Content != null)
            {
                requestContentString = await request.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            // Empty or whitespace bodies are logged as <blank>.
            if (string.IsNullOrWhiteSpace(requestContentString))
            {
                requestContentString = @"<blank>";
            }

            // Content already marked gzip, such as a retried request whose body was compressed on
            // the first pass, is not compressed again.
            var isGzip = request?.Content?.Headers?.ContentEncoding?.Contains("gzip") == true;
            // Only non-empty JSON POST or PUT bodies are compressed, and only when GzipPostData is
            // on; the body is replaced by binary content with its own encoding and type headers.
            if (fenrevioApi.GzipPostData &&
                !isGzip &&
                request?.Content?.Headers?.ContentType?.MediaType == jsonMime &&
                (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put))
            {
                var json = await request.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (json.Length > 0)
                {
                    var body = Gzip.Compress(json);
                    var content = new ByteArrayContent(body, 0, body.Length);
                    content.Headers.Add("Content-Encoding", "gzip");
                    content.Headers.Add("Content-Type", jsonMime);
                    content.Headers.Add("Content-Transfer-Encoding", "binary");
                    request.Content = content;
                }
            }

            HttpResponseMessage response = null;

            // rethrow connectivity failures as ConnectivityException
            try { response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false); }
            catch (HttpRequestException e)  { throw new ConnectivityException(e.Message, e); }
            catch (OperationCanceledException e) { throw new ConnectivityException(e.Message, e); }

            // A null response from the base handler is logged with the method, URI and body, and
            // returned as null.
            if (response == null)
            {
                Log.Error(Modules.Api, "Error in AuthenticatedHttpClientHandler, response was null. " + $"{request.Method.ToString().ToUpper()}" + " Request Uri: " + (request.RequestUri?.ToString() ?? "<null>"
                                                             ) + ", Request Content: " + requestContentString);
                return null;
            }

            // Called on every non-null response, before its status is checked.
            fenrevioApi.HandleResponse(response);

            // Set before the refresh so the catch filter lets exceptions from the refresh or the
            // resend propagate instead of being logged and swallowed.
            var retrying = false;
            try
            {
                if (!response.IsSuccessStatusCode)
                {
                    const int MaxRetries = 3;
                    var retries = RetryCount(request);
                    // Only Bearer requests are retried. For example, the first 401 reads count 0
                    // and resends with 1; later failures resend with 2 and then 3; a fourth 401
                    // reads 3, fails the check and falls through to logging.
                    if ((response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden) &&
                        request.Headers.Authorization?.Scheme == Bearer && retries < MaxRetries)
                    {
                        retrying = true;
                        // The failed response is discarded, so it is disposed before the resend.
                        response.Dispose();
                        await fenrevioApi.RefreshToken();
                        request.Headers.Add("x-retry-count", (++retries).ToString());
                        return await SendAsync(request, cancellationToken);
                    }

                    var errorMessage = string.Empty;
                    if (response.Content != null)
                    {
                        errorMessage = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    }
                    if (string.IsNullOrWhiteSpace(errorMessage))
                    {
                        errorMessage = @"<blank>";
                    }
                    Log.Error(Modules.Api,
                        $"{request.Method.ToString().ToUpper()} request failed with error code {(int)response.StatusCode} ({response.StatusCode}). " +
                        $"Request Uri: {request?.RequestUri?.ToString() ?? "<null>"}, Request Content: '{requestContentString}', Response: '{errorMessage}'");
                }
            }
            catch (Exception e) when (!retrying) { Log.Error(Modules.Api, $"Issue determining whether or not an API request returned an error: {e}"); }

            return response;
        }

        /// <summary>
        /// Each retry adds another x-retry-count value to the same request, so the highest parsed
        /// value is the attempt count; values that don't parse count as 0.
        /// </summary>
        int RetryCount(HttpRequestMessage request)
        {
            if (request.Headers.TryGetValues("x-retry-count", out var vals))
            {
                return vals.Select(x => int.TryParse(x, out var n) ? n : 0).Max();
            }
            return 0;
        }

        /// <summary>
        /// Maps the incoming scheme to a new header whose parameter comes from the service,
        /// replacing any parameter the caller set. For example, Both with a logged-in user becomes
        /// Bearer with the current token; without one it becomes Basic with BasicAuth.
        /// </summary>
        async Task<AuthenticationHeaderValue> ResolveAuthentication(AuthenticationHeaderValue auth)
        {
            var (scheme, token) = auth?.Scheme switch
            {
                Bearer => (auth.Scheme, await fenrevioApi.GetToken().ConfigureAwait(false)),
                Basic => (auth.Scheme, fenrevioApi.BasicAuth),
                Both => (fenrevioApi.HasLoggedInUser) switch
                {
                    true => (Bearer, await fenrevioApi.GetToken().ConfigureAwait(false)),
                    false => (Basic, fenrevioApi.BasicAuth),
                },
                _ => ((string)null, (string)null),
            };

            if (scheme == null) { return null; }

            auth = new AuthenticationHeaderValue(scheme, token);
            return auth;
        }
    }
}
