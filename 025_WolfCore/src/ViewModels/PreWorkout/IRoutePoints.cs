/*
 * Declares a settable route as a list of map coordinates.
 */
using System.Collections.Generic;
using fenreVio.Api.Google;

namespace Wolf.Core.ViewModels.PreWorkout
{
    public interface IRoutePoints
    {
        List<LatLng> Route { get; set; }
    }
}
