/*
 * Checks whether both the GPS and network location providers are on. If they are not, it asks
 * Google Play services for the system dialog that turns location on.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using fenreVio.Logger;

namespace Wolf.Android.Util
{
	public static class LocationServicesUtil
	{
		const int RequestIntervalMs = 10000;

		public static async Task PromptForLocationServices(Activity activity, Context context, bool checkLocEnabled = true)
		{
			// Passing checkLocEnabled as false skips this check and always runs the settings
			// request.
			if (checkLocEnabled && IsLocationServicesEnabled(context))
			{
				return;
			}

			// Devices below API 23 get no prompt.
			if ((int)Build.VERSION.SdkInt < 23)
			{
				return;
			}

			var googleApiClient = new GoogleApiClient.Builder(context).AddApi(LocationServices.API).Build();

			googleApiClient.Connect();

			var locationRequest = LocationRequest.Create();
			locationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);
			locationRequest.SetInterval(RequestIntervalMs);
			// Requests high accuracy with a 10000 ms interval and a fastest interval of 5000 ms.
			locationRequest.SetFastestInterval(RequestIntervalMs / 2);

			var builder = new LocationSettingsRequest.Builder().AddLocationRequest(locationRequest);

			builder.SetAlwaysShow(true);

			LocationSettingsResult result;
			try
			{
				result = await LocationServices.SettingsApi.CheckLocationSettingsAsync(googleApiClient, builder.Build()).ConfigureAwait(false);
			}
			finally
			{
				// Disconnects in finally, so the client is released even if the settings check
				// throws.
				googleApiClient.Disconnect();
			}

			var statusCode = result.Status.StatusCode;
			if (statusCode == CommonStatusCodes.ResolutionRequired)
			{
				// Only ResolutionRequired opens the dialog, with request code 0; any other status
				// ends without a prompt.
				result.Status.StartResolutionForResult(activity, 0);
			}
		}

		public static bool IsLocationServicesEnabled(Context context)
		{
            if (!(context.GetSystemService(Context.LocationService) is LocationManager locationManager)) {
                // A missing LocationManager is treated as enabled, so no prompt follows.
                return true;
            }
            bool gps_enabled = false;
            bool network_enabled = false;

            try {
                gps_enabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                network_enabled = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);
            } catch (System.Exception exception) {
                Log.Trace("Ble", $"Failure in IsLocationServicesEnabled - Exception: {exception.Message}");
            }

            // Both providers must be on. If a query throws, any flag not yet read stays false, so
            // the result is false.
            return gps_enabled && network_enabled;
		}
	}
}
