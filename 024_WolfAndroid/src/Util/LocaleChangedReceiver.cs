/*
 * Forwards the system locale-changed broadcast to IChangeLanguageService when that service is
 * registered with Mvx.
 */
using Android.App;
using Android.Content;
using MvvmCross.Platform;
using Wolf.Core.Source.Services.Culture;

namespace Wolf.Android.Util
{
    [BroadcastReceiver(Enabled = true, Name = "com.fenrevio.standalone.LocaleChangedReceiver")]
    [IntentFilter(new[] { Intent.ActionLocaleChanged })]
    public class LocaleChangedReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // If the service cannot be resolved, the broadcast is simply dropped.
            if (!Mvx.TryResolve<IChangeLanguageService>(out var service))
            {
                return;
            }

            service.DeviceLanguageChangeConfirmed();
        }
    }
}
