/*
 * Holds the string names used to address functions in the map web view. They cover page setup, map
 * view settings, the route line and markers. Each value is a name rather than a display label, so
 * editing one changes which function callers reach. Only the first constant ends in NativeFunc;
 * the rest end in Func.
 */
namespace Wolf.Core.Services.GoogleMapsWebView
{
    public static class GoogleMapsWebViewConstants
    {
        public const string WebViewAddRoutePointNativeFunc = "addRoutePoint";
        public const string WebViewSetupFunc = "setupApp";
        public const string WebViewIsEditableFunc = "setIsEditable";
        public const string WebViewMapCenterFunc = "setMapCenter";
        public const string WebViewMapTypeFunc = "setMapType";
        public const string WebViewRouteFunc = "setRoute";
        public const string WebViewRouteColorFunc = "setRouteColor";
        public const string WebViewRouteLineWidthFunc = "setRouteLineWidth";
        public const string WebViewZoomLevelFunc = "setZoomLevel";
        public const string WebViewZoomLevelFromRouteFunc = "setZoomLevelFromRoute";
        public const string WebViewAddMarkerFunc = "addMarker";
        public const string WebViewSetMarkerLocationFunc = "setMarkerLocation";
        public const string WebViewRemoveMarkerFunc = "removeMarker";
        public const string WebViewSetMarkerVisibleFunc = "setMarkerVisible";
        public const string WebViewSetMarkerIconFunc = "setMarkerIcon";
    }
}
