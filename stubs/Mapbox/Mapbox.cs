// Stand-in for the Mapbox Maps SDK for Android (Xamarin binding: Mapbox.Maps, Mapbox.Annotations, Mapbox.Camera,
// Mapbox.Geometry). No map engine here: the map view never loads a map, so its ready callback never comes;
// the value types (LatLng, bounds, camera updates, marker and line options) keep what they are given.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Mapbox.Maps
{
	[Register ("com/mapbox/mapboxsdk/maps/MapView", DoNotGenerateAcw = true)]
	public partial class MapView : FrameLayout
	{
		public MapView (Context context) : base (context) { }
		public MapView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public MapView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected MapView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("com/mapbox/mapboxsdk/maps/MapboxMap", DoNotGenerateAcw = true)]
	public sealed partial class MapboxMap : Java.Lang.Object
	{
		internal MapboxMap () { }
	}
}

namespace Mapbox.Geometry
{
	[Register ("com/mapbox/mapboxsdk/geometry/LatLng", DoNotGenerateAcw = true)]
	public partial class LatLng : Java.Lang.Object
	{
		public LatLng () { }

		public LatLng (double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}
}
