/*
 * Keeps the app's signed-in user state and builds the HTTP clients for the main API and the
 * gateway services, all from one environment object. SwitchEnvironment creates every client and
 * must run before any request; the constructor calls it first and then InitCache, which loads the
 * current user and the list of signed-in users from the secure blob cache. Login paths get an
 * AuthToken and then share LoginAfterTokenUpdate, which writes the user, its token and the id
 * lists to the secure cache. GetToken, RefreshToken and SwitchUser share the Token property, and
 * the per-user token key is built from the current user's id. Subjects announce user, environment,
 * token, logout and activity-log changes to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using fenreVio.Api.Exceptions;
using fenreVio.Api.Gateway;
using fenreVio.Api.Support;
using fenreVio.Api.Util;
using fenreVio.Logger;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Refit;
using Shire.Core.Analytics;
using Shire.Core.ConnectedApps.Api;
using Shire.Core.Hollywood;
using Shire.Core.Services;
using Shire.Core.Services.Api;

namespace fenreVio.Api
{
    /// <summary>
    /// Several accounts can be signed in at once, but only one is current. The user records and
    /// tokens live in SecureCache under keys built from user ids. The in-memory AuthenticatedUsers
    /// list mirrors the cached id list.
    /// </summary>
    public class FenrevioApiService : IFenrevioApiService
    {
        /// <summary>
        /// The two keys without the "-ids" suffix hold the older layout, with whole User objects.
        /// ConvertAuthenticatedUsersIfNecessary moves them to the id-based keys below.
        /// </summary>
        const String AuthenticatedUsersKey = "authenticated-users";
        const String AuthenticatedUserIdsKey = "authenticated-user-ids";

        const String CurrentlyAuthenticatedUserKey = "currently-authenticated-user";
        const String CurrentlyAuthenticatedUserIdKey = "currently-authenticated-user-id";
        /// <summary>
        /// Each user's token is cached under its id plus this suffix, so user "42" keeps its token
        /// at "42-auth-token".
        /// </summary>
        const String AuthTokenSuffix = "-auth-token";
        const String MoesifAppHeaderKey = "X-Moesif-Application-Id";

        protected HttpClient userInitiatedClient;
        protected HttpClient devGatewayApiClient;
        protected IFenrevioEnvironment devEnvironment;
        protected IFenrevioApi userInitiated;
        protected HttpClient gatewayApiClient;
        protected IIFitGatewayApi gatewayApi;
        protected IIFitGatewayApi devGatewayApi;
        /// <summary>
        /// Holds a one-shot status code that HandleResponse writes over the next response it sees,
        /// then clears.
        /// </summary>
        private HttpStatusCode? nextResponseStatusCode;

        private User _currentlyAuthenticatedUser;

        public IBlobCache Cache { get; set; }
        public IBlobCache SecureCache { get; set; }
        public AuthToken Token { get; set; }

        public string CurrentlyAuthenticatedUserId => CurrentlyAuthenticatedUser?.Id;
        public bool HasLoggedInUser => !string.IsNullOrEmpty(CurrentlyAuthenticatedUserId);
        /// <summary>
        /// Gives true for a premium user. For any other signed-in user, it gives the soft-paywall
        /// feature flag's value. With no user signed in, or if no feature flag manager can be
        /// resolved, it gives false.
        /// </summary>
        public bool HasPremiumOrEnabledUser
        {
            get
            {
                if (CurrentlyAuthenticatedUser?.Premium == true)
                {
                    return true;
                }

                if (HasLoggedInUser)
                {
                    if (this.featureFlagManager == null)
                    {
                        // The manager is resolved lazily on first use and kept in the field, so
                        // later reads skip the container lookup.
                        Mvx.TryResolve(out this.featureFlagManager);
                    }

                    return this.featureFlagManager?.IsFeatureEnabled(FeatureFlags.SoftPaywallEnabled) ?? false;
                }

                return false;
            }
        }
        public List<User> AuthenticatedUsers { get; set; }
        public string BasicAuth { get; set; }
        public bool GzipPostData { get; set; }

        /// <summary>
        /// These settings make snake_case property names and leave out nulls. Only the main
        /// IFenrevioApi client uses them; the gateway clients use default serializer settings.
        /// </summary>
        public JsonSerializerSettings JsonSerializerSettings { get; } = GetJsonSerializerSettings();

        static public JsonSerializerSettings GetJsonSerializerSettings()
        {
            return new JsonSerializerSettings
            {
                ContractResolver = new SnakeCasePropertyNamesContractResolver(),
                NullValueHandling = NullValueHandling.Ignore,
            };
        }

        protected Subject<string> _whenCurrentUserIdChanged = new Subject<string>();
        public IObservable<string> WhenCurrentUserIdChanged
        {
            get
            {
                return _whenCurrentUserIdChanged;
            }
        }

        protected Subject<IFenrevioEnvironment> _whenApiEnvironmentChanged = new Subject<IFenrevioEnvironment>();

        public IObservable<IFenrevioEnvironment> WhenApiEnvironmentChanged
        {
            get
            {
                return _whenApiEnvironmentChanged;
            }
        }

        protected Subject<string> _whenAccessTokenRefreshed = new Subject<string>();
        public IObservable<string> WhenAccessTokenRefreshed
        {
            get
            {
                return _whenAccessTokenRefreshed;
            }
        }

        protected Subject<string> _whenActivityLogDeleted = new Subject<string>();
        public IObservable<string> WhenActivityLogDeleted => _whenActivityLogDeleted;

        protected Subject<Unit> _whenLoggingOut = new Subject<Unit>();
        public IObservable<Unit> WhenLoggingOut
        {
            get
            {
                return _whenLoggingOut;
            }
        }

        /// <summary>
        /// cacheRemovalSemaphore lets only one user removal run at a time. ssCache serializes
        /// InitCache, so two concurrent initializations cannot run the format migration twice.
        /// </summary>
        private readonly SemaphoreSlim cacheRemovalSemaphore = new SemaphoreSlim(1);
        private readonly SemaphoreSlim ssCache = new SemaphoreSlim(1, 1);

        /// <summary>
        /// While spoofing is on, every read returns a new deep clone. Changes made to the returned
        /// object are therefore lost, and the real user is never altered.
        /// </summary>
        public User CurrentlyAuthenticatedUser
        {
            get
            {
                if (this.injectionService?.ShouldSpoofUser == true)
                {
                    return this.GetSpoofedUser();
                }

                return this._currentlyAuthenticatedUser;
            }
            private set
            {
                // Values are compared by Id alone. Assigning another object with the same Id (null
                // to null included) returns early: it does not replace the stored object and
                // raises no change event.
                if (this._currentlyAuthenticatedUser?.Id == value?.Id )
                {
                    return;
                }

                this._currentlyAuthenticatedUser = value;
                this._whenCurrentUserIdChanged.OnNext(this._currentlyAuthenticatedUser?.Id);
            }
        }

        /// <summary>
        /// Builds the spoofed view of the real user. The subscription type is overridden only when
        /// the injection service supplies one, and Premium is then recomputed. Example: a spoofed
        /// CoachPlus gives Premium true, and a spoofed Premium does too; any other type gives
        /// false.
        /// </summary>
        private User GetSpoofedUser()
        {
            if (this._currentlyAuthenticatedUser == null)
            {
                return null;
            }

            User spoofedUser = this._currentlyAuthenticatedUser.DeepClone();

            if(this.injectionService?.GetSpoofedSubscriptionType != null)
            {
                spoofedUser.SubscriptionType = this.injectionService.GetSpoofedSubscriptionType.GetValueOrDefault();
                spoofedUser.Premium = spoofedUser.SubscriptionType == User.SubscriptionTypes.Premium ||
                    spoofedUser.SubscriptionType == User.SubscriptionTypes.CoachPlus;
            }
            if(this.injectionService?.ShouldSpoofIsVelleNiaUser == true)
            {
                spoofedUser.IsVelleNiaUser = true;
            }

            return spoofedUser;
        }

        bool _useDebugEndpoint = false;
        /// <summary>
        /// Changing the flag rebuilds all clients for the current environment, so the main client's
        /// base address moves between Endpoint and DebugEndpoint. Setting the same value does
        /// nothing.
        /// </summary>
        public bool UseDebugEndpoint
        {
            set
            {
                if (value == _useDebugEndpoint)
                    return;
                _useDebugEndpoint = value;
                SwitchEnvironment(_environment);
            }
        }

        IFenrevioEnvironment _environment;
        public IFenrevioEnvironment Environment
        {
            get
            {
                return _environment;
            }
        }

        /// <summary>
        /// This key depends on whoever is current at the moment it is read. So callers must set
        /// CurrentlyAuthenticatedUser before they read or write the current user's token.
        /// </summary>
        private string userAuthTokenKey => CurrentlyAuthenticatedUserId + AuthTokenSuffix;

        protected IFeatureFlagManager featureFlagManager = null;

        /// <summary>
        /// Each setup is registered in gatewayServices under its ServiceType. Two setups with the
        /// same ServiceType would make Dictionary.Add throw in SwitchEnvironment.
        /// </summary>
        readonly List<FenreVioGatewayApiSetup> gatewayServiceSetups = new List<FenreVioGatewayApiSetup>
        {
            new FenreVioOreillyApiGatewayApiSetup(),
            new FenreVioOmniusApiGatewayApiSetup(),
            new FenreVioLycanApiGatewayApiSetup(),
            new JalneRexUpdatesSnakeCaseApiSetup(),
            new WolfDashboardService(),
            new FenreVioVideoServiceApiGatewayApiSetup(),
            new FenreVioCeolApiGatewayApiSetup(),
            new FenreVioConnectedAppsApiSetup(),
            new FenreVioPsychicApiGatewayApiSetup(),
        };
        private readonly IFenrevioApiInjectionService injectionService;

        /// <summary>
        /// These are registered in a separate dictionary and only for the Test environment, so a
        /// type can appear both here and in the main list.
        /// </summary>
        readonly List<FenreVioGatewayApiSetup> devGatewayServiceSetups = new List<FenreVioGatewayApiSetup>
        {
            // you can add development only here
            new WolfDashboardService(),
        };
        Dictionary<Type, IGenericFenreVioGatewayApi> gatewayServices = new Dictionary<Type, IGenericFenreVioGatewayApi>();
        Dictionary<Type, IGenericFenreVioGatewayApi> devGatewayServices = new Dictionary<Type, IGenericFenreVioGatewayApi>();
        readonly IAuthenticatedHttpClientHandlerFactory authHandlerFactory;
        readonly bool isDebug;

        string clientId;
        string clientSecret;

        /// <summary>
        /// Runs SwitchEnvironment before InitCache because clients and credentials must exist
        /// before any cache-driven request is made. InitCache's task is not awaited here.
        /// </summary>
        public FenrevioApiService(IBlobCacheService cacheService, IFenrevioEnvironment environment, IAuthenticatedHttpClientHandlerFactory authHandlerFactory, Boolean gzipPostData = true, Boolean isDebug = false, IFenrevioApiInjectionService injectionService = null)
        {
            Cache = cacheService.LocalMachine;
            SecureCache = cacheService.Secure;
            GzipPostData = gzipPostData;
            this.authHandlerFactory = authHandlerFactory;
            this.injectionService = injectionService;
            this.isDebug = isDebug;
            SwitchEnvironment(environment);
            InitCache();
        }

        /// <summary>
        /// Looks up the client built for T by the last SwitchEnvironment. If the type was never
        /// registered it throws, rather than returning null.
        /// </summary>
        public T GetGatewayService<T>() where T : class, IGenericFenreVioGatewayApi
        {
            IGenericFenreVioGatewayApi service;
            gatewayServices.TryGetValue(typeof(T), out service);
            if (service == null)
            {
                throw new Exception(String.Format("Service of type {0} not found", typeof(T)));
            }
            return service as T;
        }

        /// <summary>
        /// Outside the Test environment this gives null. Inside Test, a type not in
        /// devGatewayServiceSetups throws.
        /// </summary>
        public T GetDevGatewayService<T>() where T : class, IGenericFenreVioGatewayApi
        {
            if (Environment.EnvironmentType != Environments.Environments.Test)
                return null;
            IGenericFenreVioGatewayApi service;
            devGatewayServices.TryGetValue(typeof(T), out service);
            if (service == null)
            {
                throw new Exception(String.Format("Service of type {0} not found", typeof(T)));
            }
            return service as T;
        }

        bool cacheInitialized = false;
        
        /// <summary>
        /// Does nothing when no one is signed in. It writes the backing field directly, so the id
        /// setter's equality check is skipped and WhenCurrentUserIdChanged does not fire.
        /// </summary>
        public async Task<User> RefreshCurrentlyAuthenticatedUser()
        {
            if (CurrentlyAuthenticatedUser == null)
            {
                return null;
            }
            _currentlyAuthenticatedUser = await DataObjects.User.GetMe(this, false, true);
            return _currentlyAuthenticatedUser;
        }

        protected virtual AuthenticatedHttpClientHandler CreateAuthHandler()
        {
            return authHandlerFactory.Create(this);
        }

        /// <summary>
        /// Rebuilds everything that depends on the environment. One auth handler is shared by all
        /// clients. The debug endpoint and the MoesifAppHeaderKey header are used only when isDebug
        /// or _useDebugEndpoint is set. Gateway services are cleared and regenerated, and dev
        /// services exist only for Test. _environment is set, and the event raised, only after
        /// every client is ready.
        /// </summary>
        public void SwitchEnvironment(IFenrevioEnvironment environment)
        {
            clientId = environment.ClientId;
            clientSecret = environment.ClientSecret;
            // The Basic credential is the Base64 of "clientId:clientSecret". For example, id "a"
            // and secret "b" give "YTpi".
            BasicAuth = Base64Encode(clientId + ":" + clientSecret);
            var handler = CreateAuthHandler();
            var baseEndPoint = environment.Endpoint;
            if (isDebug || _useDebugEndpoint)
                baseEndPoint = environment.DebugEndpoint;
            var settings = new RefitSettings()
            {
                ContentSerializer = new NewtonsoftJsonContentSerializer(JsonSerializerSettings),
                TransportExceptionFactory = (request, exception, token) => exception,
            };
            userInitiatedClient = new HttpClient(handler);
            userInitiatedClient.BaseAddress = new Uri(baseEndPoint);
            if (isDebug || _useDebugEndpoint)
                userInitiatedClient.DefaultRequestHeaders.Add(MoesifAppHeaderKey, environment.MoesifApplicationId);
            userInitiated = RestService.For<IFenrevioApi>(userInitiatedClient, settings);

            gatewayApiClient = new HttpClient(handler);
            gatewayApiClient.BaseAddress = new Uri(environment.BaseGatewayAPIUrl);
            gatewayApi = RestService.For<IIFitGatewayApi>(gatewayApiClient, new RefitSettings { ContentSerializer = new NewtonsoftJsonContentSerializer(), TransportExceptionFactory = (request, exception, token) => exception });
            gatewayServices.Clear();
            foreach (var setup in gatewayServiceSetups)
            {
                gatewayServices.Add(setup.ServiceType, setup.GenerateRestService(gatewayApiClient) as IGenericFenreVioGatewayApi);
            }

            devEnvironment = null;
            devGatewayApiClient = null;
            devGatewayApi = null;
            devGatewayServices.Clear();
            if (environment.EnvironmentType == Environments.Environments.Test)
            {
                devEnvironment = new IxraTiaEnvironment(new string[] {environment.ClientId}, new string[] {environment.ClientSecret});
                devGatewayApiClient = new HttpClient(handler);
                devGatewayApiClient.BaseAddress = new Uri(devEnvironment.BaseGatewayAPIUrl);
                devGatewayApi = RestService.For<IIFitGatewayApi>(devGatewayApiClient, new RefitSettings { ContentSerializer = new NewtonsoftJsonContentSerializer(), TransportExceptionFactory = (request, exception, token) => exception });
                foreach (var setup in devGatewayServiceSetups)
                {
                    devGatewayServices.Add(setup.ServiceType, setup.GenerateRestService(devGatewayApiClient) as IGenericFenreVioGatewayApi);
                }
            }
            _environment = environment;
            _whenApiEnvironmentChanged.OnNext(_environment);
        }

        /// <summary>
        /// On the first successful run only, it migrates the old cache format before reading. A
        /// missing current-user id or user record leaves CurrentlyAuthenticatedUser as it was. Any
        /// other error is logged and rethrown, and cacheInitialized stays false, so the migration
        /// check runs again on the next call.
        /// </summary>
        public async Task InitCache()
        {
            try
            {
                await this.ssCache.WaitAsync();

                if (!this.cacheInitialized)
                {
                    await ConvertAuthenticatedUsersIfNecessary();
                }

                try
                {
                    var userId = await SecureCache.GetObject<string>(CurrentlyAuthenticatedUserIdKey);
                    CurrentlyAuthenticatedUser = await SecureCache.GetObject<User>(User.UserKeyForId(userId));
                }
                catch (KeyNotFoundException)
                {
                }

                await GetAuthenticatedUsers();
                cacheInitialized = true;
            }
            catch (Exception e)
            {
                Log.Trace("Api", "Error initializing cache: " + e);
                throw;
            }
            finally
            {
                this.ssCache.Release();
            }
        }

        /// <summary>
        /// Signs out every user, but only if any are loaded in memory. It then wipes both caches
        /// completely, which also removes per-user records that Logout(true) leaves behind.
        /// </summary>
        public async Task ResetEnvironment()
        {
            Log.Trace("Api", $"Resetting environment, # of authed users: {AuthenticatedUsers?.Count}");
            if (AuthenticatedUsers?.Count > 0)
                await Logout(true);
            await Cache.InvalidateAll().ToTask().ConfigureAwait(false);
            await SecureCache.InvalidateAll().ToTask().ConfigureAwait(false);
        }

        public static String Base64Encode(String plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        public IFenrevioApi Service
        {
            get
            {
                return userInitiated;
            }
        }

        public IIFitGatewayApi GatewayService => this.gatewayApi;

        public HttpClient Client
        {
            get
            {
                return userInitiatedClient;
            }
        }

        /// <summary>
        /// If a stored user's username or email matches, ignoring case, no request is made. If no
        /// one is current, that user becomes current and its cached token is loaded through
        /// GetToken. Otherwise the password flow runs. A 403 maps to InvalidPassword, and any other
        /// failure maps to UnknownFailure.
        /// </summary>
        public async Task<LoginResult> Login(String username, String password)
        {
            var authenticatedUsers = await GetAuthenticatedUsers();
            var alreadyAuthenticatedUser = authenticatedUsers.Any(x =>
                (x?.Username?.Equals(username, StringComparison.OrdinalIgnoreCase) == true) ||
                (x?.Email?.Equals(username, StringComparison.OrdinalIgnoreCase) == true));
            if (alreadyAuthenticatedUser)
            {
                if (CurrentlyAuthenticatedUser == null)
                {
                    CurrentlyAuthenticatedUser = authenticatedUsers.FirstOrDefault(x =>
                        (x?.Username?.Equals(username, StringComparison.OrdinalIgnoreCase) == true) ||
                        (x?.Email?.Equals(username, StringComparison.OrdinalIgnoreCase) == true));
                    await this.GetToken();
                }
                return LoginResult.AlreadyLoggedIn;
            }
            try
            {
                var request = new AuthTokenRequest
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    Password = password,
                    Username = username,
                };
                Token = await request.PasswordFlow(this);
                return await LoginAfterTokenUpdate(LoginProvider.fenrevio);
            }
            catch (Refit.ApiException e) when (e.StatusCode == HttpStatusCode.Forbidden)
            {
                return LoginResult.InvalidPassword;
            }
            catch (Exception e)
            {
                Log.Error("Api", "Failure to Authenticate", e.GetBaseException());
                return LoginResult.UnknownFailure;
            }
        }

        public async Task<LoginResult> LoginViaProvider(String accessToken, LoginProvider provider)
        {
            List<User> authenticatedUsers;
            authenticatedUsers = await GetAuthenticatedUsers();
            // The provider token is compared with each stored user's Facebook and Google values,
            // so an account added with either provider counts as already signed in.
            var alreadyAuthenticatedUser = authenticatedUsers.Any(x => x.Facebook == accessToken || x.Google == accessToken);
            if (alreadyAuthenticatedUser)
            {
                if (CurrentlyAuthenticatedUser == null)
                {
                    CurrentlyAuthenticatedUser = authenticatedUsers.FirstOrDefault(x => x.Facebook == accessToken || x.Google == accessToken);
                    await this.GetToken();
                }
                return LoginResult.AlreadyLoggedIn;
            }
            try
            {
                var request = new ThirdPartyAuthTokenRequest
                {
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    Provider = provider.ToString(),
                    ProviderToken = accessToken,
                };
                Token = await Service.AuthProviderFlow(request);
                return await LoginAfterTokenUpdate(provider);
            }
            catch (Refit.ApiException e)
            {
                // Only a 403 whose body carries that exact message maps to
                // NeedsThirdPartyAssociation. A body that cannot be parsed is logged and falls
                // through to UnknownFailure.
                if (e.StatusCode == HttpStatusCode.Forbidden)
                {
                    try
                    {
                        var authenticatedError = JsonConvert.DeserializeObject<AuthenticateViaProviderError>(e.Content);
                        // Only this exact server message, for a non-fenreVio provider, asks the
                        // user to link accounts. Any other 403 is UnknownFailure.
                        if (provider != LoginProvider.fenrevio && "Provider user is not an fenreVio user.".Equals(authenticatedError.Message))
                        {
                            return LoginResult.NeedsThirdPartyAssociation;
                        }
                    }
                    catch (Exception convertException)
                    {
                        Log.Error("Api", "Failed deserializing non-fenreVio user", convertException.GetBaseException());
                    }
                }
                return LoginResult.UnknownFailure;
            }
            catch (Exception e)
            {
                Log.Error("Api", "Failed AuthenticateViaProvider", e.GetBaseException());
                return LoginResult.UnknownFailure;
            }
        }

        /// <summary>
        /// Skips the network login and uses the given token directly. An invalid token gives
        /// InvalidToken and leaves the cache as it was.
        /// </summary>
        public async Task<LoginResult> LoginWithFenrevioToken(AuthToken token)
        {
            this.Token = token;
            return await this.LoginAfterTokenUpdate(LoginProvider.fenrevio);
        }

        /// <summary>
        /// Token must already hold the new token. AddAuthenticatedUserToCache then fetches the user
        /// and stores it. Exceptions other than the three caught here propagate to the caller.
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
            catch (Refit.ApiException e)
            {
                Log.Error("Api", $"Failed to login with {provider} due to AuthenticateAfterTokenUpdate", e.GetBaseException());
                return LoginResult.UnknownFailure;
            }
            catch (SubscriptionTypeNotSupportedException)
            {
                return LoginResult.SubscriptionTypeNotSupported;
            }
            catch (FormatException e)
            {
                Log.Error("Api", "Failed to login due to " + e.Message, e);
                return LoginResult.UnknownFailure;
            }
            return LoginResult.Success;
        }

        /// <summary>
        /// Shared by GetToken and RefreshToken, so only one of them reads or replaces Token at a
        /// time.
        /// </summary>
        protected readonly SemaphoreSlim ssToken = new SemaphoreSlim(1, 1);
        /// <summary>
        /// With no token in memory, it restores the current user (if needed) and that user's token
        /// from SecureCache. A token close to expiry is refreshed and saved back. Every failure,
        /// including a missing cache key, is logged and gives null instead of throwing.
        /// </summary>
        public async Task<string> GetToken()
        {
            try
            {
                await this.ssToken.WaitAsync();

                if (Token?.AccessToken == null)
                {
                    if (CurrentlyAuthenticatedUser == null)
                    {
                        var userId = await SecureCache.GetObject<string>(CurrentlyAuthenticatedUserIdKey);
                        CurrentlyAuthenticatedUser = await SecureCache.GetObject<User>(User.UserKeyForId(userId));
                    }
                    Token = await SecureCache.GetObject<AuthToken>(userAuthTokenKey);
                    if (Token == null)
                    {
                        Log.Error("Api", "Token returned from the SecureCache was null, returning null.");
                        return null;
                    }
                    if (Token.AccessToken == null)
                    {
                        Log.Error("Api", "Token.AccessToken returned from the SecureCache was null, returning null.");
                        return null;
                    }
                }
                if (Token.AlmostExpired)
                {
                    Token = await GetRefreshedToken();
                    await SecureCache.InsertObject<AuthToken>(userAuthTokenKey, Token);
                }
                return Token.AccessToken;
            }
            catch (NullReferenceException nul) {
                Log.Error("Api", "FenrevioApiService: GetToken Null Exception", nul);
                return null;
            }
            catch (Exception e) {
                Log.Error("Api", "FenrevioApiService: GetToken Exception", e.GetBaseException());
                return null;
            }
            finally
            {
                this.ssToken.Release();
            }            
        }

        public string GetTokenSynchronously()
        {
            string token = null;
            // Blocks the caller until GetToken finishes. Task.Run keeps GetToken's continuations
            // off the calling thread's synchronization context while that thread waits.
            Task.Run(async () => token = await GetToken()).Wait();
            return token;
        }

        /// <summary>
        /// Always asks the server for a new token, whatever the expiry. The refreshed event is
        /// raised after the semaphore is released, and only on success. A failure returns null with
        /// no event.
        /// </summary>
        public virtual async Task<String> RefreshToken()
        {
            String accessToken;
            try
            {
                await this.ssToken.WaitAsync();

                Token = await GetRefreshedToken();
                await SecureCache.InsertObject<AuthToken>(userAuthTokenKey, Token);
                accessToken = Token.AccessToken;
            }
            catch (Exception e)
            {
                Log.Error("Api", "FenrevioApiService: RefreshToken Exception", e.GetBaseException());
                return null;
            }
            finally
            {
                this.ssToken.Release();
            }
            _whenAccessTokenRefreshed.OnNext(accessToken);
            return accessToken;
        }

        /// <summary>
        /// Uses the refresh token of whatever Token holds now. SwitchUser relies on this by loading
        /// the target user's token before calling it.
        /// </summary>
        protected async Task<AuthToken> GetRefreshedToken()
        {
            var request = new RefreshTokenRequest()
            {
                ClientId = clientId,
                ClientSecret = clientSecret,
                RefreshToken = Token.RefreshToken
            };
            return await Service.RefreshToken(request);
        }

        /// <summary>
        /// Loads the in-memory list first so that AuthenticatedUsers is non-null before the Add
        /// below. A PremiumNonEquipment user clears Token and throws before anything is cached. The
        /// current user is set before the token is saved because userAuthTokenKey is built from the
        /// current user's id.
        /// </summary>
        private async Task AddAuthenticatedUserToCache(AuthToken token)
        {
            await GetAuthenticatedUsers();
            var authUserIds = await GetAuthenticatedUserIds();

            var user = await User.FetchMe(this);

            Log.Trace("User", $"Attempting to add user to authenticated users list [id: {user.Id}]");

            if (user.SubscriptionType == User.SubscriptionTypes.PremiumNonEquipment)
            {
                this.Token = null;
                Log.Trace("User", $"Can not add {User.SubscriptionTypes.PremiumNonEquipment} users to auth list [id: {user.Id}]");
                throw new SubscriptionTypeNotSupportedException("PremiumNonEquipment users are not supported");
            }

            CurrentlyAuthenticatedUser = user;
            // Re-signing an existing user does not duplicate it in either list. Its record and
            // token in the cache are still overwritten.
            if (!authUserIds.Contains(user.Id))
            {
                authUserIds.Add(user.Id);
                AuthenticatedUsers.Add(user);
            }

            await SecureCache.InsertObject<AuthToken>(userAuthTokenKey, token);
            await SecureCache.InsertObject<User>(User.UserKeyForId(CurrentlyAuthenticatedUser.Id), CurrentlyAuthenticatedUser);
            await SecureCache.InsertObject(CurrentlyAuthenticatedUserIdKey, CurrentlyAuthenticatedUser.Id);
            await SecureCache.InsertObject(AuthenticatedUserIdsKey, authUserIds);

            Log.Trace("User", $"Finished adding user to authenticated users list [id: {user.Id}]");
        }

        /// <summary>
        /// Removes the user from the cached id list, its user record, the in-memory list and its
        /// token. A KeyNotFoundException is logged and swallowed, other exceptions propagate, and
        /// the semaphore is released in every case.
        /// </summary>
        private async Task RemoveAuthenticatedUserFromCache(User user)
        {
            try
            {
                await this.cacheRemovalSemaphore.WaitAsync();

                Log.Trace("User", $"Attempting to remove user from authenticated users list [id: {user.Id}]");

                var allAuthUsers = await GetAuthenticatedUserIds();

                allAuthUsers = allAuthUsers.Where(x => x != user.Id).ToList();

                await SecureCache.InsertObject(AuthenticatedUserIdsKey, allAuthUsers);
                await SecureCache.Invalidate(User.UserKeyForId(user.Id));
                var index = AuthenticatedUsers.FindIndex(x => x.Id == user.Id);
                // FindIndex returns -1 when the user is not in memory, so this check turns that
                // case into a no-op.
                if (index >= 0 && index < AuthenticatedUsers.Count)
                    AuthenticatedUsers.RemoveAt(index);
                await SecureCache.InvalidateObject<AuthToken>(user.Id + AuthTokenSuffix);
            }
            catch (KeyNotFoundException ex)
            {
                Log.Error("Api", $"Error Removing Cached User:{user.Id} - {ex.Message}", ex);
            }
            finally
            {
                Log.Trace("User", $"Finished attempting to remove user from auth list [id: {user.Id}]");
                this.cacheRemovalSemaphore.Release();
            }
        }

        /// <summary>
        /// The logging-out event fires before any cache change, so subscribers still see the old
        /// user. Signing out all users drops the id list and every cached AuthToken and empties the
        /// memory list. Signing out one user removes only the current one. Either way, no one is
        /// current afterwards.
        /// </summary>
        public async Task
Logout(bool logoutAllUsers = false)
        {
            _whenLoggingOut.OnNext(Unit.Default);

            if (logoutAllUsers)
            {
                Log.Trace("Api", "Logging out all users");
                await SecureCache.Invalidate(AuthenticatedUserIdsKey);
                await SecureCache.InvalidateAllObjects<AuthToken>();
                AuthenticatedUsers = null;
            }
            else
            {
                await RemoveAuthenticatedUserFromCache(CurrentlyAuthenticatedUser);
                Log.Trace("Api", "Logged out current user");
            }

            await SecureCache.Invalidate(CurrentlyAuthenticatedUserIdKey);
            CurrentlyAuthenticatedUser = null;
            Token = null;
        }

        /// <summary>
        /// Only a Refit ApiException is turned into false. On success, only the current user is
        /// signed out.
        /// </summary>
        public async Task<bool> DeleteAccount()
        {
            try
            {
                await Service.DeleteUser(CurrentlyAuthenticatedUserId);
            }
            catch (Refit.ApiException e)
            {
                Log.Error("Api", $"Account {CurrentlyAuthenticatedUserId} not deleted: {(int)e.StatusCode}", e);
                return false;
            }

            Log.Trace("Api", "Deleted the account of user: " + CurrentlyAuthenticatedUserId);
            await Logout(false);
            return true;
        }

        /// <summary>
        /// Matching uses a case-sensitive comparison with Username or Email. Signing out a user
        /// other than the current one keeps the current user but re-raises its id, so subscribers
        /// can refresh the user list.
        /// </summary>
        public async Task Logout(String userNameOrEmail)
        {
            Func<User, bool> matchesUser = x => x != null && (userNameOrEmail.Equals(x.Username) || userNameOrEmail.Equals(x.Email));
            if (matchesUser(this.CurrentlyAuthenticatedUser))
            {
                await Logout(false);
                return;
            }

            var user = AuthenticatedUsers?.FirstOrDefault(matchesUser);
            if (user != null)
            {
                Log.Trace("Api", "Logging out user: " + user.Id);
                await RemoveAuthenticatedUserFromCache(user);
                _whenCurrentUserIdChanged.OnNext(_currentlyAuthenticatedUser?.Id);
            }
            else
            {
                Log.Trace("Api", "Logging out user: none");
            }
        }

        /// <summary>
        /// Clears only memory. The cached current-user id stays, so a later GetToken reloads this
        /// same user and its token from SecureCache.
        /// </summary>
        public void ClearCurrentUser()
        {
            CurrentlyAuthenticatedUser = null;
            Token = null;
        }

        /// <summary>
        /// If several stored users share the id, the last match wins. Its token is loaded and, if
        /// expired, refreshed under that user's own key. The current user is changed only after
        /// that succeeds, and the new id is then persisted. An unknown id throws.
        /// </summary>
        public async Task SwitchUser(String userId)
        {
            Log.Trace("User", $"Attempting to switch to user with id [{userId}]");

            var allAuthUsers = await GetAuthenticatedUsers();

            Log.Trace("User", $"Got {allAuthUsers.Count} authenticated users.");

            var userToSwitchTo = allAuthUsers.LastOrDefault(x => x.Id == userId);

            if (userToSwitchTo == null)
            {
                Log.Trace("User", $"Failed to find authenticated user while switching [id: {userId}]");
                throw new Exception("no authenticated user for that ID");
            }

            Log.Trace("User", $"The user with id [{userId}] is authenticated.");

            var previousToken = Token;
            try
            {
            Token = await SecureCache.GetObject<AuthToken>(userToSwitchTo.Id + AuthTokenSuffix);

            Log.Trace("User", $"Got AuthToken for user with id [{userId}].");

            if (Token.IsExpired)
            {
                Log.Trace("User", $"AuthToken for user with id [{userId}] is expired.");

                Token = await GetRefreshedToken();

                Log.Trace("User", $"Got refreshed AuthToken for user with id [{userId}].");

                // The explicit id is used because userAuthTokenKey still points to the previous
                // user at this point.
                await SecureCache.InsertObject<AuthToken>(userToSwitchTo.Id + AuthTokenSuffix, Token);

                Log.Trace("User", $"Inserted AuthToken for user with id [{userId}].");
            }
            }
            catch
            {
                // The current user has not changed, so its own token is put back.
                Token = previousToken;
                throw;
            }
            CurrentlyAuthenticatedUser = userToSwitchTo;
            Log.Trace("User", $"Set CurrentlyAuthenticatedUser to user with id [{userId}].");
            await SecureCache.InsertObject(CurrentlyAuthenticatedUserIdKey, CurrentlyAuthenticatedUser.Id);

            Log.Trace("User", $"Successfully switched to user with id [{userId}]");
        }

        /// <summary>
        /// Builds the memory list from the cached ids once and returns the same list until
        /// something sets it back to null. Ids whose user record is missing are reported and pruned
        /// from the cache: ids [a, b, c] with b missing save [a, c]. A null record is skipped but
        /// not pruned.
        /// </summary>
        public async Task<List<User>> GetAuthenticatedUsers()
        {
            if (AuthenticatedUsers == null)
            {
                AuthenticatedUsers = new List<User>();

                var authUsers = await GetAuthenticatedUserIds();
                var unauthedUsers = new List<string>();

                foreach (var userId in authUsers)
                {
                    try
                    {
                        var user = await SecureCache.GetObject<User>(User.UserKeyForId(userId));

                        if (user != null)
                        {
                            AuthenticatedUsers.Add(user);
                        }
                    }
                    catch (KeyNotFoundException ex)
                    {
                        Log.Trace("User", $"Could not find a user for id [{userId}]");

                        unauthedUsers.Add(userId);

                        if (Mvx.TryResolve(out ICoreAnalytics analytics))
                        {
                            analytics.HandledKeyNotFoundForUserError(userId, ex);
                        }
                    }
                }

                if (unauthedUsers.Count > 0)
                {
                    var temp2 = authUsers.Except(unauthedUsers).ToList();
                    // selently remove from auth list since we don't even have users anymore in secure cache
                    await SecureCache.InsertObject(AuthenticatedUserIdsKey, temp2);
                }
            }
            return AuthenticatedUsers;
        }

        /// <summary>
        /// Forces a reload of the user list and the current user from SecureCache. It writes the
        /// field directly, so no id-changed event fires.
        /// </summary>
        public async Task InvalidateUserMemoryCache()
        {
            AuthenticatedUsers = null;
            await GetAuthenticatedUsers();
            _currentlyAuthenticatedUser = await SecureCache.GetObject<User>(User.UserKeyForId(CurrentlyAuthenticatedUserId));
        }

        /// <summary>
        /// The deleted event fires only after the delete succeeds. A failure propagates with no
        /// notification.
        /// </summary>
        public async Task DeleteActivityLog(String activityLogId)
        {
            await ActivityLog.Delete(this, activityLogId);
            _whenActivityLogDeleted.OnNext(activityLogId);
        }

        public void SetNextResponse(HttpStatusCode? httpStatusCode)
        {
            this.nextResponseStatusCode = httpStatusCode;
        }

        /// <summary>
        /// Applies a status code set by SetNextResponse to exactly one response. For example, after
        /// SetNextResponse(Unauthorized), the next response becomes 401 and later responses are
        /// left alone.
        /// </summary>
        public void HandleResponse(HttpResponseMessage response)
        {
            if (response == null)
            {
                return;
            }

            if (this.nextResponseStatusCode != null)
            {
                response.StatusCode = this.nextResponseStatusCode.Value;
                this.nextResponseStatusCode = null;
            }
        }

        /// <summary>
        /// A missing key gives a fresh empty list, but that list is not written to the cache here.
        /// </summary>
        async Task<List<string>> GetAuthenticatedUserIds()
        {
            try
            {
                var userIds = await SecureCache.GetObject<List<string>>(AuthenticatedUserIdsKey);
                Log.Trace("User", $"Found {userIds.Count} users on authenticated user list.");
                return userIds;
            }
            catch (KeyNotFoundException)
            {
                Log.Trace("User", $"No authenticated user list found in cache.  Initializing a new list.");

                return new List<string>();
            }
        }

        /// <summary>
        /// Migrates only when both old keys exist and neither new key does. Each old User is copied
        /// under its own key, the id list is written, and then the old keys are removed. For
        /// example, keys {authenticated-users, currently-authenticated-user} migrate, while any
        /// cache already holding authenticated-user-ids is left alone.
        /// </summary>
        async Task ConvertAuthenticatedUsersIfNecessary()
        {
            var keys = await SecureCache.GetAllKeys();

            var containsOldList = keys.Contains(AuthenticatedUsersKey);
            var containsOldValue = keys.Contains(CurrentlyAuthenticatedUserKey);
            var containsNewList = keys.Contains(AuthenticatedUserIdsKey);
            var containsNewValue = keys.Contains(CurrentlyAuthenticatedUserIdKey);

            if (containsNewList || !containsOldList || containsNewValue || !containsOldValue)
            {
                return;
            }

            var idsList = new List<string>();

            var users = await SecureCache.GetObject<List<User>>(AuthenticatedUsersKey);

            foreach (var user in users)
            {
                await SecureCache.InsertObject<User>(User.UserKeyForId(user.Id), user);

                idsList.Add(user.Id);
            }

            await SecureCache.InsertObject<List<string>>(AuthenticatedUserIdsKey, idsList);

            await SecureCache.Invalidate(AuthenticatedUsersKey);

            var currentUser = await SecureCache.GetObject<User>(CurrentlyAuthenticatedUserKey);

            await SecureCache.InsertObject<User>(User.UserKeyForId(currentUser.Id), currentUser);

            await SecureCache.InsertObject(CurrentlyAuthenticatedUserIdKey, currentUser.Id);

            await SecureCache.Invalidate(CurrentlyAuthenticatedUserKey);
        }
    }
}
