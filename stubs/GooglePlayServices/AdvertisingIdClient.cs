// Stand-in for Google Play services' advertising-id client (Xamarin.GooglePlayServices.Ads.Identifier:
// Google.Ads.Identifier), the member 019's HardwareInfo calls. Play services are not installed here, so the
// id cannot be read: the call fails as it does when the connection to Play services fails.
using Android.Content;
using Android.Runtime;

namespace Google.Ads.Identifier
{
	[Register ("com/google/android/gms/ads/identifier/AdvertisingIdClient", DoNotGenerateAcw = true)]
	public partial class AdvertisingIdClient : Java.Lang.Object
	{
		public static Info GetAdvertisingIdInfo (Context context)
			=> throw new Java.IO.IOException ("Google Play services are not available");

		[Register ("com/google/android/gms/ads/identifier/AdvertisingIdClient$Info", DoNotGenerateAcw = true)]
		public sealed partial class Info : Java.Lang.Object
		{
			Info () { }
			public string Id => null;
		}
	}
}
