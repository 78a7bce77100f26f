/*
 * Declares the Graph API calls as a Refit interface and builds a client for it. Factory points an
 * HttpClient with a native message handler at the v2.6 Graph base address and serializes JSON with
 * snake-case names, omitting nulls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using fenreVio.Api.Support;
using ModernHttpClient;
using Refit;
using Shire.Core.Api.Facebook.DataObjects;


namespace Shire.Core.Api.Facebook {
	public interface IFacebookGraphAPI {
		/// <summary>
		/// Refit sends parameters not used in the path, such as access_token, as query-string
		/// values.
		/// </summary>
		[Get("/me?fields=id,email,birthday,first_name,last_name,gender")]
		Task<BasicProfileInfoResponse> GetBasicProfileInfo([AliasAs("access_token")] string accessToken);

		[Get("/oauth/access_token?grant_type=client_credentials")]
		Task<AppAccessTokenResponse> GetAppAccessToken([AliasAs("client_id")] string clientId,
			[AliasAs("client_secret")] string clientSecret);

		/// <summary>
		/// app_id fills the path placeholder, while access_token goes in the query string.
		/// </summary>
		[Post("/{app_id}/accounts/test-users")]
		Task<CreateTestUserResponse> CreateTestUser([AliasAs("app_id")] string appId,
			[AliasAs("access_token")] string accessToken);

		[Delete("/{test_id}")]
		Task DeleteTestUser([AliasAs("test_id")] string testId, [AliasAs("access_token")] string accessToken);
	}

	public static class FacebookGraphAPI {
		public static List<string> FacebookPermissions {
			// A new list is built on every read, so changes a caller makes to it are not kept.
			get { return new List<string> { "public_profile", "email", "user_birthday" }; }
		}

		public static IFacebookGraphAPI Factory() {
			var refitSettings = new RefitSettings {
				ContentSerializer = new NewtonsoftJsonContentSerializer(new JsonSerializerSettings {
					ContractResolver = new SnakeCasePropertyNamesContractResolver(),
					NullValueHandling = NullValueHandling.Ignore
				}),
				TransportExceptionFactory = (request, exception, token) => exception
			};
			return RestService.For<IFacebookGraphAPI>(new HttpClient(new NativeMessageHandler()) {
				BaseAddress = new Uri("https://graph.facebook.com/v2.6/")
			}, refitSettings);
		}
	}
}
