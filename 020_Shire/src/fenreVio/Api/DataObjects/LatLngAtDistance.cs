/*
 * Pairs a coordinate with a cumulative distance in meters, and fills a straight stretch between
 * two such points with intermediate points.
 */
using System.Collections.Generic;

namespace fenreVio.Api.DataObjects
{
    public class LatLngAtDistance
    {
        public LatLng LatLng { get; set; }
        public double Meters { get; set; }

        public LatLngAtDistance(double meters, LatLng latlng)
        {
            this.LatLng = latlng;
            this.Meters = meters;
        }

        /// <summary>
        /// Steps linearly in degrees from this point toward end and adds floor(distance /
        /// minMetersBetween) points, leaving out this start point. The end coordinate is reached
        /// only when the ratio is below 1 (end is returned alone) or is a whole number. For 250 m
        /// with minMetersBetween 100, numPoints is 2.5, so points land at 0.4 and 0.8 of the way,
        /// with Meters of this.Meters plus about 100 and 200.
        /// </summary>
        public List<LatLngAtDistance> GetPointsBetween(LatLngAtDistance end, double minMetersBetween)
        {
            var segments = new List<LatLngAtDistance>();

            var start = this;
            // Gets the total amount of points that can be fit along the line.
            double numPoints = ((start.LatLng.GetDistanceTo(end.LatLng) / minMetersBetween));

            if (numPoints < 1)
            {
                segments.Add(end);
                return segments;
            }

            // Finds the distance between each point along the line.
            double xSegLen = ((end.LatLng.Lat - start.LatLng.Lat) / numPoints);
            double ySegLen = ((end.LatLng.Lng - start.LatLng.Lng) / numPoints);

            LatLngAtDistance last = start;

            for (double i = 1; i <= numPoints; i++)
            {
                var ll = new LatLng(start.LatLng.Lat + i * xSegLen, start.LatLng.Lng + i * ySegLen, false);
                var meters = last.Meters + last.LatLng.GetDistanceTo(ll);
                var point = new LatLngAtDistance(meters, ll);
                last = point;
                segments.Add(point);
            }

            return segments;
        }

        public double GetDistanceTo(LatLngAtDistance end)
        {
            return LatLng.GetDistanceTo(end.LatLng);
        }
    }
}
