using System;
using GeoCoordinatePortable;

namespace fenreVio.Api.DataObjects
{
    public class LatLng : GeoCoordinate
    {
        private string _id;

        /// <summary>
        /// Note: The Id is NOT serialized and deserialized!
        /// </summary>
        /// <value>The identifier.</value>
        public string Id => _id ??= Guid.NewGuid().ToString();

        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>The latitude.</value>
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

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="fenreVio.Api.DataObjects.LatLng"/> has been "snapped to a road"
        /// Google API might return this flag IF it's located on a road or a walkway. If the flag is true, 
        /// the fenreVio API returns only coordinates on a road/walkway!
        /// </summary>
        /// <value><c>true</c> if snapped to road; otherwise, <c>false</c>.</value>
        public bool SnappedToRoad { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="fenreVio.Api.DataObjects.LatLng"/> class.
        /// </summary>
        public LatLng()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="fenreVio.Api.DataObjects.LatLng"/> class.
        /// </summary>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="snappedToRoad">If set to <c>true</c> snapped to road.</param>
        public LatLng(double latitude, double longitude, bool snappedToRoad = false) : base(latitude, longitude)
        {
            SnappedToRoad = snappedToRoad;
        }

        /// <summary>
        /// Returns a copy of the Coordinates from this LatLng
        /// </summary>
        public LatLng Copy()
        {
            // An unknown coordinate is copied as an empty LatLng rather than through the
            // two-argument constructor.
            if (IsUnknown)
            {
                return new LatLng();
            }
            
            // The copy keeps only the position: SnappedToRoad is reset to false and the copy gets
            // its own new Id.
            return new LatLng(this.Lat, this.Lng, false);
        }

        /// <summary>
        /// Setting the Id changes equality and the hash code, so it should not be called while the
        /// object sits in a hash set or dictionary.
        /// </summary>
        public void ExplicitlySetId(string id)
        {
            _id = id;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="fenreVio.Api.DataObjects.LatLng"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="fenreVio.Api.DataObjects.LatLng"/>.</returns>
        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed, giving "52.5,13.4" rather than
            // "52,5,13,4" under a comma-decimal locale.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", Latitude, Longitude);
        }

        /// <summary>
        /// Equality and hashing go only by Id, never by coordinates; a copy is not equal to its
        /// source.
        /// </summary>
        public bool Equals(LatLng p)
        {
            // If parameter is null, return false.
            if (ReferenceEquals(p, null))
            {
                return false;
            }

            // Return true if the fields match:
            return Id.Equals(p?.Id);
        }

        /// <summary>
        /// The operators are overloaded, so reference checks must use ReferenceEquals to avoid
        /// recursing into this operator.
        /// </summary>
        public static bool operator ==(LatLng p1, LatLng p2)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(p1, p2))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null))
            {
                return false;
            }

            // Return true if the fields match:
            return p1.Equals(p2);
        }

        public static bool operator !=(LatLng p1, LatLng p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            // If parameter is null, return false.
            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            var p = obj as LatLng;

            // Return true if the fields match:
            return Id.Equals(p?.Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
