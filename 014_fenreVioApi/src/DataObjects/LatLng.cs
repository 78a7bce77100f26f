/*
 * Extends GeoCoordinate with a string Id that decides equality, Lat/Lng aliases for
 * Latitude/Longitude, and a SnappedToRoad flag. The Id is a Guid made on first read unless
 * ExplicitlySetId set one. ==, !=, Equals and GetHashCode all compare that Id, so two points at
 * the same coordinates are unequal unless they share an Id.
 */
using System;
using Newtonsoft.Json;
using GeoCoordinatePortable;

namespace fenreVio.Api.DataObjects
{
    public class LatLng : GeoCoordinate
    {
        private string _id;
        public string Id
        {
            get { return _id ?? (_id = Guid.NewGuid().ToString()); }
        }

        public double Lat
        {
            get { return Latitude; }
            set { Latitude = value; }
        }

        public double Lng
        {
            get { return Longitude; }
            set { Longitude = value; }
        }

        public bool SnappedToRoad { get; set; }

        public LatLng() { }
        public LatLng(double latitude, double longitude, bool snappedToRoad = false)
            : base(latitude, longitude)
        {
            SnappedToRoad = snappedToRoad;
        }

        public LatLng Copy()
        {
            // A point made by the parameterless constructor is unknown, so its copy is unknown
            // too. Otherwise only the coordinates carry over: the copy gets a fresh Id, so it is
            // unequal to this point, and SnappedToRoad is false.
            if (IsUnknown)
                return new LatLng();

            return new LatLng(Lat, Lng);
        }

        /// <summary>
        /// GetHashCode depends on the Id, so set it before the point goes into a hashed collection.
        /// Passing null makes the next Id read create a new Guid.
        /// </summary>
        public void ExplicitlySetId(string id)
        {
            _id = id;
        }

        #region DataObject

        public override string ToString()
        {
            return string.Format("{0},{1}", Latitude, Longitude);
        }

        public bool Equals(LatLng p)
        {
            return Id.Equals(p?.Id);
        }

        public static bool operator ==(LatLng p1, LatLng p2)
        {
            if (((object)p1) == ((object)p2))
            {
                return true;
            }
            if (((object)p1) == null || ((object)p2) == null)
            {
                return false;
            }
            return p1.Equals(p2);
        }

        public static bool operator !=(LatLng p1, LatLng p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            LatLng p = obj as LatLng;
            return Id.Equals(p?.Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
        #endregion
    }
}
