// The maps web services the app calls (its GoogleApiService, under /maps/api; the host takes maps.googleapis.com here):
// ground heights from the seed's terrain ("maps"."terrain": a base height and hills, each a height over a radius),
// walking directions (no road network here: the way between two points is the straight line), the reverse
// geocode of a point (the seed's nearest place within its radius) or of a place's id, and the places whose names match
// what the user typed (place autocomplete, from the seed's places). Every reply carries the services' status.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ApiServer
{
    static class Maps
    {
        const double EarthRadiusMeters = 6371000;

        static double[] Point(string text)
        {
            var parts = (text ?? "").Split(',');
            return parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)
                && Math.Abs(lat) <= 90 && Math.Abs(lng) <= 180 ? new[] { lat, lng } : null;
        }

        static double Meters(double[] a, double lat, double lng)
        {
            double R(double d) => d * Math.PI / 180;
            var h = Math.Pow(Math.Sin(R(lat - a[0]) / 2), 2) + Math.Cos(R(a[0])) * Math.Cos(R(lat)) * Math.Pow(Math.Sin(R(lng - a[1]) / 2), 2);
            return 2 * EarthRadiusMeters * Math.Asin(Math.Sqrt(h));
        }

        static JsonObject LatLng(double[] p) => new JsonObject { ["lat"] = p[0], ["lng"] = p[1] };

        static IResult Status(string status, string message = null) => Results.Json(new JsonObject { ["status"] = status, ["error_message"] = message });

        /// <summary>The services' polyline encoding: per point, the latitude and longitude deltas in 1e-5 degrees.</summary>
        static string Encode(params double[][] points)
        {
            var text = new StringBuilder();
            long lastLat = 0, lastLng = 0;
            foreach (var p in points)
            {
                long lat = (long)Math.Round(p[0] * 1e5), lng = (long)Math.Round(p[1] * 1e5);
                foreach (var delta in new[] { lat - lastLat, lng - lastLng })
                {
                    var value = delta < 0 ? ~(delta << 1) : delta << 1;
                    for (; value >= 0x20; value >>= 5)
                        text.Append((char)((0x20 | (value & 0x1f)) + 63));
                    text.Append((char)(value + 63));
                }
                (lastLat, lastLng) = (lat, lng);
            }
            return text.ToString();
        }

        public static void Map(WebApplication app, Store store)
        {
            double Height(double[] p, JsonNode terrain) => (double)terrain["base_m"] + terrain["hills"].AsArray().Sum(h =>
                (double)h["height_m"] * Math.Exp(-Math.Pow(Meters(p, (double)h["lat"], (double)h["lng"]) / (double)h["radius_m"], 2)));

            app.MapGet("/maps/api/elevation/json", (HttpRequest req) =>
            {
                if (string.IsNullOrEmpty(req.Query["key"]))
                    return Status("REQUEST_DENIED", "an API key is required");
                // Only lat,lng pairs are read; the real service also takes an encoded polyline of
                // points.
                var points = req.Query["locations"].ToString().Split('|').Select(Point).ToList();
                if (points.Count == 0 || points.Any(p => p == null))
                    return Status("INVALID_REQUEST", "locations are lat,lng pairs separated by |");
                // The resolution is always 30 and the height is rounded to a tenth; the real
                // service's resolution depends on its data at each point.
                var results = new JsonArray(points.Select(p => (JsonNode)new JsonObject
                    { ["elevation"] = Math.Round(Height(p, store.Seed["maps"]["terrain"]), 1), ["location"] = LatLng(p), ["resolution"] = 30.0 }).ToArray());
                return Results.Json(new JsonObject { ["status"] = "OK", ["results"] = results });
            });

            app.MapGet("/maps/api/directions/json", (HttpRequest req) =>
            {
                if (string.IsNullOrEmpty(req.Query["key"]))
                    return Status("REQUEST_DENIED", "an API key is required");
                var (origin, destination) = (Point(req.Query["origin"]), Point(req.Query["destination"]));
                if (origin == null || destination == null)
                    return Status("NOT_FOUND", "origin and destination are lat,lng here (no addresses)");
                // A step carries only its polyline and distance; real replies also give durations,
                // instructions and each route's overview polyline.
                var step = new JsonObject { ["polyline"] = new JsonObject { ["points"] = Encode(origin, destination) },
                    ["distance"] = new JsonObject { ["value"] = Math.Round(Meters(origin, destination[0], destination[1])) } };
                var leg = new JsonObject { ["start_location"] = LatLng(origin), ["end_location"] = LatLng(destination), ["steps"] = new JsonArray(step) };
                return Results.Json(new JsonObject { ["status"] = "OK", ["routes"] = new JsonArray(new JsonObject { ["legs"] = new JsonArray(leg) }) });
            });

            // Each word typed starts a word of the place's name (the last may be half typed): "cape to" finds "Sea Point, Cape Town, ...".
            app.MapGet("/maps/api/place/autocomplete/json", (HttpRequest req) =>
            {
                if (string.IsNullOrEmpty(req.Query["key"]))
                    return Status("REQUEST_DENIED", "an API key is required");
                string[] Words(string text) => text.ToLowerInvariant().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                var typed = Words(req.Query["input"].ToString());
                if (typed.Length == 0)
                    return Status("INVALID_REQUEST", "input is required");
                // Every matching place is returned, in the seed's order; the real service returns
                // at most five predictions, ranked.
                var predictions = new JsonArray(store.Seed["maps"]["places"].AsArray()
                    .Where(p => typed.All(t => Words((string)p["name"]).Any(w => w.StartsWith(t, StringComparison.Ordinal))))
                    .Select(p => (JsonNode)new JsonObject { ["description"] = (string)p["name"], ["place_id"] = (string)p["place_id"] }).ToArray());
                return Results.Json(new JsonObject { ["status"] = predictions.Count > 0 ? "OK" : "ZERO_RESULTS", ["predictions"] = predictions });
            });

            app.MapGet("/maps/api/geocode/json", (HttpRequest req) =>
            {
                // No key is asked for here, unlike the other routes and the real geocoder, which
                // denies a request without one.
                var places = store.Seed["maps"]["places"].AsArray();
                var point = Point(req.Query["latlng"]);
                var placeId = req.Query["place_id"].ToString();
                if (point == null && placeId.Length == 0)
                    return Status("INVALID_REQUEST", "latlng (a lat,lng pair) or place_id is required");
                var place = point == null ? places.FirstOrDefault(p => (string)p["place_id"] == placeId) : places
                    .Where(p => Meters(point, (double)p["lat"], (double)p["lng"]) <= (double)p["radius_m"])
                    .OrderBy(p => Meters(point, (double)p["lat"], (double)p["lng"])).FirstOrDefault();
                if (place == null)
                    return Results.Json(new JsonObject { ["status"] = "ZERO_RESULTS", ["results"] = new JsonArray() });
                var result = new JsonObject
                {
                    ["formatted_address"] = (string)place["name"],
                    ["place_id"] = (string)place["place_id"],
                    ["address_components"] = new JsonArray(new JsonObject { ["long_name"] = (string)place["locality"], ["types"] = new JsonArray("locality") }),
                    ["geometry"] = new JsonObject { ["location"] = LatLng(new[] { (double)place["lat"], (double)place["lng"] }) },
                };
                return Results.Json(new JsonObject { ["status"] = "OK", ["results"] = new JsonArray(result) });
            });
        }
    }
}
