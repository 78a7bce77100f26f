/*
 * Exposes the Facebook app ID for the current API environment, resolving local settings on every
 * read, and logs the new ID each time the API service reports an environment change.
 */
using fenreVio.Api;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Services.Facebook;
using System;
using Wolf.Core.Services;

namespace Wolf.Android.Services
{
	public class FacebookIdService : IFacebookIdService
	{
		public string FacebookAppId => Mvx.Resolve<ILocalSettings>().EnvironmentToUse.FacebookAppId();

		private readonly IDisposable environmentChanged;

		public FacebookIdService()
		{
			if (Mvx.TryResolve(out IFenrevioApiService api))
			{
				environmentChanged?.Dispose();
				// The subscription only logs; the property already reads the current environment
				// on each access.
				environmentChanged = api.WhenApiEnvironmentChanged.Subscribe(env =>
				{
					var id = env.FacebookAppId;
					Log.Info("Api", $"Facebook App ID changing due to environment change: {id}");
				});
			}
			else
			{
				Log.Error("Api", "Facebook App ID changes failed to set up");
			}
		}
	}
}
