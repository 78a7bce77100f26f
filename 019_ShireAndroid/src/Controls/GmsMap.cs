/*
 * Connects the shared MapBase state to a Google Maps GoogleMap. The container calls SetMap once
 * the native map is ready and Initialized once it has loaded. SetMap stores the map and applies
 * padding and type, and Initialized creates the single route polyline. The Update overrides and
 * route methods turn base-class changes into native calls posted to the main thread. Route edits
 * are dropped while the polyline does not yet exist.
 */
namespace Shire.Android.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Android.Gms.Maps;
    using global::Android.Gms.Maps.Model;

    using MoreLinq;
    using Shire.Core.Maps;

    using Splat;

    internal class GmsMap : MapBase
    {
        private GoogleMap googleMap;
        /// <summary>
        /// Created in Initialized; while it is null, route width, color and point changes have no
        /// effect.
        /// </summary>
        private Polyline routePoly;
        public void SetMap(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            // The bottom padding is subtracted from each side and the bottom is set to 0. With
            // padding 40,60,40,20 (left, top, right, bottom) the map gets 20,40,20,0.
            // SetZoomLevelFromRoute then adds the bottom value 20 on every side when fitting
            // bounds, which gives 40,60,40,20 for those fits.
            this.googleMap.SetPadding(this.MapPadding.Left - this.MapPadding.Bottom, this.MapPadding.Top - this.MapPadding.Bottom, this.MapPadding.Right - this.MapPadding.Bottom, 0);
            this.UpdateMapDisplayType(this.CurrentMapType);
        }

        protected override void UpdateMapDisplayType(MapType mapType)
        {
            int mapTypeToChange = -1;
            switch (mapType)
            {
                case MapType.Hybrid:
                    mapTypeToChange = GoogleMap.MapTypeHybrid;
                    break;
                case MapType.Roadmap:
                    mapTypeToChange = GoogleMap.MapTypeNormal;
                    break;
                case MapType.Terrain:
                    mapTypeToChange = 3;
                    break;
            }
            
            // Before SetMap there is no native map, so the request is skipped; SetMap and
            // Initialized call this again with CurrentMapType, which applies a type chosen
            // earlier. A type the map already shows is also skipped.
            if (this.googleMap == null || this.googleMap.MapType == mapTypeToChange)
            {
                return;
            }

            this.InvokeOnMainThread(() => 
            {
                this.googleMap.MapType = mapTypeToChange;
            });
        }

        /// <summary>
        /// Editing here means panning and pinch-zoom; both follow isEditable together.
        /// </summary>
        protected override void UpdateIsEditable(bool isEditable)
        {
            if (this.googleMap == null)
            {
                return;
            }

            this.InvokeOnMainThread(() => 
            {
                this.googleMap.UiSettings.ScrollGesturesEnabled = isEditable;
                this.googleMap.UiSettings.ZoomGesturesEnabled = isEditable;
            });
        }

        protected override void UpdateZoomLevel(float zoomLevel)
        {
            this.InvokeOnMainThread(() => 
            {
                // The animated path re-centers on MapCenter at the ZoomLevel property, while the
                // immediate path changes only the zoom, using the parameter.
                if (this.MapMovementAnimates)
                {
                    this.googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(this.MapCenter.Lat, this.MapCenter.Lng), this.ZoomLevel));
                }
                else
                {
                    this.googleMap.MoveCamera(CameraUpdateFactory.ZoomTo(zoomLevel));
                }
            });
        }

        protected override void UpdateMapCenter(fenreVio.Api.Google.LatLng mapCenter)
        {
            this.InvokeOnMainThread(() => 
            {
                // Animating also re-applies the current ZoomLevel; moving keeps whatever zoom the
                // map already has.
                if (this.MapMovementAnimates)
                {
                    this.googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(mapCenter.Lat, mapCenter.Lng), this.ZoomLevel));
                }
                else
                {
                    this.googleMap.MoveCamera(CameraUpdateFactory.NewLatLng(new LatLng(mapCenter.Lat, mapCenter.Lng)));
                }
            });
        }

        /// <summary>
        /// The returned marker wraps the native one, and GmsMarker keeps it hidden until an icon is
        /// set.
        /// </summary>
        protected override IMarker AddMarkerNative(fenreVio.Api.Google.LatLng point, byte[] iconBytes, bool isVisible)
        {
            return new GmsMarker(this.googleMap, point, isVisible);
        }

        protected override void UpdateRouteLineWidth(float routeLineWidth)
        {
            // Width and color given before Initialized are not lost, since Initialized reads
            // RouteLineWidth and RouteColor when it builds the polyline.
            if (this.routePoly == null)
            {
                return;
            }

            this.routePoly.Width = routeLineWidth;
        }

        protected override void UpdateRouteColor(System.Drawing.Color routeColor)
        {
            if (this.routePoly == null)
            {
                return;
            }

            // ToArgb packs alpha, red, green and blue into one int, the form the native polyline
            // color takes.
            this.routePoly.Color = routeColor.ToArgb();
        }

        public override void SetZoomLevelFromRoute()
        {
            // Fewer than two points give no area to fit, so the camera is left alone.
            if (this.RoutePoints.Count < 2)
            {
                return;
            }

            this.RouteBounds.UpdateBounds(this.RoutePoints);
            // Returns only when both corners are unknown; one known corner still produces a fit.
            if (this.RouteBounds.NorthWest.IsUnknown && this.RouteBounds.SouthEast.IsUnknown)
            {
                return;
            }

            var builder = new LatLngBounds.Builder();
            builder.Include(new LatLng(this.RouteBounds.NorthWest.Lat, this.RouteBounds.NorthWest.Lng));
            builder.Include(new LatLng(this.RouteBounds.SouthEast.Lat, this.RouteBounds.SouthEast.Lng));
            // Fits the bounds with MapPadding.Bottom pixels of padding on every side; the update
            // is built here but applied only on the main thread.
            var update = CameraUpdateFactory.NewLatLngBounds(builder.Build(), this.MapPadding.Bottom);

            this.InvokeOnMainThread(() => 
            {
                if (this.MapMovementAnimates)
                {
                    this.googleMap.AnimateCamera(update);
                }
                else
                {
                    this.googleMap.MoveCamera(update);
                }
            });
        }

        public override void AddManyRoutePoints(List<fenreVio.Api.Google.LatLng> points)
        {
            // Bulk and single-point additions share one append path.
            this.AddNoSnapRoutePoints(points);
        }

        private void AddNoSnapRoutePoints(IEnumerable<fenreVio.Api.Google.LatLng> points)
        {
            this.InvokeOnMainThread(() => 
            {
                if (this.routePoly == null)
                {
                    return;
                }

                // Points is read as a list, extended and assigned back, and the drawn line changes
                // only on that assignment. The incoming points are enumerated inside the posted
                // action.
                var pollyPnts = this.routePoly.Points;
                points.ForEach(point => 
                {
                    pollyPnts.Add(new LatLng(point.Lat, point.Lng));
                });
                this.routePoly.Points = pollyPnts;
            });
        }

        public override void AddNoSnapRoutePoint(fenreVio.Api.Google.LatLng point)
        {
            this.AddNoSnapRoutePoints(new[] { point });
        }

        protected override void SetRouteNative(IEnumerable<fenreVio.Api.Google.LatLng> route)
        {
            this.InvokeOnMainThread(() => 
            {
                if (this.routePoly == null)
                {
                    return;
                }

                // Replaces the whole line with the route, keeping its order.
                this.routePoly.Points = route.ToList().Select(x => 
                {
                    return new LatLng(x.Lat, x.Lng);
                }).ToList();
            });
        }

        protected override void ClearRouteNative()
        {
            this.InvokeOnMainThread(() => 
            {
                if (this.routePoly == null)
                {
                    return;
                }

                // Clears the line but keeps the polyline for later points.
                this.routePoly.Points = new List<LatLng>();
            });
        }

        public override void Initialized()
        {
            this.InvokeOnMainThread(() => 
            {
                // Geodesic draws each segment along the earth's curvature rather than as a
                // straight screen line.
                this.routePoly = this.googleMap.AddPolyline(new PolylineOptions()
                .InvokeWidth(this.RouteLineWidth)
                .InvokeColor(this.RouteColor.ToArgb())
                .Geodesic(true));
            });
            // Re-applied now that the map has loaded; the base class is told initialization
            // finished only after that.
            this.UpdateMapDisplayType(this.CurrentMapType);
            base.Initialized();
        }
    }
}
