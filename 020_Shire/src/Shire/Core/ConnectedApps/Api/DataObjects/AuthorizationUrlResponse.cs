/*
 * Response body carrying the redirect URL returned for authorization.
 */
namespace Shire.Core.ConnectedApps.Api.DataObjects
{
	public class AuthorizationUrlResponse
	{
		public string RedirectUrl { get; set; }
	}
}
