/*
 * Wraps one native Google Maps marker for the shared MarkerBase. The constructor adds the marker
 * hidden at the location, with the marker Id as its title. SetIcon decodes the image, applies icon
 * and anchor, and only then shows the marker with the visibility requested at creation. Location,
 * visibility, draggability and removal are posted to the main thread. Marker stays null until the
 * constructor's posted action has run.
 */
namespace Shire.Android.Controls
{
    using Bitmap = global::Android.Graphics.Bitmap;
    using BitmapFactory = global::Android.Graphics.BitmapFactory;
    using global::Android.Gms.Maps;
    using global::Android.Gms.Maps.Model;
    using Shire.Core.Maps;
    using System;
    using System.Threading.Tasks;

    using fenreVio.Logger;

    public class GmsMarker : MarkerBase
    {
        public Marker Marker { get; private set; }

        public GmsMarker(GoogleMap map, fenreVio.Api.Google.LatLng location, bool isVisible)
        {
            this._location = location;
            this._isVisible = isVisible;
            var opts = new MarkerOptions();
            opts.SetTitle(this.Id);
            // Added hidden regardless of isVisible, so it shows only once SetIcon has placed an
            // icon.
            opts.Visible(false);
            opts.SetPosition(new LatLng(this._location.Lat, this._location.Lng));
            this.InvokeOnMainThread(() => this.Marker = map.AddMarker(opts));
        }

        public override async Task SetIcon(byte[] image, float xAnchor, float yAnchor)
        {
            // Null or empty bytes leave the marker without an icon and still hidden.
            if (image == null || image.Length == 0)
            {
                Log.Trace("Images", "Null or empty byte array setting GMS icon");
                return;
            }

            try
            {
                // The bitmap is decoded asynchronously and then applied on the main thread.
                Bitmap bitmap = await BitmapFactory.DecodeByteArrayAsync(image, 0, image.Length);
                this.InvokeOnMainThread(() => 
                {
                    this.Marker.SetIcon(BitmapDescriptorFactory.FromBitmap(bitmap));
                    // Anchor values are fractions of the icon's width and height, so 0.5 and 1 put
                    // the bottom centre on the location.
                    this.Marker.SetAnchor(xAnchor, yAnchor);
                    this.Marker.Visible = this._isVisible;
                });
            }
            catch (Exception e)
            {
                // Decode failures are logged and swallowed, and the marker stays hidden.
                Log.Error("Images", "Error decoding GmsMarker", e);
            }
        }

        protected override void UpdateLocationNative()
        {
            this.InvokeOnMainThread(() => 
            {
                this.Marker.Position = new LatLng(this.Location.Lat, this.Location.Lng);
            });
        }

        protected override void UpdateVisibilityNative()
        {
            this.InvokeOnMainThread(() => 
            {
                // Applies IsVisible directly, so this can show a marker that never received an
                // icon.
                this.Marker.Visible = this.IsVisible;
            });
        }

        protected override void UpdateDraggabilityNative()
        {
            this.InvokeOnMainThread(() => 
            {
                this.Marker.Draggable = this.IsDraggable;
            });
        }

        public override void RemoveMarkerNative()
        {
            this.InvokeOnMainThread(() => this.Marker.Remove());
        }
    }
}
