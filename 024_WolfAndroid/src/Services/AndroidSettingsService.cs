using Android.Content;
using Android.Provider;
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
            var intent = new Intent(Settings.ActionWifiSettings);
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
