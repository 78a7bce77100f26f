/*
 * Keeps the bounding box and center of a route's points. Each UpdateBounds call recomputes all
 * three values together.
 */
using System.Collections.Generic;
using System.Linq;

namespace fenreVio.Api.Google
{
    /// <summary>
    /// The box around a route: its north-west and south-east corners (unknown while there is no
    /// point) and its center.
    /// </summary>
    public class PolylineBounds
    {
        public LatLng NorthWest { get; private set; } = new LatLng();

        public LatLng SouthEast { get; private set; } = new LatLng();

        public LatLng CenterPoint { get; private set; } = new LatLng();

        public void UpdateBounds(IEnumerable<LatLng> points)
        {
            // Null lists, null points and unknown points are dropped, so they never stretch the
            // box.
            var list = points?.Where(p => p != null && !p.IsUnknown).ToList() ?? new List<LatLng>();
            if (list.Count == 0)
            {
                NorthWest = new LatLng();
                SouthEast = new LatLng();
                CenterPoint = new LatLng();
                return;
            }

            // E.g. points (10, 20) and (12, 25) give north-west (12, 20) and south-east (10, 25).
            NorthWest = new LatLng(list.Max(p => p.Lat), list.Min(p => p.Lng));
            SouthEast = new LatLng(list.Min(p => p.Lat), list.Max(p => p.Lng));
            // The midpoint of the corners, not the mean of the points: (11, 22.5) in the example
            // above.
            CenterPoint = new LatLng((NorthWest.Lat + SouthEast.Lat) / 2, (NorthWest.Lng + SouthEast.Lng) / 2);
        }
    }
}
