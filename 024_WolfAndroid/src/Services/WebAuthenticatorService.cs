/*
 * Starts web authentication through Xamarin.Essentials after using reflection to set the private
 * static instance field of CustomTabsActivityManager to null.
 */
using AndroidX.Browser.CustomTabs;
using fenreVio.Logger;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Wolf.Core.Services;
using Xamarin.Essentials;

namespace Wolf.Android.Services
{
	public class WebAuthenticatorService : IWebAuthenticatorService
	{
		public Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
		{
			try
			{
				// If the field is absent, GetField returns null and the reset is skipped;
				// reflection errors are logged and authentication still proceeds.
				var singleInstance = typeof(CustomTabsActivityManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static);
				singleInstance?.SetValue(null, null);
			}
			catch (Exception e)
			{
				Log.Error("WebAuthenticator", "Failed to reset CustomTabsActivityManager instance.", e);
			}

			return WebAuthenticator.AuthenticateAsync(url, callbackUrl);
		}
	}
}
