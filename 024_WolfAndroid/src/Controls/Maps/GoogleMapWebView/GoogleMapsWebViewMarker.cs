/*
 * Mirrors marker changes into the web view by calling the bridge with the marker's Id; when
 * BridgeService is null, every change is skipped. Icon updates run on a thread-pool task, and
 * draggability changes are not forwarded.
 */
using System.Threading.Tasks;
using Shire.Core.Maps;
using Wolf.Core.Services.GoogleMapsWebView;

namespace Wolf.Android.Controls.Maps.GoogleMapWebView
{
    public class GoogleMapsWebViewMarker : MarkerBase
    {
        /// <summary>
        /// Set by the map when it creates the marker.
        /// </summary>
        public IGoogleMapsWebViewBridgeService BridgeService { get; set; }
        
        public override void RemoveMarkerNative()
        {
            BridgeService?.RemoveMarker(Id);
        }

        public override Task SetIcon(byte[] image, float xAnchor, float yAnchor)
        {
            return Task.Run(() => BridgeService?.SetMarkerIcon(Id, image, xAnchor, yAnchor));
        }

        protected override void UpdateDraggabilityNative()
        {
        }

        protected override void UpdateLocationNative()
        {
            BridgeService?.SetMarkerLocation(Id, Location);
        }

        protected override void UpdateVisibilityNative()
        {
            BridgeService?.SetMarkerVisible(Id, IsVisible);
        }
    }
}
