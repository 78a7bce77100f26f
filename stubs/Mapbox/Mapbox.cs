// Stand-in for the Mapbox Maps SDK for Android (Xamarin binding: Mapbox.Maps, Mapbox.Annotations, Mapbox.Camera,
// Mapbox.Geometry). No map engine here: nothing is drawn. A map view's map loads on the main loop after it is asked
// for (GetMapAsync) and keeps its style, camera, markers and lines as data; a tap on the view (a touch down and up)
// is the map's click at the LatLng under the finger, projected from the camera (Web Mercator, 512-pixel tiles, the
// camera's target at the view's centre; a view not laid out fills the screen). The value types (LatLng, bounds,
// camera updates, marker and line options) keep what they are given.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Mapbox.Annotations;
using Mapbox.Camera;
using Mapbox.Geometry;

namespace Mapbox.Maps
{
	[Register ("com/mapbox/mapboxsdk/maps/MapView", DoNotGenerateAcw = true)]
	public partial class MapView : FrameLayout
	{
		public MapView (Context context) : base (context) { }
		public MapView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public MapView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected MapView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		readonly TaskCompletionSource<MapboxMap> map = new TaskCompletionSource<MapboxMap> ();

		/// <summary>The map once it has loaded (on the main loop, after this call).</summary>
		public Task<MapboxMap> GetMapAsync ()
		{
			new Handler (Looper.MainLooper).Post (() => map.TrySetResult (new MapboxMap ()));
			return map.Task;
		}

		/// <summary>A tap (down, then up) is the map's click where the finger lifts.</summary>
		public override bool OnTouchEvent (Android.Views.MotionEvent e)
		{
			if (e.ActionMasked == Android.Views.MotionEventActions.Up && map.Task.IsCompleted) {
				var screen = Resources.DisplayMetrics;
				map.Task.Result.Click (e.GetX (), e.GetY (), Width > 0 ? Width : screen.WidthPixels, Height > 0 ? Height : screen.HeightPixels);
			}
			return true;
		}

		// the host activity's lifecycle, forwarded to the (absent) map engine
		public void OnCreate (Bundle savedInstanceState) { }
		public void OnResume () { }
		public void OnPause () { }
		public void OnLowMemory () { }
		public void OnDestroy () { }
		public void OnSaveInstanceState (Bundle outState) { }
	}

	[Register ("com/mapbox/mapboxsdk/maps/UiSettings", DoNotGenerateAcw = true)]
	public sealed partial class UiSettings : Java.Lang.Object
	{
		internal UiSettings () { }

		public bool ZoomControlsEnabled { get; set; }
		public bool RotateGesturesEnabled { get; set; } = true;
		public bool TiltGesturesEnabled { get; set; } = true;
		public bool ScrollGesturesEnabled { get; set; } = true;
		public bool ZoomGesturesEnabled { get; set; } = true;
	}

	[Register ("com/mapbox/mapboxsdk/maps/MapboxMap", DoNotGenerateAcw = true)]
	public sealed partial class MapboxMap : Java.Lang.Object
	{
		IOnMapClickListener mapClickListener;
		IOnMarkerClickListener markerClickListener;

		internal MapboxMap () { }

		public UiSettings UiSettings { get; } = new UiSettings ();
		public string StyleUrl { get; set; }
		public CameraPosition CameraPosition { get; private set; } = new CameraPosition (new LatLng (0, 0), 0);

		public void SetOnMapClickListener (IOnMapClickListener listener) => mapClickListener = listener;
		/// <summary>
		/// Both listeners are only stored; this stub never calls the marker click listener, whereas
		/// the SDK calls it when a marker is tapped. Map taps reach only the map click listener,
		/// through Click.
		/// </summary>
		public void SetOnMarkerClickListener (IOnMarkerClickListener listener) => markerClickListener = listener;

		public void MoveCamera (ICameraUpdate update) =>
			CameraPosition = new CameraPosition (update.Target ?? CameraPosition.Target, update.Zoom ?? CameraPosition.Zoom);

		/// <summary>
		/// Unlike the SDK, which moves the camera gradually over a duration, this stub jumps at
		/// once to the new target and zoom, exactly as MoveCamera does.
		/// </summary>
		public void AnimateCamera (ICameraUpdate update) => MoveCamera (update);

		/// <summary>
		/// The marker is only built from its options. This stub keeps no list of the map's markers
		/// and shows nothing, whereas the SDK places the marker on the map.
		/// </summary>
		public MarkerView AddMarker (MarkerViewOptions options) => new MarkerView (options);

		public Polyline AddPolyline (PolylineOptions options) => new Polyline (options);

		/// <summary>
		/// The body is empty in this stub; in the SDK this deselects the marker and closes its info
		/// window.
		/// </summary>
		public void DeselectMarker (Marker marker) { }

		/// <summary>A tap at (x, y) on a view of that size: the LatLng there, from the camera, to the click listener.</summary>
		internal void Click (float x, float y, int width, int height)
		{
			var world = 512 * Math.Pow (2, CameraPosition.Zoom);
			var target = CameraPosition.Target;
			var sin = Math.Sin (target.Latitude * Math.PI / 180);
			var px = (target.Longitude + 180) / 360 * world + (x - width / 2.0);
			var py = (0.5 - Math.Log ((1 + sin) / (1 - sin)) / (4 * Math.PI)) * world + (y - height / 2.0);
			var latitude = Math.Atan (Math.Sinh (Math.PI * (1 - 2 * py / world))) * 180 / Math.PI;
			mapClickListener?.OnMapClick (new LatLng (latitude, px / world * 360 - 180));
		}

		[Register ("com/mapbox/mapboxsdk/maps/MapboxMap$OnMapClickListener", "", "Mapbox.Maps.MapboxMap/IOnMapClickListenerInvoker")]
		public partial interface IOnMapClickListener : IJavaObject
		{
			void OnMapClick (LatLng point);
		}

		[Register ("com/mapbox/mapboxsdk/maps/MapboxMap$OnMarkerClickListener", "", "Mapbox.Maps.MapboxMap/IOnMarkerClickListenerInvoker")]
		public partial interface IOnMarkerClickListener : IJavaObject
		{
			bool OnMarkerClick (Marker marker);
		}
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

	[Register ("com/mapbox/mapboxsdk/geometry/LatLngBounds", DoNotGenerateAcw = true)]
	public partial class LatLngBounds : Java.Lang.Object
	{
		internal LatLngBounds (double north, double east, double south, double west)
		{
			LatNorth = north;
			LonEast = east;
			LatSouth = south;
			LonWest = west;
		}

		public double LatNorth { get; }
		public double LonEast { get; }
		public double LatSouth { get; }
		public double LonWest { get; }
		public LatLng Center => new LatLng ((LatNorth + LatSouth) / 2, (LonEast + LonWest) / 2);

		[Register ("com/mapbox/mapboxsdk/geometry/LatLngBounds$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			readonly List<LatLng> points = new List<LatLng> ();

			public Builder () { }

			public Builder Include (LatLng latLng)
			{
				points.Add (latLng);
				return this;
			}

			public LatLngBounds Build ()
			{
				if (points.Count < 2)
					throw new Java.Lang.IllegalStateException ("Cannot create a LatLngBounds from " + points.Count + " items");
				double north = double.MinValue, south = double.MaxValue, east = double.MinValue, west = double.MaxValue;
				foreach (var p in points) {
					north = Math.Max (north, p.Latitude);
					south = Math.Min (south, p.Latitude);
					east = Math.Max (east, p.Longitude);
					west = Math.Min (west, p.Longitude);
				}
				return new LatLngBounds (north, east, south, west);
			}
		}
	}
}

namespace Mapbox.Camera
{
	[Register ("com/mapbox/mapboxsdk/camera/CameraPosition", DoNotGenerateAcw = true)]
	public sealed partial class CameraPosition : Java.Lang.Object
	{
		public CameraPosition (LatLng target, double zoom)
		{
			Target = target;
			Zoom = zoom;
		}

		// public fields in Java, so settable through the binding (with no effect on the map)
		public LatLng Target { get; set; }
		public double Zoom { get; set; }
	}

	[Register ("com/mapbox/mapboxsdk/camera/CameraUpdate", "", "Mapbox.Camera.ICameraUpdateInvoker")]
	public partial interface ICameraUpdate : IJavaObject
	{
		LatLng Target { get; }
		double? Zoom { get; }
	}

	[Register ("com/mapbox/mapboxsdk/camera/CameraUpdateFactory", DoNotGenerateAcw = true)]
	public sealed partial class CameraUpdateFactory : Java.Lang.Object
	{
		CameraUpdateFactory () { }

		public static ICameraUpdate NewLatLng (LatLng latLng) => new Update (latLng, null);

		public static ICameraUpdate NewLatLngZoom (LatLng latLng, double zoom) => new Update (latLng, zoom);

		public static ICameraUpdate ZoomTo (double zoom) => new Update (null, zoom);

		/// <summary>
		/// The padding arguments are ignored, and the zoom is left as it was; the camera only moves
		/// to the centre of the bounds. In the SDK, the camera is fitted so that the whole box
		/// shows inside the padded view.
		/// </summary>
		public static ICameraUpdate NewLatLngBounds (LatLngBounds bounds, int paddingLeft, int paddingTop, int paddingRight, int paddingBottom) =>
			new Update (bounds.Center, null);

		sealed class Update : Java.Lang.Object, ICameraUpdate
		{
			public Update (LatLng target, double? zoom)
			{
				Target = target;
				Zoom = zoom;
			}

			public LatLng Target { get; }
			public double? Zoom { get; }
		}
	}
}

namespace Mapbox.Annotations
{
	[Register ("com/mapbox/mapboxsdk/annotations/Icon", DoNotGenerateAcw = true)]
	public partial class Icon : Java.Lang.Object
	{
		internal Icon (Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; }
	}

	[Register ("com/mapbox/mapboxsdk/annotations/IconFactory", DoNotGenerateAcw = true)]
	public sealed partial class IconFactory : Java.Lang.Object
	{
		static IconFactory instance;

		IconFactory () { }

		public static IconFactory GetInstance (Context context) => instance ??= new IconFactory ();

		public Icon FromBitmap (Bitmap bitmap) => new Icon (bitmap);
	}

	[Register ("com/mapbox/mapboxsdk/annotations/Marker", DoNotGenerateAcw = true)]
	public partial class Marker : Java.Lang.Object
	{
		internal Marker (LatLng position)
		{
			Position = position;
		}

		public LatLng Position { get; set; }
		public Icon Icon { get; set; }
	}

	[Register ("com/mapbox/mapboxsdk/annotations/MarkerView", DoNotGenerateAcw = true)]
	public partial class MarkerView : Marker
	{
		internal MarkerView (MarkerViewOptions options) : base (options.Position)
		{
			Visible = options.IsVisible;
		}

		public bool Visible { get; set; }

		/// <summary>
		/// This stub ignores the anchor; in the SDK it sets which point of the marker's view sits
		/// on its position.
		/// </summary>
		public void SetAnchor (float u, float v) { }
	}

	[Register ("com/mapbox/mapboxsdk/annotations/MarkerViewOptions", DoNotGenerateAcw = true)]
	public partial class MarkerViewOptions : Java.Lang.Object
	{
		public MarkerViewOptions () { }

		internal LatLng Position { get; private set; }
		internal bool IsVisible { get; private set; } = true;

		public MarkerViewOptions SetPosition (LatLng position) { Position = position; return this; }
		public MarkerViewOptions SetVisible (bool visible) { IsVisible = visible; return this; }
	}

	[Register ("com/mapbox/mapboxsdk/annotations/PolylineOptions", DoNotGenerateAcw = true)]
	public sealed partial class PolylineOptions : Java.Lang.Object
	{
		public PolylineOptions () { }

		internal float Width { get; private set; } = 1;
		internal int Color { get; private set; } = unchecked ((int) 0xff000000);
		internal List<LatLng> Points { get; } = new List<LatLng> ();

		public PolylineOptions SetWidth (float width) { Width = width; return this; }
		public PolylineOptions SetColor (int color) { Color = color; return this; }
		public PolylineOptions Add (LatLng point) { Points.Add (point); return this; }
	}

	[Register ("com/mapbox/mapboxsdk/annotations/Polyline", DoNotGenerateAcw = true)]
	public sealed partial class Polyline : Java.Lang.Object
	{
		internal Polyline (PolylineOptions options)
		{
			Width = options.Width;
			Color = options.Color;
			Points = new List<LatLng> (options.Points);
		}

		public float Width { get; set; }
		public int Color { get; set; }
		public IList<LatLng> Points { get; set; }
		public bool IsRemoved { get; private set; }

		/// <summary>
		/// The line is only marked as removed and keeps its points; in the SDK it is taken off the
		/// map.
		/// </summary>
		public void Remove () => IsRemoved = true;
	}
}
