// Stand-in for Google Play services Maps (Xamarin.GooglePlayServices.Maps: Android.Gms.Maps,
// Android.Gms.Maps.Model). No map engine here: a map view never loads a map, so its ready callback never
// comes; the value types (LatLng, bounds, camera updates, marker and line options) keep what they are given.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Gms.Maps
{
	[Register ("com/google/android/gms/maps/GoogleMap", DoNotGenerateAcw = true)]
	public sealed partial class GoogleMap : Java.Lang.Object
	{
		internal GoogleMap () { }
	}
}

namespace Android.Gms.Maps.Model
{
	[Register ("com/google/android/gms/maps/model/LatLng", DoNotGenerateAcw = true)]
	public sealed partial class LatLng : Java.Lang.Object
	{
		public LatLng (double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }
	}
}
