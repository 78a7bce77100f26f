/*
 * Declares the native side of a map shown in a web view. Callers supply the JavaScript bridge and
 * a loaded flag, and can expose native handlers by name. They then drive the route, camera, map
 * type and markers, where each marker is keyed by the string id first given to AddMarker.
 */
using System.Collections.Generic;
using fenreVio.Api.Google;
using Shire.Core.Maps;
using Shire.Core.Services;
using Splat;

namespace Wolf.Core.Services.GoogleMapsWebView
{
    public interface IGoogleMapsWebViewBridgeService
    {
        void SetWebViewLoaded(bool isLoaded);
        void SetBridge(IJavascriptBridge bridge);
        /// <summary>
        /// T must be a class with a public parameterless constructor.
        /// </summary>
        void Expose <T>(string methodName, System.Action<T> methodBody) 
            where T: class, new();

        void ClearRoute();
        void SetIsEditable(bool isEditable);
        void SetMapCenter(LatLng mapCenter);
        void SetMapType(MapType mapType);
        void SetRoute(IEnumerable<LatLng> points);
        void SetRouteColor(SplatColor color);
        void SetRouteLineWidth(float lineWidth);
        void SetZoomLevel(float zoomLevel);
        void SetZoomLevelFromRoute();

        void AddMarker(string id, LatLng point, byte[] icon);
        void SetMarkerLocation(string id, LatLng point);
        void RemoveMarker(string id);
        void SetMarkerVisible(string id, bool isVisible);
        void SetMarkerIcon(string id, byte[] icon, float xAnchor, float yAnchor);
    }
}
