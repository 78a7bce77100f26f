/*
 * Turns route coordinates into elevation gain and workout controls in metric or imperial units,
 * optionally starting from an initial speed, and exposes a route elevation service.
 */
using fenreVio.Api.Google;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Shire.Core.Services.Maps
{
    public interface IElevationGainWorkoutControlService
    {
        IRouteElevationService RouteElevationService { get; }

        Task<ElevationGainWorkoutControlResult> CalculateElevationGainAndWorkoutControls(List<LatLng> routeCoordinates, bool isMetric, double? initialSpeed = null);
    }
}
