/*
 * Holds the app access token and its type from the Graph token endpoint.
 */
namespace Shire.Core.Api.Facebook.DataObjects {
	public class AppAccessTokenResponse {
		public string AccessToken { get; set; }
		public string TokenType { get; set; }
	}
}
