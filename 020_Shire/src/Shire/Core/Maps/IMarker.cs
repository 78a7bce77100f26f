/*
 * A map marker with an id, a settable location, visibility and drag flags, an icon set by URL or
 * bytes, and native removal.
 */
using fenreVio.Api.Google;

namespace Shire.Core.Maps
{
    public interface IMarker
    {
        string Id { get; }
        LatLng Location { get; set; }
        bool IsVisible { get; set; }
        bool IsDraggable { get; set; }
        System.Threading.Tasks.Task SetIcon(string url, float xAnchor, float yAnchor);
        System.Threading.Tasks.Task SetIcon(byte[] icon, float xAnchor, float yAnchor);
        void RemoveMarkerNative();
    }
}
