/*
 * Sends map commands to the JavaScript page in a web view through an IJavascriptBridge, passing
 * each call's arguments as a string dictionary. The host must supply the bridge with SetBridge and
 * mark the page as loaded with SetWebViewLoaded. Before that, the commands return without calling
 * anything, and nothing is queued. Objects travel as camel-cased JSON, numbers in invariant
 * culture, booleans in lowercase, and icons as comma-separated decimal bytes. Expose registers C#
 * callbacks that the page can invoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using fenreVio.Api.Google;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Shire.Core.Maps;
using Shire.Core.Services;
using Splat;

namespace Wolf.Core.Services.GoogleMapsWebView
{
    public class GoogleMapsWebViewBridgeService : IGoogleMapsWebViewBridgeService
    {
        private IJavascriptBridge bridge;
        /// <summary>
        /// Gates every command method; commands issued while this is false are lost, not replayed
        /// once the page loads.
        /// </summary>
        private bool webViewLoaded = false;
        private readonly JsonSerializerSettings settings;

        public GoogleMapsWebViewBridgeService()
        {
            // Serialized property names start with a lower-case letter, as the page's JavaScript
            // reads them.
            settings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        public void SetWebViewLoaded(bool isLoaded)
        {
            this.webViewLoaded = isLoaded;
        }

        public void SetBridge(IJavascriptBridge bridge)
        {
            this.bridge = bridge;
        }

        /// <summary>
        /// The bridge hands over plain objects that are cast to T, so a payload of another type
        /// throws InvalidCastException. Exposing before SetBridge registers nothing.
        /// </summary>
        public void Expose<T>(string methodName, Action<T> methodBody) where T : class, new()
        {
            bridge?.Expose<T>(methodName, new Action<object>(delegate (object o)
            {
                methodBody((T)o);
            }));
        }

        public void ClearRoute()
        {
            // A null route serializes to the JSON literal null, which is what the page receives.
            SetRoute(null);
        }

        public void SetIsEditable(bool isEditable)
        {

            if (!webViewLoaded) { return; }
            // Example: true is sent as "true", not "True".
            bridge?.Call("setIsEditable", new Dictionary<string, string>() { { "isEditable", isEditable.ToString().ToLowerInvariant() } });
        }

        public void SetMapCenter(LatLng mapCenter)
        {

            if (!webViewLoaded) { return; }
            var centerStr = JsonConvert.SerializeObject(mapCenter, settings);
            bridge?.Call("setMapCenter", new Dictionary<string, string>() { { "mapCenter", centerStr } });
        }

        public void SetMapType(MapType mapType)
        {
            if (!webViewLoaded) { return; }
            bridge?.Call("setMapType", new Dictionary<string, string>() { { "mapType", mapType.ToString().ToLowerInvariant() } });
        }

        public void SetRoute(IEnumerable<LatLng> points)
        {
            if (!webViewLoaded) { return; }
            // The points are sent as a single JSON array of camel-cased objects.
            var routeStr = JsonConvert.SerializeObject(points, settings);
            bridge?.Call("setRoute", new Dictionary<string, string>() { { "route", routeStr } });
        }

        public void SetRouteColor(SplatColor color)
        {
            if (!webViewLoaded) { return; }
            // Example: R 255, G 0, B 0 is sent as "255, 0, 0"; alpha is not passed.
            bridge?.Call("setRouteColor", new Dictionary<string, string>() { { "color", string.Format("{0}, {1}, {2}", color.R, color.G, color.B) } });
        }

        public void SetRouteLineWidth(float lineWidth)
        {
            if (!webViewLoaded) { return; }
            // Invariant culture keeps the period as the decimal separator, so 2.5 is sent as "2.5"
            // even under locales that use a comma.
            bridge?.Call("setRouteLineWidth", new Dictionary<string, string>() { { "lineWidth", lineWidth.ToString(CultureInfo.InvariantCulture) } });
        }

        public void SetZoomLevel(float zoomLevel)
        {
            if (!webViewLoaded) { return; }
            bridge?.Call("setZoomLevel", new Dictionary<string, string>() { { "zoomLevel", zoomLevel.ToString(CultureInfo.InvariantCulture) } });
        }

        public void SetZoomLevelFromRoute()
        {
            if (!webViewLoaded) { return; }
            bridge?.Call("setZoomLevelFromRoute");
        }

        public void AddMarker(string id, LatLng point, byte[] icon)
        {
            if (!webViewLoaded) { return; }
            var pointStr = JsonConvert.SerializeObject(point, settings);

            var StrBuilder = new StringBuilder();
            // Each byte is written in decimal followed by a comma, so bytes 137 and 80 become
            // "137,80,", with a trailing comma.
            foreach (var b in icon)
            {
                StrBuilder.Append(b).Append(",");
            }
            string iconString = StrBuilder.ToString();

            bridge?.Call("addMarker", new Dictionary<string, string>() { { "id", id }, { "point", pointStr }, { "icon", iconString } });
        }

        public void SetMarkerLocation(string id, LatLng point)
        {
            if (!webViewLoaded) { return; }
            var pointStr = JsonConvert.SerializeObject(point, settings);
            bridge?.Call("setMarkerLocation", new Dictionary<string, string>() { { "id", id }, { "point", pointStr } });

        }

        public void RemoveMarker(string id)
        {
            if (!webViewLoaded) { return; }

            bridge?.Call("removeMarker", new Dictionary<string, string>() { { "id", id } });
        }

        public void SetMarkerVisible(string id, bool isVisible)
        {
            if (!webViewLoaded) { return; }

            bridge.Call("setMarkerVisible", new Dictionary<string, string>()
            {
                { "id", id },
                { "isVisible", isVisible.ToString().ToLower() }
            });
        }

        public void SetMarkerIcon(string id, byte[] icon, float xAnchor, float yAnchor)
        {
            if (!webViewLoaded) { return; }

            var StrBuilder = new StringBuilder();
            foreach (var b in icon)
            {
                StrBuilder.Append(b).Append(",");
            }

            string iconString = StrBuilder.ToString();

            // Anchors go as invariant-culture strings, alongside the same comma-separated icon
            // encoding that AddMarker uses.
            bridge.Call("setMarkerIcon", new Dictionary<string, string>()
            {
                { "id", id },
                { "icon", iconString },
                { "xAnchor", xAnchor.ToString(CultureInfo.InvariantCulture) },
                { "yAnchor", yAnchor.ToString(CultureInfo.InvariantCulture) }
            });
        }
    }
}
