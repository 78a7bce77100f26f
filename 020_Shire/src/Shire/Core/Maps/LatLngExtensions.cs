using fenreVio.Api.Google;

namespace Shire.Core.Maps
{
    public static class LatLngExtensions
    {
        /// <summary>A new point at the same place, snapped to the road as this one is.</summary>
        public static LatLng Copy(this LatLng point) => new LatLng(point.Lat, point.Lng, point.SnappedToRoad);

        /// <summary>Whether the two points are at least that many metres apart (great-circle distance).</summary>
        public static bool IsAtLeastXMetersAway(this LatLng point, LatLng other, double meters) => point.GetDistanceTo(other) >= meters;
    }
}
