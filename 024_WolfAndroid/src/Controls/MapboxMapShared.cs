/*
 * Drives a native Mapbox map from the platform-neutral MapBase model: style, gestures, camera,
 * markers and the route line. Nothing touches the map until Init supplies it and the icon factory
 * and signals Initialized; most update hooks do nothing while the map is null. Every route change
 * rebuilds the route as one new polyline that carries the current width and color. Native calls
 * are sent through InvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoCoordinatePortable;
using fenreVio.Api.Google;
using Mapbox.Annotations;
using Mapbox.Camera;
using Mapbox.Maps;
using Shire.Core.Maps;
using Polyline = Mapbox.Annotations.Polyline;

namespace Wolf.Android.Controls
{
    public class MapboxMapShared : MapBase, IDisposable
	{
		/// <summary>
		/// Null before Init and after Dispose; update hooks test it before touching the map.
		/// </summary>
		MapboxMap mapbox;
		IconFactory iconFactory;
		/// <summary>
		/// The one drawn route line. Its Points list is the source that appends and redraws rebuild
		/// from.
		/// </summary>
		Polyline polyline;

		public override MapType CurrentMapType
		{
            get => base.CurrentMapType;
			// Before Init the new type is dropped entirely, not stored for later.
			set
			{
				if (mapbox == null)
					return;

				base.CurrentMapType = value;
			}
		}

		public void Init(MapboxMap mapbox, IconFactory iconFactory)
		{
			this.mapbox = mapbox;

			this.iconFactory = iconFactory;

			this.Initialized();
		}

		public override void Dispose()
		{
			base.Dispose();
			this.mapbox = null;
			this.iconFactory?.Dispose();
			this.polyline?.Dispose();
		}

		/// <summary>
		/// Hybrid selects satellite with streets and Terrain selects outdoors. Every other type
		/// falls back to the plain streets style.
		/// </summary>
		protected override void UpdateMapDisplayType(MapType mapType)
		{
			string style;
			switch(mapType)
			{
				case MapType.Hybrid:
					style = "mapbox://styles/mapbox/satellite-streets-v9";
					break;

				case MapType.Terrain:
					style = "mapbox://styles/mapbox/outdoors-v9";
					break;

				default:
					style = "mapbox://styles/mapbox/streets-v9";
				break;
			}

            if (this.mapbox == null)
                return;

			InvokeOnMainThread(() =>
			{
				this.mapbox.StyleUrl = style;
			});
		}

		protected override void UpdateIsEditable(bool isEditable)
		{
			InvokeOnMainThread(() =>
			{
				if (this.mapbox == null)
					return;

				var settings = this.mapbox.UiSettings;
				settings.ScrollGesturesEnabled = isEditable;
				settings.ZoomGesturesEnabled = isEditable;
			});
		}

		/// <summary>
		/// When animating it flies to the current MapCenter at the new zoom; otherwise it only
		/// changes the zoom where the camera already is.
		/// </summary>
		protected override void UpdateZoomLevel(float zoomLevel)
		{
			if (this.mapbox == null)
				return;

			InvokeOnMainThread(() =>
			{
				if (MapMovementAnimates)
                    this.mapbox.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(new Mapbox.Geometry.LatLng(MapCenter.Lat, MapCenter.Lng), zoomLevel));
				else
					this.mapbox.MoveCamera(CameraUpdateFactory.ZoomTo(zoomLevel));
			});
		}

		protected override void UpdateMapCenter(LatLng mapCenter)
		{
			if (this.mapbox == null)
				return;

			InvokeOnMainThread(() =>
			{
				if (MapMovementAnimates)
                    this.mapbox.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(new Mapbox.Geometry.LatLng(mapCenter.Lat, mapCenter.Lng), ZoomLevel));
				else
					this.mapbox.MoveCamera(CameraUpdateFactory.NewLatLng(new Mapbox.Geometry.LatLng(mapCenter.Lat, mapCenter.Lng)));
			});
		}

		protected override IMarker AddMarkerNative(LatLng point, byte[] iconBytes, bool isVisible)
		{
			return new MapboxMarker(this.mapbox, point, isVisible, this.iconFactory);
		}

		protected override void UpdateRouteLineWidth(float routeLineWidth)
		{
			this.RedrawPolyline();
		}

		protected override void UpdateRouteColor(Color routeColor)
		{
			this.RedrawPolyline();
		}

        /// <summary>
        /// Fits the camera to the route's bounding box, inset by MapPadding cast to whole pixels.
        /// Example: left padding 12.7 becomes 12.
        /// </summary>
        public override void SetZoomLevelFromRoute()
		{
			// Need at least 2 route points
			if (this.RoutePoints.Count < 2)
			{
				return;
			}

			this.RouteBounds.UpdateBounds(this.RoutePoints);

			// Stops only when both corners are unknown.
			if (this.RouteBounds.NorthWest.IsUnknown && this.RouteBounds.SouthEast.IsUnknown)
			{
				return;
			}

			var bounds = new Mapbox.Geometry.LatLngBounds.Builder().Include(new Mapbox.Geometry.LatLng(this.RouteBounds.NorthWest.Lat, this.RouteBounds.NorthWest.Lng))
												   .Include(new Mapbox.Geometry.LatLng(this.RouteBounds.SouthEast.Lat, this.RouteBounds.SouthEast.Lng))
												   .Build();

			// padding is [left, top, right, bottom]
			var camera = CameraUpdateFactory.NewLatLngBounds(bounds, 
													          (int)this.MapPadding.Left, 
													          (int)this.MapPadding.Top, 
													          (int)this.MapPadding.Right, 
													          (int)this.MapPadding.Bottom);

			InvokeOnMainThread(() =>
			{
				if (this.MapMovementAnimates)
					this.mapbox.AnimateCamera(camera);
				else 
					this.mapbox.MoveCamera(camera);
			});
		}

		/// <summary>
		/// Appends to the drawn line's points. Example: a line of 3 points plus 2 new points
		/// becomes a new polyline of 5.
		/// </summary>
		public override void AddManyRoutePoints(List<LatLng> points)
		{
			var route = this.polyline?.Points ?? new List<Mapbox.Geometry.LatLng>();
			foreach (var point in points)
				route.Add(new Mapbox.Geometry.LatLng(point.Lat, point.Lng));
			
			this.CreatePolyline(route);
		}

		public override void AddNoSnapRoutePoint(LatLng point)
		{
			var route = this.polyline?.Points ?? new List<Mapbox.Geometry.LatLng>();
			route.Add(new Mapbox.Geometry.LatLng(point.Lat, point.Lng));
			this.CreatePolyline(route);
		}

		protected override void SetRouteNative(IEnumerable<LatLng> route)
		{
			this.CreatePolyline(route);
		}

		/// <summary>
		/// Used when the width or color changes; with no line drawn there is nothing to restyle.
		/// </summary>
		void RedrawPolyline()
		{
			if (this.polyline == null)
				return;

			this.CreatePolyline(this.polyline.Points);
		}

		void CreatePolyline(IEnumerable<LatLng> points)
		{
			var latLngs = points.Select(x => new Mapbox.Geometry.LatLng(x.Lat, x.Lng));
			this.CreatePolyline(latLngs);
		}

		/// <summary>
		/// Width and color are read now, so a rebuilt line always picks up the latest style. The
		/// removal of the old line is requested before the new one is added.
		/// </summary>
		void CreatePolyline(IEnumerable<Mapbox.Geometry.LatLng> points)
		{
			var options = new PolylineOptions().SetWidth(RouteLineWidth).SetColor(RouteColor.ToArgb());
			foreach (var point in points)
				options.Add(point);

			this.ClearRouteNative();

			InvokeOnMainThread(() =>
			{
				this.polyline = this.mapbox.AddPolyline(options);
			});
		}

		protected override void ClearRouteNative()
		{
			InvokeOnMainThread(() =>
			{
				this.polyline?.Remove();
				this.polyline = null;
			});
		}
	}
}
