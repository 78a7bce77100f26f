/*
 * Asks the Google Play services availability singleton whether Play services can be used on this
 * device; any status but Success yields false.
 */
namespace Shire.Android.Util.Google
{
    using global::Android.Content;
    using global::Android.Gms.Common;

    public static class GmsAvailability
    {
        public static bool IsGooglePlayServicesAvailable(Context context)
        {
            var googleApiAvailability = GoogleApiAvailability.Instance;
            var connectionResult = googleApiAvailability.IsGooglePlayServicesAvailable(context);

            return connectionResult == ConnectionResult.Success;
        }
    }
}
