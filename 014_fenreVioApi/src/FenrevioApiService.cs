/*
 * Keeps a logged-in user session for the fenreVio REST API and the gateway API, and stores several
 * signed-in users in a secure blob cache. SwitchEnvironment builds both HTTP clients around one
 * authenticating handler, and that handler is given GetToken, the Basic credential and two flags.
 * The login methods obtain an AuthToken, then LoginAfterTokenUpdate and
 * AddAuthenticatedUserToCache fetch the user and store the user record, the token and the id
 * lists. GetToken, SwitchUser and the Logout overloads read and change the shared Token,
 * CurrentlyAuthenticatedUser and AuthenticatedUsers state. Subjects announce changes of the
 * current user id, the environment and deleted activity logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MoreLinq;
using Newtonsoft.Json;
using Refit;
using Akavache;
using System.Threading;
using System.Net.Http.Headers;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using fenreVio.Api.Gateway;
using fenreVio.Api.Support;
using fenreVio.Api.Util;
using fenreVio.Logger;
using System.Reactive.Linq;

namespace fenreVio.Api
{
    public class FenrevioApiService : IFenrevioApiService
    {
        /// <summary>
        /// The first and third keys belong to an older cache layout and are read only by
        /// ConvertAuthenticatedUsersIfNecessary. The "-ids" keys hold the current layout, in which
        /// each user is stored under its own per-id key.
        /// </summary>
        private const string AuthenticatedUsersKey = "authenticated-users";
        private const string AuthenticatedUserIdsKey = "authenticated-user-ids";
        private const string CurrentlyAuthenticatedUserKey = "currently-authenticated-user";
        private const string CurrentlyAuthenticatedUserIdKey = "currently-authenticated-user-id";

        /// <summary>
        /// Each user's token is stored under its id plus this suffix, so user id "42" maps to
        /// "42-auth-token".
        /// </summary>
        private const string AuthTokenSuffix = "-auth-token";
        private const string MoesifAppHeaderKey = "X-Moesif-Application-Id";

        protected HttpClient userInitiatedClient;
        protected HttpClient gatewayApiClient;
        protected IFenrevioApi userInitiated;
        protected IIFitGatewayApi gatewayApi;

        /// <summary>
        /// ssCache lets only one InitCache run at a time. ssToken makes GetToken calls wait for
        /// each other so that only one token refresh runs at once.
        /// </summary>
        private readonly SemaphoreSlim ssCache = new SemaphoreSlim( 1, 1 );
        private readonly SemaphoreSlim ssToken = new SemaphoreSlim( 1, 1 );

        /// <summary>
        /// Subscribers get the current user id each time CurrentlyAuthenticatedUser is assigned,
        /// even when the id has not changed, and they get null on logout.
        /// </summary>
        protected Subject<string> _whenCurrentUserIdChanged = new Subject<string>();
        protected Subject<IFenrevioEnvironment> _whenApiEnvironmentChanged = new Subject<IFenrevioEnvironment>();
        protected Subject<string> _whenActivityLogDeleted = new Subject<string>();

        private readonly IAuthenticatedHttpClientHandlerFactory authHandlerFactory;

        private User _currentlyAuthenticatedUser;
        private bool _useDebugEndpoint;
        private IFenrevioEnvironment _environment;

        private string basicAuth;

        private string clientId;
        private string clientSecret;
        private readonly bool isDebug;
        private bool cacheInitialized;
        /// <summary>
        /// Makes removals of cached users wait for each other, because each removal reads, filters
        /// and rewrites the shared id list.
        /// </summary>
        private readonly SemaphoreSlim cacheRemovalSemaphore = new SemaphoreSlim(1);

        public IBlobCache Cache { get; set; }

        public IBlobCache SecureCache { get; set; }

        public AuthToken Token { get; set; }

        public JsonSerializerSettings JsonSerializerSettings { get; } = GetJsonSerializerSettings();

        public string CurrentlyAuthenticatedUserId => CurrentlyAuthenticatedUser?.Id;

        public bool HasLoggedInUser => !string.IsNullOrEmpty(CurrentlyAuthenticatedUserId);

        public List<User> AuthenticatedUsers { get; private set; }

        public bool GzipPostData { get; set; }

        /// <summary>
        /// Returns a new settings object on each call: properties are named in snake case and null
        /// values are left out. The instance property above holds one such object, and
        /// SwitchEnvironment passes it to the main API's serializer.
        /// </summary>
        public static JsonSerializerSettings GetJsonSerializerSettings()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                ContractResolver = new SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore
            };
            return settings;
        }

        public IObservable<string> WhenCurrentUserIdChanged => _whenCurrentUserIdChanged;

        public IObservable<IFenrevioEnvironment> WhenApiEnvironmentChanged => _whenApiEnvironmentChanged;

        public IObservable<string> WhenActivityLogDeleted => _whenActivityLogDeleted;

        public User CurrentlyAuthenticatedUser
        {
            get { return _currentlyAuthenticatedUser; }
            // Assigning this always raises WhenCurrentUserIdChanged. InvalidateUserMemoryCache
            // writes the backing field directly and so does not raise it.
            private set
            {
                _currentlyAuthenticatedUser = value;
                _whenCurrentUserIdChanged.OnNext( _currentlyAuthenticatedUser?.Id );
            }
        }

        public bool UseDebugEndpoint
        {
            set
            {
                // Setting the value it already has does nothing. A real change rebuilds both HTTP
                // clients for the current environment.
                if ( value == _useDebugEndpoint ) return;

                _useDebugEndpoint = value;
                SwitchEnvironment( _environment );
            }
        }

        public IFenrevioEnvironment Environment => _environment;

        /// <summary>
        /// Depends on whoever is the current user when it is read, so code that stores a token must
        /// set CurrentlyAuthenticatedUser first.
        /// </summary>
        private string userAuthTokenKey => CurrentlyAuthenticatedUserId + AuthTokenSuffix;

        public FenrevioApiService(IBlobCacheService cacheService, IFenrevioEnvironment environment, IAuthenticatedHttpClientHandlerFactory authHandlerFactory, bool gzipPostData = true, bool isDebug = false)
        {
            Cache = cacheService.LocalMachine;
            SecureCache = cacheService.Secure;
            GzipPostData = gzipPostData;
            this.authHandlerFactory = authHandlerFactory;
            this.isDebug = isDebug;

            // The clients must exist before InitCache runs. InitCache then starts and its task is
            // not awaited here. A later call waits on ssCache and returns early once this first
            // run has set cacheInitialized.
            SwitchEnvironment( environment );
            InitCache();
        }

        public void SwitchEnvironment( IFenrevioEnvironment environment )
        {
            clientId = environment.ClientId;
            clientSecret = environment.ClientSecret;
            // This is the HTTP Basic credential form: id "id" and secret "secret" give
            // "aWQ6c2VjcmV0".
            basicAuth = Base64Encode( clientId + ":" + clientSecret );

            // Both clients below share this one handler. It gets GetToken and the two flags as
            // delegates, so it reads their current values rather than copies taken now.
            var authHandler = authHandlerFactory.Create(GetToken, basicAuth, () => GzipPostData, () => HasLoggedInUser);

            var baseAddress = environment.Endpoint;
            // Either the isDebug value passed at construction or the runtime UseDebugEndpoint flag
            // selects the debug endpoint for the main API only. The gateway client always uses
            // BaseGatewayAPIUrl.
            if (isDebug || _useDebugEndpoint)
            {
                baseAddress = environment.DebugEndpoint;
            }

            // The transport exception factory hands back the caught exception unchanged. The
            // gateway settings below use the same factory but not the snake-case serializer.
            RefitSettings refitSettings = new RefitSettings(new NewtonsoftJsonContentSerializer(JsonSerializerSettings)) { TransportExceptionFactory = (request, exception, token) => exception };
            userInitiatedClient = new HttpClient( authHandler ) { BaseAddress = new Uri( baseAddress ) };

            if (isDebug || this._useDebugEndpoint) {
                // The application id header is added only to the main API client, and only in the
                // same debug cases that pick DebugEndpoint.
                userInitiatedClient.DefaultRequestHeaders.Add( FenrevioApiService.MoesifAppHeaderKey, environment.MoesifApplicationId );
            }

            userInitiated = RestService.For<IFenrevioApi>( userInitiatedClient, refitSettings );

            gatewayApiClient = new HttpClient( authHandler ) { BaseAddress = new Uri( environment.BaseGatewayAPIUrl ) };

            gatewayApi = RestService.For<IIFitGatewayApi>( gatewayApiClient, new RefitSettings { TransportExceptionFactory = (request, exception, token) => exception } );

            // The environment is stored and announced only after both clients are built, so
            // subscribers always see clients that match the announced environment.
            _environment = environment;

            _whenApiEnvironmentChanged.OnNext( _environment );
        }

        public async Task InitCache()
        {
            try
            {
                await ssCache.WaitAsync();

                // A run that threw leaves the flag false, so the next call tries the whole
                // initialization again.
                if ( cacheInitialized )
                {
                    return;
                }

                // The old layout is converted before anything reads the new keys, so users stored
                // in the old layout are found by the lookups below.
                await ConvertAuthenticatedUsersIfNecessary();

                try
                {
                    string currentUserId = await SecureCache.GetObject<String>( CurrentlyAuthenticatedUserIdKey );
                    // A missing id key or a missing user key throws KeyNotFoundException. Either
                    // one leaves the current user unset without failing initialization.
                    CurrentlyAuthenticatedUser = await SecureCache.GetObject<User>( User.UserKeyForId( currentUserId ) );
                }
                catch (KeyNotFoundException)
                {
                    // new user to FenrevioApp, may not be logged in
                }

                // Initialize AuthenticatedUsers
                await this.GetAuthenticatedUsers();
                cacheInitialized = true;
            }
            catch (Exception e)
            {
                Log.Trace( LogTags.Api, $"Error initializing cache: {e.ToString()}" );
                // The error is rethrown after logging, so the caller sees the failure and ssCache
                // is still released in finally.
                throw;
            }
            finally
            {
                ssCache.Release();
            }
        }

        public async Task ResetEnvironment()
        {
            Log.Trace(LogTags.Api, $"Resetting environment, # of authed users: {AuthenticatedUsers?.Count}");
            // AuthenticatedUsers may be null, and null compares as not greater than zero, so
            // logout is skipped when no user list is loaded. Both caches are cleared either way.
            if (AuthenticatedUsers?.Count > 0)
            {
                await Logout(true);
            }

            await Cache.InvalidateAll().ToTask().ConfigureAwait(false);
            await SecureCache.InvalidateAll().ToTask().ConfigureAwait(false);
        }

        public static string Base64Encode( string plainText )
        {
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes( plainText );
            return Convert.ToBase64String( plainTextBytes );
        }

        public IFenrevioApi Service
        {
            get { return userInitiated; }
        }

        public IIFitGatewayApi GatewayService
        {
            get { return gatewayApi; }
        }

        public HttpClient Client
        {
            get { return userInitiatedClient; }
        }

        public async Task<LoginResult> Login( string username, string password )
        {
            var authenticatedUsers = await GetAuthenticatedUsers();
            // Matching is case-insensitive on either username or email against users already
            // stored. A match returns AlreadyLoggedIn without checking the password.
            if (authenticatedUsers.Any(x => x.Username.Equals(username, StringComparison.OrdinalIgnoreCase) ||
                                            x.Email.Equals(username, StringComparison.OrdinalIgnoreCase)))
            {
                //login is already authenticated and in memory
                if (CurrentlyAuthenticatedUser == null)
                {
                    // ensure currently authenticated user is correct user
                    CurrentlyAuthenticatedUser = authenticatedUsers.FirstOrDefault(x =>
                        x.Username.Equals(username, StringComparison.OrdinalIgnoreCase) ||
                        x.Email.Equals(username, StringComparison.OrdinalIgnoreCase));
                    await GetToken(); // make sure token is up to date;
                }
                return LoginResult.AlreadyLoggedIn;
            }
            try
            {
                var authTokenRequest = new AuthTokenRequest
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    Password = password,
                    Username = username
                };

                // Token is assigned before LoginAfterTokenUpdate, because that method and
                // AddAuthenticatedUserToCache read the shared Token.
                Token = await Service.AuthPasswordFlow( authTokenRequest );
                return await LoginAfterTokenUpdate(LoginProvider.fenrevio);
            }
            catch (ApiException ex)
            {
                // A 403 response is reported as a wrong password. Any other API error, and any
                // other exception, is logged and gives UnknownFailure.
                if ( ex.StatusCode == System.Net.HttpStatusCode.Forbidden )
                {
                    return LoginResult.InvalidPassword;
                }

                Log.Error( LogTags.Api, "Failure to Authenticate", ex.GetBaseException() );
                return LoginResult.UnknownFailure;
            }
            catch (Exception ex)
            {

                Log.Error(LogTags.Api, "Failure to Authenticate", ex.GetBaseException());
                return LoginResult.UnknownFailure;
            }
        }

        public async Task<LoginResult> LoginViaProvider(string accessToken, LoginProvider provider)
        {
            var authenticatedUsers = await GetAuthenticatedUsers();

            // Looks for the provider access token, compared exactly, in either of the two provider
            // token fields of each stored user.
            if (authenticatedUsers.Any(x => x.Facebook == accessToken || x.Google == accessToken))
            {
                // We're already logged in
                if (CurrentlyAuthenticatedUser == null)
                {
                    // Set the current user
                    CurrentlyAuthenticatedUser = authenticatedUsers.FirstOrDefault(x => x.Facebook == accessToken || x.Google == accessToken);
                    // Make sure the token is up to date
                    await GetToken();
                }

                return LoginResult.AlreadyLoggedIn;

            }

            try
            {
                var authTokenRequest = new ThirdPartyAuthTokenRequest
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    Provider = provider.ToString(),
                    ProviderToken = accessToken
                };

                Token = await Service.AuthProviderFlow(authTokenRequest);
                return await LoginAfterTokenUpdate(provider);
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == System.Net.HttpStatusCode.Forbidden)
                {
                    try
                    {
                        var error = JsonConvert.DeserializeObject<AuthenticateViaProviderError>(ex.Content);

                        // Needs an exact message match and a non-fenrevio provider. Any other 403
                        // or an unreadable body ends as UnknownFailure.
                        if (provider != LoginProvider.fenrevio && "Provider user is not an fenreVio user.".Equals(error.Message))
                        {
                            return LoginResult.NeedsThirdPartyAssociation;
                        }
                    }
                    catch (Exception jex)
                    {
                        // no need to catch this, falls through to login failed anyways
                        Log.Error(LogTags.Api, "Failed deserializing non-fenreVio user", jex.GetBaseException());
                    }
                }

                return LoginResult.UnknownFailure;
            }
            catch (Exception ex)
            {
                Log.Error( LogTags.Api, "Failed AuthenticateViaProvider", ex.GetBaseException() );
                return LoginResult.UnknownFailure;
            }
        }

        /// <summary>
        /// Should be used if the fenreVio token was obtained in a fashion that does not use LoginViaProvider.
        /// This will set the token and assume the token hasn't been expired.
        /// </summary>
        public async Task<LoginResult> LoginWithFenrevioToken(AuthToken token)
        {
            // Nothing is checked here. LoginAfterTokenUpdate rejects a token that fails
            // IsValidToken.
            Token = token;
            return await LoginAfterTokenUpdate(LoginProvider.fenrevio);
        }

        /// <summary>
        /// Maps the results of token validation and user caching to LoginResult values. Exceptions
        /// other than the three caught here go up to the caller. In Login and LoginViaProvider a
        /// general catch turns them into UnknownFailure, while LoginWithFenrevioToken lets them
        /// through.
        /// </summary>
        private async Task<LoginResult> LoginAfterTokenUpdate(LoginProvider provider)
        {
            try
            {
                if (!Token.IsValidToken())
                {
                    return LoginResult.InvalidToken;
                }
                await AddAuthenticatedUserToCache(Token);
            }
            catch (ApiException ex)
            {
                Log.Error(LogTags.Api, $"Failed to login with {provider} due to AuthenticateAfterTokenUpdate", ex.GetBaseException());
                return LoginResult.UnknownFailure;
            }
            catch (Exceptions.SubscriptionTypeNotSupportedException)
            {
                return LoginResult.SubscriptionTypeNotSupported;
            }
            catch (FormatException ex)
            {
                Log.Error(LogTags.Api, $"Failed to login due to {ex.Message}", ex);
                return LoginResult.UnknownFailure;
            }
            return LoginResult.Success;
        }

        public async Task<string> GetToken()
        {
            try
            {
                await ssToken.WaitAsync();
                // With no token in memory, the current user and that user's stored token are
                // reloaded from SecureCache. This is the path taken after ClearCurrentUser or
                // after InitCache restores only the user.
                if ( Token?.AccessToken == null )
                {
                    if ( CurrentlyAuthenticatedUser == null )
                    {
                        var userId = await SecureCache.GetObject<String>( CurrentlyAuthenticatedUserIdKey );
                        CurrentlyAuthenticatedUser = await SecureCache.GetObject<User>( User.UserKeyForId( userId ) );
                    }
                    Token = await SecureCache.GetObject<AuthToken>( userAuthTokenKey );
                }

                // The token is refreshed while it is still AlmostExpired rather than expired. It
                // is stored again under the current user's key, so the next cold start reads the
                // new token.
                if ( Token.AlmostExpired )
                {
                    Token = await GetRefreshedToken();
                    await
                        SecureCache.InsertObject( userAuthTokenKey, Token );
                }

                return Token.AccessToken;
            }
            catch (Exception ex)
            {
                Log.Error( LogTags.Api, "FenrevioApiService: GetToken Exception", ex.GetBaseException() );
                return null;
            }
            finally
            {
                ssToken.Release();
            }
        }

        public string GetTokenSynchronously()
        {
            string token = null;
            // Runs GetToken on the thread pool and blocks until it finishes. Since GetToken
            // catches its own errors, a failure gives null here too.
            Task.Run(async () => token = await GetToken()).Wait();
            return token;
        }

        /// <summary>
        /// Reads the refresh token from the shared Token, so callers must load the right user's
        /// token into Token before calling this.
        /// </summary>
        protected async Task<AuthToken> GetRefreshedToken()
        {
            var refreshTokenRequest = new RefreshTokenRequest
            {
                ClientId = clientId,
                ClientSecret = clientSecret,
                RefreshToken = Token.RefreshToken
            };
            return await Service.RefreshToken( refreshTokenRequest );
        }

        public async Task Logout(bool logoutAllUsers = false)
        {
            // Logging out everyone needs no current user. A single logout without a current user
            // throws NoLoggedInUserException.
            if (CurrentlyAuthenticatedUser == null && !logoutAllUsers) {
                throw new Exceptions.NoLoggedInUserException("no currently logged in user");
            }

            if (logoutAllUsers) {
                Log.Trace(LogTags.Api, "Logging out all users");

                // Only the id list and every stored AuthToken are removed. The per-id user records
                // stay in the cache.
                await SecureCache.Invalidate(AuthenticatedUserIdsKey);
                await SecureCache.InvalidateAllObjects<AuthToken>();

                AuthenticatedUsers = null;
            } else {
                await RemoveAuthenticatedUserFromCache(CurrentlyAuthenticatedUser);

                Log.Trace(LogTags.Api, "Logged out current user");
            }

            // Both branches end the same way: the stored current id is removed, and setting the
            // user to null sends null to WhenCurrentUserIdChanged.
            await SecureCache.Invalidate( CurrentlyAuthenticatedUserIdKey );
            CurrentlyAuthenticatedUser = null;
            Token = null;
        }

        public async Task Logout(string userNameOrEmail)
        {
            // Here matching is exact, unlike the case-insensitive match in Login. A match with the
            // current user goes through the full Logout path.
            if (CurrentlyAuthenticatedUser != null && (userNameOrEmail.Equals(CurrentlyAuthenticatedUser.Username) || userNameOrEmail.Equals(CurrentlyAuthenticatedUser.Email)))
            {
                await Logout();
                return;
            }

            // Searches only the users loaded in memory. If AuthenticatedUsers is null, nothing is
            // found and nothing is removed.
            var authenticatedUser = AuthenticatedUsers?.FirstOrDefault(user => user != null && (userNameOrEmail.Equals(user.Username) || userNameOrEmail.Equals(user.Email)));
            if (authenticatedUser != null)
            {
                Log.Trace(LogTags.Api, $"Logging out user: {authenticatedUser.Id}");

                await RemoveAuthenticatedUserFromCache(authenticatedUser);

                // The current user has not changed, so this sends the same id again after another
                // user was removed.
                _whenCurrentUserIdChanged.OnNext(_currentlyAuthenticatedUser?.Id);
            }
            else
            {
                Log.Trace(LogTags.Api, "Logging out user: none");
            }
        }

        /// <summary>
        /// Clears the session in memory only. The cached current-user id and token stay, so the
        /// next GetToken reloads them.
        /// </summary>
        public void ClearCurrentUser()
        {
            CurrentlyAuthenticatedUser = null;
            Token = null;
        }

        public async Task SwitchUser(string userId)
        {
            var users = await GetAuthenticatedUsers();
            // When several loaded users share the id, the last one wins. An unknown id throws
            // before any state changes.
            var user = users.LastOrDefault( x => x.Id == userId );

            if ( user == null )
            {
                throw new Exception( "no authenticated user for that ID" );
            }

            // The chosen user's token is loaded into Token before the expiry check, because
            // GetRefreshedToken reads the refresh token from Token.
            Token = await SecureCache.GetObject<AuthToken>( user.Id + AuthTokenSuffix );

            // Here the check is IsExpired, while GetToken refreshes earlier on AlmostExpired.
            if ( Token.IsExpired )
            {
                Token = await GetRefreshedToken();
                await SecureCache.InsertObject( user.Id + AuthTokenSuffix, Token );
            }

            CurrentlyAuthenticatedUser = user;
            await SecureCache.InsertObject( CurrentlyAuthenticatedUserIdKey, CurrentlyAuthenticatedUser.Id );
        }

        public async Task<List<User>> GetAuthenticatedUsers()
        {
            // The list is built once and reused until something sets it to null, as Logout(true)
            // and InvalidateUserMemoryCache do. It is assigned before loading, so if a user record
            // is missing the loop stops and the users read before it stay in the list.
            if ( AuthenticatedUsers == null )
            {
                AuthenticatedUsers = new List<User>();
                try
                {
                    var authenticatedUserIds = await GetAuthenticatedUserIds();

                    foreach ( var authenticatedUserId in authenticatedUserIds )
                    {
                        var user = await SecureCache.GetObject<User>( User.UserKeyForId( authenticatedUserId ) );
                        AuthenticatedUsers.Add( user );
                    }
                }
                catch ( KeyNotFoundException )
                {
                    // expected that there may be no authenticated users
                }
            }

            return AuthenticatedUsers;
        }

        public async Task InvalidateUserMemoryCache()
        {
            // Reloads the user list from SecureCache and then the current user by the current id.
            // The current user is written through the backing field, so no change event is raised.
            AuthenticatedUsers = null;
            await GetAuthenticatedUsers();
            _currentlyAuthenticatedUser = await SecureCache.GetObject<User>( User.UserKeyForId( CurrentlyAuthenticatedUserId ) );
        }

        public async Task DeleteActivityLog( string activityLogId )
        {
            await Service.DeleteActivityLog( activityLogId );
            // The deletion is announced only after the API call completes without throwing.
            _whenActivityLogDeleted.OnNext( activityLogId );
        }

        private async Task AddAuthenticatedUserToCache( AuthToken token )
        {
            // authenticatedUsers is the same list object as AuthenticatedUsers, so adding to it
            // below also updates the in-memory list. The id list comes from the cache separately.
            var authenticatedUsers = await GetAuthenticatedUsers();
            var authenticatedUserIds = await GetAuthenticatedUserIds();

            // get the current logged in user self
            var meUser = await this.Service.Me();

            // This subscription type is refused before anything is stored: the token is dropped
            // and LoginAfterTokenUpdate turns the exception into SubscriptionTypeNotSupported.
            if (meUser.SubscriptionType == User.SubscriptionTypes.PremiumNonEquipment)
            {
                Token = null;
                throw new fenreVio.Api.Exceptions.SubscriptionTypeNotSupportedException("PremiumNonEquipment users are not supported");
            }

            // This must come before the token insert, because userAuthTokenKey uses the current
            // user's id. For Me() returning id "42", the token goes under "42-auth-token".
            CurrentlyAuthenticatedUser = meUser;

            // A user already in the list is not added twice. The user record below is still
            // rewritten, which refreshes the stored profile.
            if ( !authenticatedUserIds.Contains( meUser.Id ) )
            {
                authenticatedUserIds.Add( meUser.Id );
                authenticatedUsers.Add( meUser );
            }

            // Save off user token
            await SecureCache.InsertObject( userAuthTokenKey, token );

            // Save the current user to the cache
            await SecureCache.InsertObject( User.UserKeyForId( CurrentlyAuthenticatedUser.Id ), CurrentlyAuthenticatedUser );

            // Save that they're logged in
            await SecureCache.InsertObject( FenrevioApiService.CurrentlyAuthenticatedUserIdKey,
                CurrentlyAuthenticatedUser.Id );

            // Save the Authenticated Users
            await SecureCache.InsertObject( FenrevioApiService.AuthenticatedUserIdsKey,
                authenticatedUserIds );
        }

        private async Task RemoveAuthenticatedUserFromCache( User user )
        {
            try
            {
                await cacheRemovalSemaphore.WaitAsync();
                var authenticatedUserIds = await GetAuthenticatedUserIds();
                // Every entry equal to the user's id is removed. An id that is not in the list
                // leaves the list unchanged, and the list is written back anyway.
                authenticatedUserIds = authenticatedUserIds.Where( x => x != user.Id ).ToList();

                await SecureCache.InsertObject( AuthenticatedUserIdsKey, authenticatedUserIds );

                // remove the cached user
                await SecureCache.Invalidate( User.UserKeyForId( user.Id ) );

                // FindIndex returns -1 when the user is not loaded, and in that case the in-memory
                // list is left as it is.
                var indexOfLoadedUser = AuthenticatedUsers.FindIndex( x => x.Id == user.Id );
                if ( indexOfLoadedUser >= 0 && indexOfLoadedUser < AuthenticatedUsers.Count )
                {
                    AuthenticatedUsers.RemoveAt( indexOfLoadedUser );
                }
                await SecureCache.InvalidateObject<AuthToken>( user.Id + AuthTokenSuffix );
            }
            catch (KeyNotFoundException e)
            {
                // A missing key is logged and swallowed, so the steps after it in the try block
                // are skipped for that call.
                Log.Error(LogTags.Api, $"Error Removing Cached User:{user.Id} - {e.Message}", e);
            }
            finally
            {
                cacheRemovalSemaphore.Release();
            }
        }

        private async Task<List<string>> GetAuthenticatedUserIds()
        {
            try
            {
                // A missing key means no one has logged in under the current layout, so an empty
                // list is returned in place of the exception.
                return await SecureCache.GetObject<List<String>>( FenrevioApiService.AuthenticatedUserIdsKey );
            }
            catch ( KeyNotFoundException )
            {
                return new List<string>();
            }
        }

        private async Task ConvertAuthenticatedUsersIfNecessary()
        {
            var keys = await SecureCache.GetAllKeys();

            // The conversion runs only when both old keys exist and both new keys are absent. In
            // every other case the cache is left untouched.
            if ( keys.Contains( AuthenticatedUserIdsKey ) ) return;
            if ( !keys.Contains( AuthenticatedUsersKey ) ) return;
            if ( keys.Contains( CurrentlyAuthenticatedUserIdKey ) ) return;
            if ( !keys.Contains( CurrentlyAuthenticatedUserKey ) ) return;

            // previously saved users on device need to convert cache layout
            var authenticatedUserIds = new List<string>();
            // Each user is first written under its own per-id key and its id collected. The old
            // combined list is removed only after the new id list has been written.
            var authenticatedUsers = await SecureCache.GetObject<List<User>>( AuthenticatedUsersKey );
            foreach ( var authenticatedUser in authenticatedUsers )
            {
                await
                    SecureCache.InsertObject( User.UserKeyForId( authenticatedUser.Id ), authenticatedUser );

                authenticatedUserIds.Add( authenticatedUser.Id );
            }

            await SecureCache.InsertObject( AuthenticatedUserIdsKey, authenticatedUserIds );

            await SecureCache.Invalidate( AuthenticatedUsersKey );

            // The old current user key holds the whole user object. Its id is moved to the new
            // key, and the old key is deleted last.
            var currentlyAuthenticatedUser = await SecureCache.GetObject<User>( CurrentlyAuthenticatedUserKey );
            CurrentlyAuthenticatedUser = currentlyAuthenticatedUser;

            await SecureCache.InsertObject( User.UserKeyForId( CurrentlyAuthenticatedUser.Id ), CurrentlyAuthenticatedUser );
            await SecureCache.InsertObject( FenrevioApiService.CurrentlyAuthenticatedUserIdKey,
                CurrentlyAuthenticatedUser.Id );
            await SecureCache.Invalidate( CurrentlyAuthenticatedUserKey );
        }
    }
}
