using System.Collections.Generic;
using System.Linq;

namespace fenreVio.Api.Google
{
    public class Polyline
    {
        /// <summary>The encoded points (the services' polyline encoding).</summary>
        public string Points { get; set; }

        public List<LatLng> Decode() => Decode(Points);

        /// <summary>
        /// Decodes the services' polyline encoding: per point, latitude then longitude deltas in
        /// 1e-5 degrees, each as 5-bit chunks (low first) plus 63, the 0x20 bit meaning "more".
        /// </summary>
        public static List<LatLng> Decode(string encoded)
        {
            var points = new List<LatLng>();
            if (string.IsNullOrEmpty(encoded))
                return points;

            int index = 0, lat = 0, lng = 0;
            while (index < encoded.Length)
            {
                lat += NextValue(encoded, ref index);
                lng += NextValue(encoded, ref index);
                points.Add(new LatLng(lat / 1e5, lng / 1e5));
            }
            return points;
        }

        static int NextValue(string encoded, ref int index)
        {
            int result = 0, shift = 0, b;
            do
            {
                b = encoded[index++] - 63;
                result |= (b & 0x1f) << shift;
                shift += 5;
            } while (b >= 0x20 && index < encoded.Length);
            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }

        /// <summary>Length in meters of the path through the points in order.</summary>
        public static double PolylineMeters(IEnumerable<LatLng> points)
        {
            var list = points as IList<LatLng> ?? points.ToList();
            double meters = 0;
            for (int i = 1; i < list.Count; i++)
                meters += list[i - 1].GetDistanceTo(list[i]);
            return meters;
        }
    }
}
