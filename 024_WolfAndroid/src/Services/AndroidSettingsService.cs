/*
 * Starts the system's Wi-Fi settings screen as an intent from the context given at construction.
 */
using Android.Content;
using Wolf.Core.Services;

namespace Wolf.Android.Services
{
    /// <summary>
    /// Opens the system's settings screens.
    /// </summary>
    public class AndroidSettingsService : IOperatingSystemSettingsService
    {
        private readonly Context context;

        public AndroidSettingsService(Context context)
        {
            this.context = context;
        }

        public void OpenWifiSettings()
        {
            var intent = new Intent(global::Android.Provider.Settings.ActionWifiSettings);
            // Without this flag, starting an activity from a context that isn't an activity
            // throws, so this lets any context work.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
