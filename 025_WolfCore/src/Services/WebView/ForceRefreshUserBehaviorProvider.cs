/*
 * Refreshes the authentication token and then reloads the current user when the webview asks for
 * it. Any other behavior name passed in throws KeyNotSupportedException.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;

namespace Wolf.Core.Services.WebView
{
	public class ForceRefreshUserBehaviorProvider : BaseWebViewBehaviorProvider, IWebViewBehaviorProvider
	{
		public const string ForceRefreshUserBehaviorString = "ForceRefreshUser";

		private readonly IFenrevioApiService fenrevioApiService;

		public ForceRefreshUserBehaviorProvider(IFenrevioApiService fenrevioApiService)
		{
			this.fenrevioApiService = fenrevioApiService;
		}

		public override string BehaviorName => ForceRefreshUserBehaviorString;

		public override async Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			if (behaviorName == ForceRefreshUserBehaviorString)
			{
				await RefreshTokenAndUserAsync();
			}
			else
			{
				throw new KeyNotSupportedException("Requested key is not supported");
			}
		}

		/// <summary>
		/// The token is refreshed first and awaited, so the user request runs with the renewed
		/// token. A failure in either call propagates to the caller.
		/// </summary>
		private async Task RefreshTokenAndUserAsync()
		{
			await fenrevioApiService.RefreshToken();
			await fenrevioApiService.RefreshCurrentlyAuthenticatedUser();
		}
	}
}
