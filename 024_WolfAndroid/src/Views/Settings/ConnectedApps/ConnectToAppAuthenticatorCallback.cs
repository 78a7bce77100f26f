/*
 * Exported, history-less activity that receives browser redirects on the app's custom scheme at
 * the third-party-adapter/connect path. Its Xamarin.Essentials base hands each redirect to the
 * pending WebAuthenticator flow.
 */
using Android.App;
using Xamarin.Essentials;

namespace Wolf.Android.Views.Settings.ConnectedApps
{
    [Activity(NoHistory = true, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop, Exported = true)]
    [IntentFilter(new[] { global::Android.Content.Intent.ActionView },
        Categories = new[] {
            global::Android.Content.Intent.CategoryDefault,
            global::Android.Content.Intent.CategoryBrowsable
        },
        DataScheme = "com.fenrevio.wolf",
        DataHost = "third-party-adapter",
        DataPathPrefix = "/connect")]
    public class ConnectToAppAuthenticatorCallback : WebAuthenticatorCallbackActivity
    {
    }
}
