using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Drawing;
using fenreVio.Api.Google;
using fenreVio.Collections;

namespace Shire.Core.Maps
{
    /// <summary>
    /// Cross platform interface for a google map
    /// </summary>
    public interface IMap : IDisposable
    {
        /// <summary>
        /// Generic map type choices that all platforms support
        /// </summary>
        /// <value>The type of the current map.</value>
        MapType CurrentMapType { get; set; }

        /// <summary>
        /// One point for each time the route changes, used to draw the Polyline, but you could use it for a variety of purposes
        /// </summary>
        /// <value>The route.</value>
        ImprovedObservableCollection<LatLng> RoutePoints { get; }

        /// <summary>
        /// If set, then SetZoomLevelFromRoute will not change the zoom level
        /// </summary>
        /// <value><c>true</c> if static zoom level; otherwise, <c>false</c>.</value>
        bool StaticZoomLevel { get; set; }

        /// <summary>
        /// The position of the map's view port
        /// </summary>
        /// <value>The map center.</value>
        LatLng MapCenter { get; set; }

        /// <summary>
        /// Only while this is true does StartPointMarker exist on the map.
        /// </summary>
        bool StartMarkerIsVisible { get; set; }
        bool MapMovementAnimates { get; set; }
        bool EndMarkerIsVisible { get; set; }
        bool MapIsEditable { get; set; }
        /// <summary>
        /// Set to true to have the drawn route be drawn close to the raods
        /// </summary>
        /// <value><c>true</c> if road snap on; otherwise, <c>false</c>.</value>
        bool RoadSnapOn { get; set; }

        /// <summary>
        /// Essentially zoom magnification.
        /// </summary>
        /// <value>The size of the zoom.</value>
        float ZoomLevel { get; set; }

        float RouteLineWidth { get; set; }

        MapPadding MapPadding { get;  set; }

        Color RouteColor { get; set; }

        /// <summary>
        /// Keyed by marker Id.
        /// </summary>
        Dictionary<string, IMarker> Markers { get; set; }

        /// <summary>
        /// Marker at the start of the route IF StartMarkerIsVisible is set to true.
        /// </summary>
        /// <value>The start point marker.</value>
        IMarker StartPointMarker { get; }

        event EventHandler<MapClickedEventArgs> OnMapClicked;
        event EventHandler<MapIsReadyEventArgs> OnMapIsLoaded;
        event EventHandler<MarkerEventArgs> OnMarkerClicked;
        event EventHandler<MarkerEventArgs> OnMarkerDragged;
        event EventHandler<MarkerEventArgs> OnMarkerDraggedStart;
        event EventHandler<MarkerEventArgs> OnMarkerDraggedEnd;

        /// <summary>
        /// Uses RoutePoints; with an empty route there is nothing to center on.
        /// </summary>
        void CenterMapFromRoute();
        /// <summary>
        /// Has no effect when StaticZoomLevel is set.
        /// </summary>
        void SetZoomLevelFromRoute();
        /// <summary>
        /// Checks whether the given latitude and longitude match the start point, so a tap there
        /// can close the loop.
        /// </summary>
        bool IsStartMarker(double latitude, double longitude);

        /// <summary>
        /// The anchors are fractions of the icon size; the defaults of 0.5 and 1 pin the bottom
        /// center of the icon to the location.
        /// </summary>
        Task<IMarker> AddMarker(LatLng location, string iconUrl = "", bool isVisible = true,
                                        float xAnchor = 0.5f, float yAnchor = 1f);

        Task<IMarker> AddMarker(LatLng location, byte[] iconBytes, bool isVisible = true,
                                float xAnchor = 0.5f, float yAnchor = 1f);

        void RemoveMarker(IMarker marker);
        /// <summary>
        /// Sets the start marker to a new image, xAnchor, yAnchor.
        /// </summary>
        /// <returns>The start marker icon.</returns>
        /// <param name="iconBytes">Icon bytes.</param>
        /// <param name="xAnchor">X anchor.</param>
        /// <param name="yAnchor">Y anchor.</param>
        Task SetStartMarkerIcon(byte[] iconBytes, float xAnchor = 0.5f, float yAnchor = 1f);

        /// <summary>
        /// Sets the end marker to a new image, xAnchor, yAnchor.
        /// </summary>
        /// <returns>The end marker icon.</returns>
        /// <param name="iconBytes">Icon bytes.</param>
        /// <param name="xAnchor">X anchor.</param>
        /// <param name="yAnchor">Y anchor.</param>
        Task SetEndMarkerIcon(byte[] iconBytes, float xAnchor = 0.5f, float yAnchor = 1f);

        /// <summary>
        /// Sets the start marker to a new image, xAnchor, yAnchor.
        /// </summary>
        /// <returns>The start marker icon.</returns>
        /// <param name="iconUrl">Icon URL.</param>
        /// <param name="xAnchor">X anchor.</param>
        /// <param name="yAnchor">Y anchor.</param>
        Task SetStartMarkerIcon(string iconUrl, float xAnchor = 0.5f, float yAnchor = 1f);

        /// <summary>
        /// Sets the end marker to a new image, xAnchor, yAnchor.
        /// </summary>
        /// <returns>The end marker icon.</returns>
        /// <param name="iconUrl">Icon URL.</param>
        /// <param name="xAnchor">X anchor.</param>
        /// <param name="yAnchor">Y anchor.</param>
        Task SetEndMarkerIcon(string iconUrl, float xAnchor = 0.5f, float yAnchor = 1f);

        /// <summary>
        /// The bool result tells whether the point was added.
        /// </summary>
        Task<bool> AddRoutePoint(LatLng point);
        Task SetRoute(List<LatLng> route);

        void RemoveLastRoutePoint();
        /// <summary>
        /// Appends the start point again so the route ends where it began.
        /// </summary>
        Task CloseRouteLoop();
        /// <summary>
        /// Adds the route points again in reverse so the route comes back to the start.
        /// </summary>
        Task OutAndBack();
        void ClearRoute();

        /// <summary>
        /// Platform code calls this once the native map is ready.
        /// </summary>
        void Initialized();

        /// <summary>
        /// True once the native map has loaded (after Initialized).
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// The Invoker methods let platform code raise the matching event from outside the
        /// interface.
        /// </summary>
        void OnMapClickedInvoker(MapClickedEventArgs args);
        void OnMarkerClickedInvoker(MarkerEventArgs args);
        void OnMarkerDraggedInvoker(MarkerEventArgs args);
        void OnMarkerDraggedStartInvoker(MarkerEventArgs args);
        void OnMarkerDraggedEndInvoker(MarkerEventArgs args);
    }
}
