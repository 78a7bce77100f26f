// Stands in for GeoCoordinatePortable's GeoCoordinate: a latitude/longitude with great-circle distance.
using System;

namespace GeoCoordinatePortable
{
    public class GeoCoordinate
    {
        const double EarthRadiusMeters = 6376500.0;

        public GeoCoordinate()
        {
            Latitude = double.NaN;
            Longitude = double.NaN;
        }

        /// <summary>
        /// Any value is taken here, unlike GeoCoordinatePortable, whose Latitude and Longitude
        /// setters throw ArgumentOutOfRangeException outside -90 to 90 and -180 to 180.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        public double Course { get; set; } = double.NaN;

        public double HorizontalAccuracy { get; set; } = double.NaN;

        public double VerticalAccuracy { get; set; } = double.NaN;

        public double Speed { get; set; } = double.NaN;

        public bool IsUnknown => double.IsNaN(Latitude) || double.IsNaN(Longitude);

        /// <summary>Distance in meters along the earth's surface (haversine).</summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            if (double.IsNaN(Latitude) || double.IsNaN(Longitude) || double.IsNaN(other.Latitude) || double.IsNaN(other.Longitude))
                throw new ArgumentException("Argument latitude or longitude is not a number");

            var lat1 = Latitude * (Math.PI / 180.0);
            var lat2 = other.Latitude * (Math.PI / 180.0);
            var dLat = lat2 - lat1;
            var dLng = (other.Longitude - Longitude) * (Math.PI / 180.0);
            var a = Math.Pow(Math.Sin(dLat / 2.0), 2.0) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLng / 2.0), 2.0);
            return EarthRadiusMeters * (2.0 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a)));
        }
    }
}
