using Akavache;
using System;
using System.Collections.Generic;
using DataObjects = fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using Newtonsoft.Json;
using fenreVio.Api.Gateway;
using System.Net.Http;
using System.Threading.Tasks;

namespace fenreVio.Api {

    /// <summary>
    /// Client contract for the web service: sign-in, token handling, user and environment
    /// switching, and caches whose contents are scoped per user or per endpoint.
    /// </summary>
    public interface IFenrevioApiService {
        IBlobCache Cache { get; set; }

        IBlobCache SecureCache { get; set; }

        /// <summary>
        /// Token belongs to the current environment; SwitchEnvironment invalidates it along with
        /// the authenticated user list.
        /// </summary>
        DataObjects.AuthToken Token { get; set; }

        DataObjects.User CurrentlyAuthenticatedUser { get; }

        string CurrentlyAuthenticatedUserId { get; }

        bool HasLoggedInUser { get; }

        /// <summary>
        /// Determines if the debug endpoint should be used when endpoint switching
        /// </summary>
        bool UseDebugEndpoint { set; }

        /// <summary>
        /// Users with a known auth token; GetAuthenticatedUsers reconciles this list with the
        /// server for the current endpoint.
        /// </summary>
        List<DataObjects.User> AuthenticatedUsers { get; }

        /// <summary>
        /// Emits the new user id whenever the current user changes, so subscribers can reload
        /// user-scoped data.
        /// </summary>
        IObservable<string> WhenCurrentUserIdChanged { get; }

        /// <summary>
        /// Emits the new environment after a switch; endpoint-specific caches should be treated as
        /// stale at that point.
        /// </summary>
        IObservable<IFenrevioEnvironment> WhenApiEnvironmentChanged { get; }

        /// <summary>
        /// Emits the id of a deleted activity log so the caller can invalidate cached copies, since
        /// the server call does not report success.
        /// </summary>
        IObservable<string> WhenActivityLogDeleted { get; }

        IFenrevioEnvironment Environment { get; }

        HttpClient Client { get; }

        IFenrevioApi Service { get; }

        IIFitGatewayApi GatewayService { get; }

        Task<LoginResult> Login(string username, string password);

        Task<LoginResult> LoginViaProvider(string accessToken, LoginProvider provider);

        Task<LoginResult> LoginWithFenrevioToken(DataObjects.AuthToken token);

        /// <summary>
        /// Gets an oauth token to be used in authenticated API operations. Automatically manages refreshing the token if
        /// it has expired.
        /// </summary>
        Task<string> GetToken();

        /// <summary>
        /// Blocking counterpart of GetToken for callers that cannot await.
        /// </summary>
        string GetTokenSynchronously();

        /// <param name="logoutAllUsers">forget about all authenticated users regardless of endpoint</param>
        Task Logout(bool logoutAllUsers = false);

        /// <summary>
        /// Logs out a single user matched by user name or email, leaving other authenticated users
        /// in place.
        /// </summary>
        Task Logout(string userNameOrEmail);

        /// <summary>
        /// Retrieves the latest state of the remotely authenticated users for this endpoint and updates
        /// the list of users, adding new remote users and removing stale local 
        /// authenticated users.
        /// </summary>
        Task<List<DataObjects.User>> GetAuthenticatedUsers();

        /// <summary>
        /// Deletes the token cache entry in memory
        /// </summary>
        Task InvalidateUserMemoryCache();

        /// <summary>
        /// Initializes the cache.
        /// </summary>
        Task InitCache();

        /// <summary>
        /// Switches to a different authenticated user IFF there's a valid auth token for that user
        /// </summary>
        Task SwitchUser(string userId);

        /// <summary>
        /// Switches the current environment, invalidating all endpoint-specific caches:
        /// 
        /// token
        /// authenticatedUsers
        /// </summary>
        /// <param name="environment"></param>
        void SwitchEnvironment(IFenrevioEnvironment environment);

        /// <summary>
        /// Returns to the default environment, with the same cache invalidation as
        /// SwitchEnvironment.
        /// </summary>
        Task ResetEnvironment();

        JsonSerializerSettings JsonSerializerSettings { get; }

        /// <summary>
        /// If set to true, all requests made by the API will be gzipped.
        /// Applies to [HttpRequestMessage]s with a [HttpMethod] of "POST" or "PUT"
        /// </summary>
        bool GzipPostData { get; set; }

        void ClearCurrentUser();

        /// <summary>
        /// tells the server to delete the activityLog with the given id for the authenticated endpoint.
        /// 
        /// iff this operation succeeds, the client is responsible for invalidating the cache 
        /// </summary>
        /// <returns><see cref="Task"/> i.e. does not return whether fenreVio properly deleted the log</returns>
        Task DeleteActivityLog(string activityLogId);
    }

    /// <summary>
    /// A create request that could not complete, kept so it can be retried later for the user who
    /// asked for it.
    /// </summary>
    public interface IPendingCreate
    {
        string RequestingUserId { get; set; }

        Task RetryCreate(IFenrevioApiService api);
        /// <summary>
        /// When ifDisconnectedTryAgainLater is true, a missing connection defers the create rather
        /// than failing it.
        /// </summary>
        Task CheckCreateConnectivity(IBlobCache cache, string userId, bool ifDisconnectedTryAgainLater);
    }
}
