/*
 * Fetches elevation results for a list of route points asynchronously and returns them as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.Google;
using fenreVio.Api.Google.Elevations;

namespace Shire.Core.Services.Maps
{
    public interface IRouteElevationService
    {
        Task<List<ElevationResults>> GetRouteElevationPoints(IList<LatLng> routePoints);
    }
}
