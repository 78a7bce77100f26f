/*
 * Event payloads for map interactions: the LatLng of a click, and the map instance once it is
 * ready for use.
 */
using System;
using fenreVio.Api.Google;

namespace Shire.Core.Maps
{
    public class MapClickedEventArgs : EventArgs
    {
        public LatLng Point { get; set; }

        public MapClickedEventArgs(LatLng point)
        {
            Point = point;
        }
    }
}

namespace Shire.Core.Maps
{
    public class MapIsReadyEventArgs
    {
        public IMap Map { get; set;}

        public MapIsReadyEventArgs(IMap map)
        {
            Map = map;
        }
    }
}
