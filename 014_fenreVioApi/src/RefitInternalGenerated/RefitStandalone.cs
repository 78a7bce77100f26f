/*
 * Adds authentication, optional gzip compression and failure logging to outgoing HTTP calls.
 * AuthenticatedHttpClientHandler sits in the HTTP pipeline. For each request it checks
 * connectivity, replaces the Authorization header's scheme with real credentials, and may compress
 * JSON POST or PUT bodies. It then sends the request, logs any unsuccessful response and reports
 * it to analytics. A factory builds the handler from its four delegates, and two Preserve
 * attribute classes act as plain markers.
 */
namespace RefitInternalGenerated
{
    /// <summary>
    /// Marker attribute that can be placed on nearly any kind of member; its two public fields are
    /// set at the usage site, e.g. [Preserve(AllMembers = true)].
    /// </summary>
    [global::System.AttributeUsage(
        global::System.AttributeTargets.Class
        | global::System.AttributeTargets.Struct
        | global::System.AttributeTargets.Enum
        | global::System.AttributeTargets.Constructor
        | global::System.AttributeTargets.Method
        | global::System.AttributeTargets.Property
        | global::System.AttributeTargets.Field
        | global::System.AttributeTargets.Event
        | global::System.AttributeTargets.Interface
        | global::System.AttributeTargets.Delegate)]
    sealed class PreserveAttribute : System.Attribute
    {
      public bool AllMembers;
      public bool Conditional;
    }
}

namespace fenreVio.Api
{
  using global::Plugin.Connectivity;
  using global::Refit;
  using System;
  using System.Linq;
  using System.Text;
  using System.Threading.Tasks;
  using fenreVio.Api.Support;
  using System.Threading;
  using System.Net.Http;
  using System.Net.Http.Headers;
  using fenreVio.Logger;
  using fenreVio.Api;
  #pragma warning disable
  
  /// <summary>
  /// Treats the incoming Authorization scheme as an instruction rather than a credential. The real
  /// token or basic value is resolved here on every send.
  /// </summary>
  public class AuthenticatedHttpClientHandler : global::ModernHttpClient.NativeMessageHandler
  {
    /// <summary>
    /// Failed responses are reported here only when this field is non-null; a subclass can set it
    /// because it is protected.
    /// </summary>
    protected IApiAnalytics analytics;

    const string jsonMime = "application/json";
    /// <summary>
    /// Bearer, Basic and Both are compared against the scheme already on the request. Both means
    /// the choice between token and basic auth is made per call.
    /// </summary>
    const string Bearer = "Bearer";
    const string Basic = "Basic";
    const string Both = "Both";

    /// <summary>
    /// Invoked on every request that resolves to Bearer, so the token is fetched again on each
    /// send.
    /// </summary>
    private readonly Func<Task<string>> getToken;
    /// <summary>
    /// Read once at construction to enable response decompression and again on each send to decide
    /// request compression.
    /// </summary>
    private readonly Func<bool> gzipPostData;
    private readonly Func<bool> hasLoggedInUser;
    private readonly string basicAuth;


    public AuthenticatedHttpClientHandler (Func<Task<string>> getToken, string basicAuth, Func<bool> gzipPostData, Func<bool> hasLoggedInUser)
    {
      // Only getToken is checked for null here; the other arguments are stored as given.
      if ((object) getToken == null) {
        throw new ArgumentNullException ("getToken");
      }
      this.getToken = getToken;
      this.basicAuth = basicAuth;
      this.gzipPostData = gzipPostData;
      this.hasLoggedInUser = hasLoggedInUser;

      // So far in testing, it appears that this library is difficult to configure
      // via the constructors only, so will set config settings after construction.
      if (gzipPostData ()) {
        // Return zipped responses.
        this.AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip;
      }
    }

    /// <summary>
    /// Runs its steps in a fixed order: connectivity, authentication, compression, capturing the
    /// body for logs, sending, then inspecting failures. It returns the response unchanged in every
    /// case.
    /// </summary>
    protected async override Task<System.Net.Http.HttpResponseMessage> SendAsync (System.Net.Http.HttpRequestMessage request, CancellationToken cancellationToken)
    {
      if (request == null) {
        Log.Error ("Api", string.Format ("Error in {0}, {1} is null", "AuthenticatedHttpClientHandler", "request"), null);
      }

      // Checked before resolving authentication, so no token is fetched while offline.
      if (!CrossConnectivity.Current.IsConnected) {
        // Don't even try to send the request - throw an exception.
        throw new ConnectivityException ("no internet connection");
      }

      // For now, not sure if refitting acccommodates fenreVio or Garmin passing multiple authentication headers.
      // Just in case we need to handle this, we'll test for this kind of condition.
      request.Headers.Authorization = await ResolveAuthentication (request.Headers.Authorization);

      // Compression needs all of these: the flag is on, the media type is exactly application/json
      // (MediaType excludes charset), the method is POST or PUT, and the body is non-empty. A JSON
      // PATCH, for example, is sent uncompressed.
      if (gzipPostData ()) {
        if (request?.Content?.Headers?.ContentType?.MediaType == jsonMime) {
          if (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put) {
            // And then gzip the content.
            var contentString = await request.Content.ReadAsStringAsync ();

            // "The content" in this case shouldn't be blank.
            if (contentString.Length > 0) {
              // See: http://stackoverflow.com/a/23208750/123718
              var zippedBytes = Util.Gzip.Compress (contentString);
              // The new content replaces the old, which drops the original content headers;
              // Content-Type is added back for that reason.
              var gzippedContent = new ByteArrayContent (zippedBytes, 0, zippedBytes.Length);
              gzippedContent.Headers.Add ("Content-Encoding", "gzip");
              gzippedContent.Headers.Add ("Content-Type", jsonMime);
              // In the MimeKit package, there is an enum for these values: MimeKit.ContentEncoding.Binary
              gzippedContent.Headers.Add ("Content-Transfer-Encoding", "binary");
              request.Content = gzippedContent;
            }
          }
        }
      }

      // Kept only for log and analytics text; an empty or whitespace body is shown as <blank>.
      var stringRequest = string.Empty;
      if (request.Content != null) {
        stringRequest = await request.Content.ReadAsStringAsync ();
      }
      if (string.IsNullOrWhiteSpace (stringRequest)) {
        stringRequest = "<blank>";
      }

      var response = await base.SendAsync (request, cancellationToken).ConfigureAwait (false);

      // A null response is only logged and is still returned to the caller.
      if (response == null) {
        Log.Error ("Api",
          string.Format (
            "Error in {0}, response was null. {1} Request Uri: {2}, ",
            "AuthenticatedHttpClientHandler",
            request.Method.ToString ().ToUpper (),
            request?.RequestUri?.ToString () ?? "<null>"
        ) + string.Format ("Request Content: {0}", stringRequest), null);
      } else {
        // Wraps reading and logging the failure, so an exception there is logged instead of
        // replacing the response.
        try {
          if (!response.IsSuccessStatusCode) {
            var responseContent = string.Empty;
            if (response.Content != null) {
              responseContent = await response.Content.ReadAsStringAsync ();
            }
            if (string.IsNullOrWhiteSpace (responseContent)) {
              responseContent = "<blank>";
            }

            // This may be our own (inner) failure to deserialize the error object in a 400 response as an exception,
            // so at the moment, each handler may have to all the log call, per the non-standardized responses from our APIs.
            Log.Error ("Api",
              string.Format (
                "{0} request failed with error code {1} ({2}). ",
                request.Method.ToString ().ToUpper (),
                (int) response.StatusCode,
                response.StatusCode
            ) +
            string.Format (
                "Request Uri: {0}, ",
                request?.RequestUri?.ToString () ?? "<null>"
              ) + string.Format (
                "Request Content: {0}, Response: {1}",
                stringRequest,
                responseContent
              ), null);

            if (analytics != null) {
              // A separate try keeps an analytics failure from reaching the outer handler's
              // message; it is logged on its own.
              try {
                await analytics.BadAPIResponse (request.Method.ToString (), response.StatusCode, request.RequestUri, stringRequest, responseContent);
              } catch (Exception loggingException) {
                Log.Error ("Api", string.Format ("Tried to log bad API response to analytics, but could not: {0}", loggingException), null);
              }
            }
          }
        } catch (Exception err) {
          Log.Error ("Api", string.Format ("Issue determining whether or not an API request returned an error: {0}", err), null);
        }
      }

      return response;
    }

        /// <summary>
        /// Builds the real header from the scheme alone and ignores the incoming parameter.
        /// Example: scheme Both with a logged-in user gives "Bearer &lt;token&gt;", and without one
        /// gives "Basic &lt;basicAuth&gt;". A missing header or any other scheme returns null,
        /// which clears Authorization on the request.
        /// </summary>
        private async Task<AuthenticationHeaderValue> ResolveAuthentication(AuthenticationHeaderValue auth)
        {
            string scheme = null, parameter = null;
            switch (auth?.Scheme)
            {
                case Bearer:
                    scheme = auth.Scheme;
                    parameter = await getToken().ConfigureAwait(false);
                    break;
                case Basic:
                    scheme = auth.Scheme;
                    parameter = basicAuth;
                    break;
                case Both:
                    if (hasLoggedInUser())
                    {
                        scheme = Bearer;
                        parameter = await getToken().ConfigureAwait(false);
                    }
                    else
                    {
                        scheme = Basic;
                        parameter = basicAuth;
                    }
                    break;
                default:
                    return null;
            }
            auth = new AuthenticationHeaderValue(scheme, parameter);
            return auth;
        }
  }

  /// <summary>
  /// Creates handlers without extra setup, so analytics stays null on handlers made here.
  /// </summary>
  public class AuthenticatedHttpClientHandlerFactory : fenreVio.Api.IAuthenticatedHttpClientHandlerFactory {
    public AuthenticatedHttpClientHandler Create(Func<System.Threading.Tasks.Task<string>> getToken, string basicAuth, Func<bool> gzipPostData, Func<bool> hasLoggedInUser) {
      return new AuthenticatedHttpClientHandler (getToken, basicAuth, gzipPostData, hasLoggedInUser);
    }
  }

  /// <summary>
  /// Resolves to fenreVio.Api.PreserveAttribute below, because a type in the enclosing namespace is
  /// found before one in RefitInternalGenerated.
  /// </summary>
  [Preserve]
  public static class LinkerPreserve {
     /// <summary>
     /// Refers to SQLitePersistentBlobCache by type. The constructor throws whenever it runs, using
     /// that type's full name as the message.
     /// </summary>
     static LinkerPreserve() {        
      throw new Exception (typeof(Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
    }
  }

  /// <summary>
  /// An empty marker, separate from the RefitInternalGenerated attribute of the same name and
  /// without its two fields.
  /// </summary>
  public class PreserveAttribute : Attribute
  {}
}
