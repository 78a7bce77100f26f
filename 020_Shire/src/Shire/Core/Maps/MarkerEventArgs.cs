/*
 * Identifies a marker by its Id and carries the location tied to the event.
 */
using fenreVio.Api.Google;

namespace Shire.Core.Maps
{
    public class MarkerEventArgs
    {
        public string MarkerId { get; set; }
        public LatLng Location { get; set; }

        public MarkerEventArgs(string id, LatLng location)
        {
            MarkerId = id;
            Location = location;
        }
    }
}
