using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.Support;

namespace fenreVio.Api.Google
{
    /// <summary>A walking route between two points, along roads and paths.</summary>
    public class Directions : BaseGoogleDataObject
    {
        public class Step
        {
            public Polyline Polyline { get; set; }
        }

        public class Leg
        {
            public List<Step> Steps { get; set; } = new List<Step>();
        }

        public class Route
        {
            public List<Leg> Legs { get; set; } = new List<Leg>();
        }

        public List<Route> Routes { get; set; } = new List<Route>();

        /// <summary>Origin and destination as "lat,lng" or an address.</summary>
        public static async Task<Directions> Get(IGoogleApiService api, string origin, string destination)
        {
            return await DefaultPolicies.DefaultPolicy.ExecuteAsync(() => api.Service.Directions(origin, destination, "walking", api.Key, api.Language));
        }

        /// <summary>
        /// The first route's points, step by step; empty when there is no route. Every point follows
        /// the road.
        /// </summary>
        public static List<LatLng> GetRouteFromDirections(Directions directions)
        {
            var route = directions?.Routes?.FirstOrDefault();
            if (route == null)
                return new List<LatLng>();

            var points = new List<LatLng>();
            foreach (var step in route.Legs?.SelectMany(l => l.Steps ?? new List<Step>()) ?? Enumerable.Empty<Step>())
            {
                foreach (var p in step.Polyline?.Decode() ?? new List<LatLng>())
                {
                    // Consecutive steps share their joining point.
                    if (points.Count == 0 || points[points.Count - 1].Lat != p.Lat || points[points.Count - 1].Lng != p.Lng)
                        points.Add(p);
                }
            }
            points.ForEach(p => p.SnappedToRoad = true);
            return points;
        }
    }
}
