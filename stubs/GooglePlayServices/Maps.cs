// Stand-in for Google Play services Maps (Xamarin.GooglePlayServices.Maps: Android.Gms.Maps,
// Android.Gms.Maps.Model). No map engine here (Play services are not installed): a map fragment never loads a
// map, so its ready callback never comes. The value types (LatLng, bounds, camera updates, marker and line
// options) keep what they are given; a map, were one made, keeps its markers, lines and camera as data.
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Runtime;
using Android.Gms.Maps.Model;

namespace Android.Gms.Maps
{
	[Register ("com/google/android/gms/maps/OnMapReadyCallback", "", "Android.Gms.Maps.IOnMapReadyCallbackInvoker")]
	public partial interface IOnMapReadyCallback : IJavaObject
	{
		void OnMapReady (GoogleMap googleMap);
	}

	[Register ("com/google/android/gms/maps/MapFragment", DoNotGenerateAcw = true)]
	public partial class MapFragment : Android.App.Fragment
	{
		public MapFragment () { }

		/// <summary>Asks for the map; none loads here, so the callback is not called.</summary>
		public void GetMapAsync (IOnMapReadyCallback callback) { }
	}

	[Register ("com/google/android/gms/maps/UiSettings", DoNotGenerateAcw = true)]
	public sealed partial class UiSettings : Java.Lang.Object
	{
		internal UiSettings () { }

		public bool MapToolbarEnabled { get; set; } = true;
		public bool ZoomControlsEnabled { get; set; }
		public bool RotateGesturesEnabled { get; set; } = true;
		public bool TiltGesturesEnabled { get; set; } = true;
		public bool ScrollGesturesEnabled { get; set; } = true;
		public bool ZoomGesturesEnabled { get; set; } = true;
	}

	[Register ("com/google/android/gms/maps/CameraUpdate", DoNotGenerateAcw = true)]
	public sealed partial class CameraUpdate : Java.Lang.Object
	{
		internal CameraUpdate (LatLng target, float? zoom, LatLngBounds bounds, int padding)
		{
			Target = target;
			Zoom = zoom;
			Bounds = bounds;
			Padding = padding;
		}

		internal LatLng Target { get; }
		internal float? Zoom { get; }
		internal LatLngBounds Bounds { get; }
		internal int Padding { get; }
	}

	[Register ("com/google/android/gms/maps/CameraUpdateFactory", DoNotGenerateAcw = true)]
	public sealed partial class CameraUpdateFactory : Java.Lang.Object
	{
		CameraUpdateFactory () { }

		public static CameraUpdate NewLatLng (LatLng latLng) => new CameraUpdate (latLng, null, null, 0);

		public static CameraUpdate NewLatLngZoom (LatLng latLng, float zoom) => new CameraUpdate (latLng, zoom, null, 0);

		public static CameraUpdate ZoomTo (float zoom) => new CameraUpdate (null, zoom, null, 0);

		public static CameraUpdate NewLatLngBounds (LatLngBounds bounds, int padding) => new CameraUpdate (bounds.Center, null, bounds, padding);
	}

	/// <summary>A map's state: camera, type, padding, markers and lines.</summary>
	[Register ("com/google/android/gms/maps/GoogleMap", DoNotGenerateAcw = true)]
	public sealed partial class GoogleMap : Java.Lang.Object
	{
		IOnMapClickListener mapClickListener;
		IOnMarkerClickListener markerClickListener;
		IOnMapLoadedCallback mapLoadedCallback;

		public const int MapTypeNormal = 1;
		public const int MapTypeHybrid = 4;

		internal GoogleMap () { }

		public UiSettings UiSettings { get; } = new UiSettings ();
		public CameraPosition CameraPosition { get; private set; } = new CameraPosition (new LatLng (0, 0), 2);
		public int MapType { get; set; } = 1;
		public bool IndoorEnabled { get; private set; } = true;

		/// <summary>
		/// Padding is ignored here. In the Maps SDK it moves the map's controls and shifts the
		/// camera's center into the padded area.
		/// </summary>
		public void SetPadding (int left, int top, int right, int bottom) { }
		public void SetIndoorEnabled (bool enabled) => IndoorEnabled = enabled;

		public void SetOnMapClickListener (IOnMapClickListener listener) => mapClickListener = listener;
		public void SetOnMarkerClickListener (IOnMarkerClickListener listener) => markerClickListener = listener;
		public void SetOnMapLoadedCallback (IOnMapLoadedCallback callback) => mapLoadedCallback = callback;

		/// <summary>
		/// Only the target and zoom are used. A bounds update here moves to the bounds' midpoint,
		/// keeps the current zoom and ignores the padding, while the Maps SDK picks the zoom that
		/// fits the bounds inside the padding.
		/// </summary>
		public void MoveCamera (CameraUpdate update) =>
			CameraPosition = new CameraPosition (update.Target ?? CameraPosition.Target, update.Zoom ?? CameraPosition.Zoom);

		/// <summary>
		/// The camera jumps at once here, with no animation, unlike the Maps SDK, which moves the
		/// camera over time.
		/// </summary>
		public void AnimateCamera (CameraUpdate update) => MoveCamera (update);

		public Marker AddMarker (MarkerOptions options) => new Marker (options);

		public Polyline AddPolyline (PolylineOptions options) => new Polyline (options);

		[Register ("com/google/android/gms/maps/GoogleMap$OnMapClickListener", "", "Android.Gms.Maps.GoogleMap/IOnMapClickListenerInvoker")]
		public partial interface IOnMapClickListener : IJavaObject
		{
			void OnMapClick (LatLng point);
		}

		[Register ("com/google/android/gms/maps/GoogleMap$OnMarkerClickListener", "", "Android.Gms.Maps.GoogleMap/IOnMarkerClickListenerInvoker")]
		public partial interface IOnMarkerClickListener : IJavaObject
		{
			bool OnMarkerClick (Marker marker);
		}

		[Register ("com/google/android/gms/maps/GoogleMap$OnMapLoadedCallback", "", "Android.Gms.Maps.GoogleMap/IOnMapLoadedCallbackInvoker")]
		public partial interface IOnMapLoadedCallback : IJavaObject
		{
			void OnMapLoaded ();
		}
	}
}

namespace Android.Gms.Maps.Model
{
	[Register ("com/google/android/gms/maps/model/LatLng", DoNotGenerateAcw = true)]
	public sealed partial class LatLng : Java.Lang.Object
	{
		public LatLng (double latitude, double longitude)
		{
			// Longitude is kept as given here, so 190 stays 190, while the Maps SDK wraps it into
			// -180 up to 180 and gives -170. Latitude is clamped to -90 to 90 in both.
			Latitude = Math.Max (-90, Math.Min (90, latitude));
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }
	}

	[Register ("com/google/android/gms/maps/model/LatLngBounds", DoNotGenerateAcw = true)]
	public sealed partial class LatLngBounds : Java.Lang.Object
	{
		public LatLngBounds (LatLng southwest, LatLng northeast)
		{
			Southwest = southwest;
			Northeast = northeast;
		}

		public LatLng Southwest { get; }
		public LatLng Northeast { get; }
		/// <summary>
		/// The center is a plain average here. Bounds from longitude 170 to -170 cross the 180th
		/// meridian in the Maps SDK and have a center longitude of 180 there, but here (170 + -170)
		/// / 2 gives 0.
		/// </summary>
		public LatLng Center => new LatLng ((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);

		[Register ("com/google/android/gms/maps/model/LatLngBounds$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			double south = double.PositiveInfinity, north = double.NegativeInfinity;
			double west = double.PositiveInfinity, east = double.NegativeInfinity;

			public Builder () { }

			public Builder Include (LatLng point)
			{
				south = Math.Min (south, point.Latitude);
				north = Math.Max (north, point.Latitude);
				west = Math.Min (west, point.Longitude);
				east = Math.Max (east, point.Longitude);
				return this;
			}

			public LatLngBounds Build ()
			{
				if (double.IsInfinity (south))
					throw new Java.Lang.IllegalStateException ("no included points");
				return new LatLngBounds (new LatLng (south, west), new LatLng (north, east));
			}
		}
	}

	[Register ("com/google/android/gms/maps/model/CameraPosition", DoNotGenerateAcw = true)]
	public sealed partial class CameraPosition : Java.Lang.Object
	{
		public CameraPosition (LatLng target, float zoom)
		{
			Target = target;
			Zoom = zoom;
		}

		// public fields in Java, so settable through the binding (with no effect on the map)
		public LatLng Target { get; set; }
		public float Zoom { get; set; }
	}

	[Register ("com/google/android/gms/maps/model/BitmapDescriptor", DoNotGenerateAcw = true)]
	public sealed partial class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor (Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		internal Bitmap Bitmap { get; }
	}

	[Register ("com/google/android/gms/maps/model/BitmapDescriptorFactory", DoNotGenerateAcw = true)]
	public sealed partial class BitmapDescriptorFactory : Java.Lang.Object
	{
		BitmapDescriptorFactory () { }

		public static BitmapDescriptor FromBitmap (Bitmap image) => new BitmapDescriptor (image);
	}

	[Register ("com/google/android/gms/maps/model/MarkerOptions", DoNotGenerateAcw = true)]
	public sealed partial class MarkerOptions : Java.Lang.Object
	{
		public MarkerOptions () { }

		internal string Title { get; private set; }
		internal bool IsVisible { get; private set; } = true;
		internal LatLng Position { get; private set; }

		public MarkerOptions SetTitle (string title) { Title = title; return this; }
		public MarkerOptions Visible (bool visible) { IsVisible = visible; return this; }
		public MarkerOptions SetPosition (LatLng position) { Position = position; return this; }
	}

	[Register ("com/google/android/gms/maps/model/Marker", DoNotGenerateAcw = true)]
	public sealed partial class Marker : Java.Lang.Object
	{
		internal Marker (MarkerOptions options)
		{
			Title = options.Title;
			Visible = options.IsVisible;
			Position = options.Position;
		}

		public string Title { get; set; }
		public bool Visible { get; set; }
		public LatLng Position { get; set; }
		public bool Draggable { get; set; }
		public BitmapDescriptor Icon { get; private set; }
		public bool IsRemoved { get; private set; }

		public void SetIcon (BitmapDescriptor icon) => Icon = icon;
		public void SetAnchor (float anchorU, float anchorV) { }
		public void Remove () => IsRemoved = true;
	}

	[Register ("com/google/android/gms/maps/model/PolylineOptions", DoNotGenerateAcw = true)]
	public sealed partial class PolylineOptions : Java.Lang.Object
	{
		public PolylineOptions () { }

		internal float Width { get; private set; } = 10;
		internal int Color { get; private set; } = unchecked ((int) 0xff000000);
		internal bool IsGeodesic { get; private set; }

		public PolylineOptions InvokeWidth (float width) { Width = width; return this; }
		public PolylineOptions InvokeColor (int color) { Color = color; return this; }
		public PolylineOptions Geodesic (bool geodesic) { IsGeodesic = geodesic; return this; }
	}

	[Register ("com/google/android/gms/maps/model/Polyline", DoNotGenerateAcw = true)]
	public sealed partial class Polyline : Java.Lang.Object
	{
		internal Polyline (PolylineOptions options)
		{
			Width = options.Width;
			Color = options.Color;
		}

		public float Width { get; set; }
		public int Color { get; set; }
		/// <summary>
		/// The same list is returned each time, so edits to it show in Points. The Maps SDK returns
		/// a snapshot of the points and changes the line only through the setter.
		/// </summary>
		public IList<LatLng> Points { get; set; } = new List<LatLng> ();
	}
}
