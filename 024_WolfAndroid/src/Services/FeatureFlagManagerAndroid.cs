/*
 * Builds the Android feature-flag manager by creating a LaunchDarkly client for the running
 * application and handing it to the base class through Init.
 */
using fenreVio.Api;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using Shire.Android.LaunchDarkly;
using Shire.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Hardware;

namespace Wolf.Android.Services
{
	public sealed class FeatureFlagManagerAndroid : FeatureFlagManager
	{
		private readonly IMvxAndroidCurrentTopActivity activityProvider;

		/// <summary>
		/// The Wi-Fi service is optional: if it is not registered, the base constructor receives
		/// null.
		/// </summary>
		public FeatureFlagManagerAndroid(
			IFenrevioApiService fenrevioApiService,
			IMvxAndroidCurrentTopActivity currentTopActivity,
			IAppVersionService appVersionService,
			IDeviceInformation deviceInformation,
			IHardwareInfo hardwareInfo,
			Wolf.Core.Analytics.IWolfAnalytics analytics,
			ICurrentConsoleService currentConsoleService) 
			: base(fenrevioApiService, Mvx.TryResolve<Shire.Core.Wifi.IWifiService>(out var wifiService) ? wifiService : null)
		{
			activityProvider = currentTopActivity;

			// Prefers the top activity's Application and falls back to the application context; if
			// neither yields an Application, the constructor logs and returns without calling
			// Init, so no LaunchDarkly client is set up.
			var app = activityProvider.Activity?.Application ?? global::Android.App.Application.Context.ApplicationContext as global::Android.App.Application;

			if (app is null)
			{
				Log.Error(loggerTag, "Android init LD client fail, could not resolve application.");
				return;
			}
			
			// A null analytics service or anonymous ID is logged as "null" and passed to the
			// client as null.
			Log.Trace(loggerTag, $"Android init LD client. AnonymousUserId: {analytics?.AnonymousUserId ?? "null"}");

			var launchDarklyClient = new LaunchDarklyClientAndroid
				(
					fenrevioApiService,
					app,
					appVersionService,
					deviceInformation,
					hardwareInfo,
					currentConsoleService,
					analytics,
					analytics?.AnonymousUserId
				);

			Init(launchDarklyClient);
		}
	}
}
