using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.Google;
using fenreVio.Api.Google.Elevations;

namespace Shire.Core.Services.Maps
{
    /// <summary>
    /// The ground heights along a route, from the maps service's elevation lookup: one result for each route
    /// point, in order (null when the service does not answer OK).
    /// </summary>
    public class RouteElevationService : IRouteElevationService
    {
        readonly IGoogleApiService googleApi;

        public RouteElevationService(IGoogleApiService googleApi)
        {
            this.googleApi = googleApi;
        }

        public Task<List<ElevationResults>> GetRouteElevationPoints(IList<LatLng> routePoints)
        {
            return Elevation.Get(googleApi, routePoints);
        }
    }
}
