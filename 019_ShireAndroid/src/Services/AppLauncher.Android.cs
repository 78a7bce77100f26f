/*
 * Launches Android system screens and other apps by intent action. The constructor fills the base
 * class's ApplicationActions map, which pairs LaunchableApp values with action strings.
 * LaunchApp(app) looks up the app's action through the base helper and passes it to
 * LaunchApp(action), which builds the intent and starts it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Provider;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace Shire.Android.Services
{
    public class AppLauncher : Shire.Core.Services.AppLauncherBase
    {
        public override void LaunchApp(Core.Services.LaunchableApp app)
        {
            string action = ActionStringFromApplicationValue(app);
            // A missing or blank action means there is nothing to launch, so the call returns
            // quietly.
            if (String.IsNullOrWhiteSpace(action))
            {
                return;
            }

            LaunchApp(action);
        }

        public override void LaunchApp(string action)
        {
			Activity activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            var intent = new Intent();
            intent.SetAction(action);
            intent.AddCategory(Intent.CategoryDefault);
            // NewTask is required because the intent is started from the application context
            // rather than from the activity itself.
            intent.AddFlags(ActivityFlags.NewTask);

			activity.ApplicationContext.StartActivity(intent);
        }

        // Provide values for each LaunchableApp
        public AppLauncher() : base()
        {
            ApplicationActions = new Dictionary<Core.Services.LaunchableApp, string>
            {
                { Core.Services.LaunchableApp.WifiSettings, Settings.ActionWifiSettings },
                { Core.Services.LaunchableApp.EruUpdate, "com.fenrevio.eru.UPDATE" },
                { Core.Services.LaunchableApp.Settings, Settings.ActionSettings },
                { Core.Services.LaunchableApp.BleSettings, Settings.ActionBluetoothSettings }
            };
        }
    }
}
