/*
 * Pairs a LatLng with a running distance in meters. It fills in interpolated points between two
 * such pairs, each carrying its cumulative Meters.
 */
using System.Collections.Generic;
using GeoCoordinatePortable;

namespace fenreVio.Api.DataObjects
{
    public class LatLngAtDistance
    {
        public LatLng LatLng { get; set; }
        public double Meters { get; set; }

        public LatLngAtDistance(double meters, LatLng latlng)
        {
            LatLng = latlng;
            Meters = meters;
        }

        public List<LatLngAtDistance> GetPointsBetween(LatLngAtDistance end, double minMetersBetween)
        {
            var steps = new List<LatLngAtDistance>();

            var start = this;
            var dist = start.LatLng.GetDistanceTo(end.LatLng);
            // count can be fractional, and the loop runs floor(count) times. For example, 250 m
            // with a 100 m minimum gives count 2.5, so points fall at 40% and 80% of the way and
            // end is not added. An exact multiple makes the last step land on end.
            var count = dist / minMetersBetween;

            if (count < 1)
            {
                steps.Add(end);
                return steps;
            }

            // Steps are equal in degrees, not in meters. Each step's Meters is the previous step's
            // Meters plus the straight-line distance to it.
            var latDiff = (end.LatLng.Lat - start.LatLng.Lat) / count;
            var lngDiff = (end.LatLng.Lng - start.LatLng.Lng) / count;

            var lastStep = start;

            for (var j = 1; j <= count; j++)
            {
                var step = new LatLng(
                    start.LatLng.Lat + j * latDiff,
                    start.LatLng.Lng + j * lngDiff
                );
                var stepMeters = lastStep.Meters + lastStep.LatLng.GetDistanceTo(step);

                var latLngAtDistance = new LatLngAtDistance(stepMeters, step);

                lastStep = latLngAtDistance;

                steps.Add(latLngAtDistance);
            }
            return steps;
        }

        public double GetDistanceTo(LatLngAtDistance end)
        {
            return LatLng.GetDistanceTo(end.LatLng);
        }
    }
}
