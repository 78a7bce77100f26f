/*
 * Defines the contract of the main API service: login by password, provider token or existing
 * token, token refresh, multi-user switching and logout, environment switching, and factories for
 * the gateway Refit clients. It also exposes caches, the HTTP client, JSON settings, and
 * observables that announce user, environment, token, logout and activity-log changes, so other
 * code can react without polling.
 */
using fenreVio.Api.DataObjects;
using fenreVio.Api.Environments;
using fenreVio.Api.Gateway;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace fenreVio.Api
{
	public interface IFenrevioApiService
	{
		Akavache.IBlobCache Cache { get; set; }

		Akavache.IBlobCache SecureCache { get; set; }

		AuthToken Token { get; set; }

		User CurrentlyAuthenticatedUser { get; }

		string CurrentlyAuthenticatedUserId { get; }

		bool HasPremiumOrEnabledUser { get; }

		bool HasLoggedInUser { get; }

		/// <summary>
		/// Write-only: callers can switch to the debug endpoint but cannot read the choice back.
		/// </summary>
		bool UseDebugEndpoint { set; }

		List<User> AuthenticatedUsers { get; }

		string BasicAuth { get; set; }

		IObservable<string> WhenCurrentUserIdChanged { get; }

		IObservable<IFenrevioEnvironment> WhenApiEnvironmentChanged { get; }

		IObservable<string> WhenActivityLogDeleted { get; }

		IObservable<System.Reactive.Unit> WhenLoggingOut { get; }

		IObservable<string> WhenAccessTokenRefreshed { get; }

		IFenrevioEnvironment Environment { get; }

		HttpClient Client { get; }

		IFenrevioApi Service { get; }

		IIFitGatewayApi GatewayService { get; }

		/// <summary>
		/// The type parameter must be a class implementing IGenericFenreVioGatewayApi, which limits
		/// it to the gateway interfaces declared with that base.
		/// </summary>
		T GetGatewayService<T>() where T : class, IGenericFenreVioGatewayApi;

		/// <summary>
		/// Takes the same constraint as GetGatewayService, but its name ties it to the Dev
		/// environment.
		/// </summary>
		T GetDevGatewayService<T>() where T : class, IGenericFenreVioGatewayApi;

		Task<User> RefreshCurrentlyAuthenticatedUser();

		Task<LoginResult> Login(string username, string password);

		Task<LoginResult> LoginViaProvider(string accessToken, LoginProvider provider);

		Task<LoginResult> LoginWithFenrevioToken(AuthToken token);

		Task<string> GetToken();

		/// <summary>
		/// Blocking counterpart of GetToken, for callers that cannot await.
		/// </summary>
		string GetTokenSynchronously();

		Task<string> RefreshToken();

		/// <summary>
		/// With the default of false, not every authenticated user is logged out; the string
		/// overload picks one user by name or email.
		/// </summary>
		Task Logout(bool logoutAllUsers = false);

		Task Logout(string userNameOrEmail);

		/// <summary>
		/// Deletes the signed-in user's account on the server, then signs it out here. False when
		/// the server refuses.
		/// </summary>
		Task<bool> DeleteAccount();

		Task<List<User>> GetAuthenticatedUsers();

		Task InvalidateUserMemoryCache();

		Task InitCache();

		Task SwitchUser(string userId);

		void SwitchEnvironment(IFenrevioEnvironment environment);

		Task ResetEnvironment();

		JsonSerializerSettings JsonSerializerSettings { get; }

		bool GzipPostData { get; set; }

		void ClearCurrentUser();

		Task DeleteActivityLog(string activityLogId);

		void SetNextResponse(HttpStatusCode? httpStatusCode);

		void HandleResponse(HttpResponseMessage response);
	}
}
