/*
 * Maps LaunchableApp values to Android intent action strings and starts the matching screen.
 * SetupAppsList fills the ApplicationActions table, and the app overload looks up an action
 * through ActionStringFromApplicationValue. The string overload fires an implicit intent using the
 * application context of the current top activity.
 */
using Android.Content;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using System;
using System.Collections.Generic;
using Wolf.Core;

namespace Wolf.Android.Services
{
	public class AppLauncher : AppLauncherBase
	{

		public override void LaunchApp(LaunchableApp app)
		{
			var action = ActionStringFromApplicationValue(app);
			// An app whose lookup gives an empty or whitespace action is silently ignored.
			if (string.IsNullOrWhiteSpace(action))
			{
				return;
			}

			LaunchApp(action);
		}

		public override void LaunchApp(string action)
		{
			var declaredActivityContext = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

			var intent = new Intent();
			intent.SetAction(action);
			intent.AddCategory(Intent.CategoryDefault);
			// Android requires NewTask when an activity is started from a non-activity context,
			// and the application context is used below.
			intent.AddFlags(ActivityFlags.NewTask);
			declaredActivityContext.ApplicationContext.StartActivity(intent);
		}

		protected override void SetupAppsList()
		{
			ApplicationActions = new List<Tuple<LaunchableApp, string>>{
				new Tuple<LaunchableApp, string>(LaunchableApp.WiFi, "android.settings.WIFI_SETTINGS"),
				new Tuple<LaunchableApp, string>(LaunchableApp.AutoAppUpdater, "com.example.eru.UPDATE"),
				new Tuple<LaunchableApp, string>(LaunchableApp.AndroidSettings, "android.settings.SETTINGS"),
				new Tuple<LaunchableApp, string>(LaunchableApp.Bluetooth, "android.settings.BLUETOOTH_SETTINGS")
			};
		}
	}
}
