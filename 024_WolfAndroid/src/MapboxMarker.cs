/*
 * Wraps a Mapbox marker view behind the shared marker base and mirrors position, visibility and
 * icon changes onto the native marker. The constructor adds a hidden marker; SetIcon decodes a
 * byte array into a bitmap icon and only then shows the marker with the stored visibility. Native
 * changes are posted to the main thread, and dragging is not applied to the native marker.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Mapbox.Annotations;
using Mapbox.Maps;
using Shire.Android.Controls;
using Shire.Core.Maps;
using fenreVio.Api.Google;
using fenreVio.Logger;

namespace Wolf.Android
{
    public class MapboxMarker : MarkerBase
    {
        public MarkerView Marker { get; set; }

        readonly IconFactory iconFactory;

        public MapboxMarker(MapboxMap map, LatLng location, bool isVisible, IconFactory iconFactory)
        {
            this.iconFactory = iconFactory;
            _location = location;
            _isVisible = isVisible;

            var opts = new MarkerViewOptions();

            var ll = new Mapbox.Geometry.LatLng(_location.Lat, _location.Lng);

            // The marker starts hidden so it does not appear without its icon; SetIcon applies the
            // stored visibility once an icon exists.
            opts
                .SetPosition(ll)
                .SetVisible(false);

            InvokeOnMainThread(
                () =>
                {
                    // Marker is assigned only inside this main-thread callback, so other members
                    // that use it rely on this having run first.
                    Marker = map.AddMarker(opts);
                });
        }

        public override async Task SetIcon(byte[] image, float xAnchor, float yAnchor)
        {
            // Null or empty input is logged and ignored, which leaves the marker hidden if no icon
            // was ever set.
            if (image == null || image.Length == 0)
            {
                Log.Trace("Images", "Null or empty byte array setting map icon");
                return;
            }
            Bitmap b;
            try
            {
                // A failure while decoding or building the icon is caught and logged below, so the
                // marker keeps its previous icon and visibility.
                b = await BitmapFactory.DecodeByteArrayAsync(image, 0, image.Length);
                var icon = iconFactory.FromBitmap(b);
                InvokeOnMainThread(
                    () =>
                    {
                        Marker.SetAnchor(xAnchor, yAnchor);
                        Marker.Icon = icon;
                        Marker.Visible = _isVisible;
                    });
            }
            catch (Exception e)
            {
                Log.Error("Images", "Exception setting MapBoxMarker icon", e);
            }
        }

        protected override void UpdateLocationNative()
        {
            InvokeOnMainThread(
                () =>
                {
                    Marker.Position = new Mapbox.Geometry.LatLng(Location.Lat, Location.Lng);
                });
        }

        protected override void UpdateVisibilityNative()
        {
            InvokeOnMainThread(
                () =>
                {
                    Marker.Visible = IsVisible;
                });
        }

        /// <summary>
        /// Draggability changes have no native effect here.
        /// </summary>
        protected override void UpdateDraggabilityNative()
        {
        }

        public override void RemoveMarkerNative()
        {
            // The null check lets removal run even if the marker was never created.
            InvokeOnMainThread(() => Marker?.Remove());
        }
    }
}
