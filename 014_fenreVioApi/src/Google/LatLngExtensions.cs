using System;

namespace fenreVio.Api.Google
{
    /// <summary>
    /// Distance and direction between two points of a route.
    /// </summary>
    public static class LatLngExtensions
    {
        /// <summary>A new point at the same place, snapped to the road as this one is.</summary>
        public static LatLng Copy(this LatLng point) => new LatLng(point.Lat, point.Lng, point.SnappedToRoad);

        /// <summary>
        /// True when the two points lie at least the given number of meters apart (great-circle
        /// distance).
        /// </summary>
        public static bool IsAtLeastXMetersAway(this LatLng from, LatLng to, double meters)
        {
            return from.GetDistanceTo(to) >= meters;
        }

        /// <summary>
        /// The compass direction, in degrees from north (0 up to 360), in which one sets out from
        /// the first point towards the second.
        /// </summary>
        public static double GetHeadingDegrees(this LatLng from, LatLng to)
        {
            var lat1 = ToRadians(from.Lat);
            var lat2 = ToRadians(to.Lat);
            var deltaLng = ToRadians(to.Lng - from.Lng);

            var y = Math.Sin(deltaLng) * Math.Cos(lat2);
            var x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(deltaLng);
            var degrees = Math.Atan2(y, x) * 180.0 / Math.PI;
            return (degrees + 360.0) % 360.0;
        }

        static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }
}
