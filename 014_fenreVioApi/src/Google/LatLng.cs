using System;
using System.Globalization;
using GeoCoordinatePortable;
using Newtonsoft.Json;

namespace fenreVio.Api.Google
{
    /// <summary>
    /// A map point as the maps services give it ({"lat", "lng"}); SnappedToRoad marks a point the
    /// route follows roads to.
    /// </summary>
    public class LatLng : GeoCoordinate
    {
        public LatLng()
        {
        }

        public LatLng(double latitude, double longitude, bool snappedToRoad = false) : base(latitude, longitude)
        {
            SnappedToRoad = snappedToRoad;
        }

        public double Lat
        {
            get => Latitude;
            set => Latitude = value;
        }

        public double Lng
        {
            get => Longitude;
            set => Longitude = value;
        }

        [JsonIgnore]
        public bool SnappedToRoad { get; set; }

        /// <summary>"lat,lng", the form the services take a point in.</summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", Lat, Lng);
    }
}
