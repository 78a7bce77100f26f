/*
 * Adapts the shared map base to a map drawn inside a web view, sending display changes out through
 * the bridge service and receiving taps back through it. Initialized registers the addRoutePoint
 * callback, clears any route the web view holds, and pushes the current editability, colour, line
 * width, centre and zoom before the base initialization runs. Route edits done by the base class,
 * such as closing the loop, going out and back or removing the last point, are followed by
 * resending the whole RoutePoints list rather than an incremental change. A point from the web
 * view that would pass the distance limit is reported through WhenRouteTooLong instead of being
 * thrown back to the bridge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api.Google;
using fenreVio.Logger;
using Shire.Core.Maps;
using Wolf.Core.Services.GoogleMapsWebView;

namespace Wolf.Android.Controls.Maps.GoogleMapWebView
{
    public class GoogleMapsWebViewMap : MapBase
    {
        private const string LogTag = "GoogleMapsWebViewMap";
        
        /// <summary>
        /// Emits the exception object each time a point added from the web view would exceed the
        /// maximum workout distance; subscribers get no other payload.
        /// </summary>
        private readonly Subject<object> _whenRouteTooLong = new();
        public IObservable<object> WhenRouteTooLong => _whenRouteTooLong;
        
        /// <summary>
        /// Every call on this field uses the null-conditional operator, so with a null service the
        /// map's updates become no-ops instead of throwing.
        /// </summary>
        private readonly IGoogleMapsWebViewBridgeService bridgeService;
        
        public GoogleMapsWebViewMap(IGoogleMapsWebViewBridgeService bridgeService)
        {
            this.bridgeService = bridgeService;
        }

        public override void Initialized()
        {
            // Registers the callback first, before any state is pushed to the web view.
            ExposeMyMethods();
            
            // Empties whatever route the web view already shows, so it starts from no points
            // before the current settings are sent.
            ClearRouteNative();
            
            // Sets the base RoadSnapOn flag to true on every initialization, whatever it was
            // before.
            RoadSnapOn = true;
            UpdateIsEditable(MapIsEditable);
            UpdateRouteColor(RouteColor);
            UpdateRouteLineWidth(RouteLineWidth);
            UpdateMapCenter(MapCenter);
            UpdateZoomLevel(ZoomLevel);

            // Base initialization runs only after the web view has received all of the settings
            // above.
            base.Initialized();
        }

        private void ExposeMyMethods()
        {
            // The web view calls addRoutePoint with a PointData payload; the handler is awaited
            // inside the lambda, so its exceptions surface in that lambda's task.
            bridgeService?.Expose<PointData>("addRoutePoint", async data => await HandleAddRoutePoint(data));
        }
        
        /// <summary>
        /// Adds a point from the web view through the base AddRoutePoint. A null payload or a null
        /// Point is logged and dropped, and the distance-limit exception becomes a WhenRouteTooLong
        /// notification. Other exceptions are not caught here.
        /// </summary>
        private async Task HandleAddRoutePoint(PointData pointData)
        {
            if (pointData?.Point == null)
            {
                Log.Warn(LogTag, "HandleAddRoutePoint received data object with Point = null");
                return;
            }
            
            try
            {
                await AddRoutePoint(pointData.Point);
            }
            catch (MaxWorkoutDistanceExceededException e)
            {
                _whenRouteTooLong.OnNext(e);
            }
        }
        
        /// <summary>
        /// Payload shape for the addRoutePoint callback.
        /// </summary>
        private class PointData
        {
            public LatLng Point { get; } = new();
        }

        /// <summary>
        /// Ignores the points argument and resends RoutePoints, so the web view shows the base list
        /// rather than the list passed in.
        /// </summary>
        public override void AddManyRoutePoints(List<LatLng> points)
        {
            UpdateWebViewRoutePoints();
        }

        public override void AddNoSnapRoutePoint(LatLng point)
        {
            UpdateWebViewRoutePoints();
        }

        /// <summary>
        /// Creates a marker that carries the bridge, so its later changes reach the web view, then
        /// adds it there under the marker's Id; isVisible is not passed on.
        /// </summary>
        protected override IMarker AddMarkerNative(LatLng point, byte[] iconBytes, bool isVisible)
        {
            var marker = new GoogleMapsWebViewMarker
            {
                Location = point,
                BridgeService = bridgeService,
            };
            bridgeService?.AddMarker(marker.Id, marker.Location, iconBytes);
            return marker;
        }

        protected override void ClearRouteNative()
        {
            bridgeService?.ClearRoute();
        }

        protected override void SetRouteNative(IEnumerable<LatLng> route)
        {
            UpdateWebViewRoutePoints();
        }

        public override void SetZoomLevelFromRoute()
        {
            bridgeService?.SetZoomLevelFromRoute();
        }

        protected override void UpdateIsEditable(bool isEditable)
        {
            bridgeService?.SetIsEditable(isEditable);
        }

        protected override void UpdateMapCenter(LatLng mapCenter)
        {
            bridgeService?.SetMapCenter(mapCenter);
        }

        protected override void UpdateMapDisplayType(MapType mapType)
        {
            bridgeService?.SetMapType(mapType);
        }

        protected override void UpdateRouteColor(System.Drawing.Color routeColor)
        {
            bridgeService?.SetRouteColor(routeColor);
        }

        protected override void UpdateRouteLineWidth(float routeLineWidth)
        {
            bridgeService?.SetRouteLineWidth(routeLineWidth);
        }

        protected override void UpdateZoomLevel(float zoomLevel)
        {
            bridgeService?.SetZoomLevel(zoomLevel);
        }

        /// <summary>
        /// Lets the base change RoutePoints first, then sends the result; reversing the order would
        /// send the route as it was before the change.
        /// </summary>
        public override async Task CloseRouteLoop()
        {
            await base.CloseRouteLoop();
            UpdateWebViewRoutePoints();
        }

        public override async Task OutAndBack()
        {
            await base.OutAndBack();
            UpdateWebViewRoutePoints();
        }

        public override void RemoveLastRoutePoint()
        {
            base.RemoveLastRoutePoint();
            UpdateWebViewRoutePoints();
        }

        /// <summary>
        /// Sends the full RoutePoints list, or null when RoutePoints is null.
        /// </summary>
        private void UpdateWebViewRoutePoints()
        {
            bridgeService?.SetRoute(RoutePoints?.AsEnumerable());
        }
    }
}
