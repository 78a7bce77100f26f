using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Google.Elevations;
using LatLng = fenreVio.Api.Google.LatLng;
using fenreVio.Logger;

namespace Shire.Core.Services.Maps
{
    /// <summary>
    /// Turns a drawn route into a timed workout: a start-speed control, then at each route point the incline of
    /// the ground up to the next point (rise over run, in percent), timed by the distance covered at that speed;
    /// the last control stands at the route's end time. Also sums the route's elevation gain and loss.
    /// </summary>
    public class ElevationGainWorkoutControlService : IElevationGainWorkoutControlService
    {
        const string Tag = "DrawMap";
        /// <summary>The default start speeds of a workout's speed control (2 kph, 1 mph), in m/s.</summary>
        const double DefaultMetricMps = 0.555556;
        const double DefaultStandardMps = 0.44704;
        /// <summary>Points closer than this to the one before add no control of their own.</summary>
        const double MinSegmentMeters = 1;

        public IRouteElevationService RouteElevationService { get; }

        public ElevationGainWorkoutControlService(IRouteElevationService routeElevationService)
        {
            RouteElevationService = routeElevationService;
        }

        /// <summary>Null when the route has fewer than two points or its heights cannot be had.</summary>
        public async Task<ElevationGainWorkoutControlResult> CalculateElevationGainAndWorkoutControls(List<LatLng> routeCoordinates, bool isMetric, double? initialSpeed = null)
        {
            if (routeCoordinates == null || routeCoordinates.Count < 2)
            {
                return null;
            }

            List<ElevationResults> elevations;
            try
            {
                elevations = await RouteElevationService.GetRouteElevationPoints(routeCoordinates);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Failed to get the route's elevations", e);
                return null;
            }
            if (elevations == null || elevations.Count < 2)
            {
                return null;
            }

            double speed = initialSpeed ?? (isMetric ? DefaultMetricMps : DefaultStandardMps);
            var controls = new List<Workout.Control>
            {
                new Workout.Control { Type = Workout.Control.ControlType.Mps, At = 0, Value = speed }
            };

            double gain = 0, loss = 0, seconds = 0, incline = 0;
            var from = elevations[0];
            for (int i = 1; i < elevations.Count; i++)
            {
                var to = elevations[i];
                double meters = from.Location.GetDistanceTo(to.Location);
                if (meters < MinSegmentMeters && i < elevations.Count - 1)
                {
                    continue;
                }

                double rise = to.Elevation - from.Elevation;
                if (rise > 0)
                    gain += rise;
                else
                    loss -= rise;

                incline = meters > 0 ? rise / meters * 100 : incline;
                controls.Add(new Workout.Control { Type = Workout.Control.ControlType.Incline, At = seconds, Value = incline });
                seconds += meters / speed;
                from = to;
            }
            controls.Add(new Workout.Control { Type = Workout.Control.ControlType.Incline, At = seconds, Value = incline });

            return new ElevationGainWorkoutControlResult(controls, elevations, gain, loss);
        }
    }
}
