/*
 * Cycle is 3; next and Street alias Cycle and StreetView.
 */
namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public enum MapViewOption
    {
        StreetView,
        Map,
        Satellite,
        Cycle,
        next = Cycle,
        Street = StreetView
    }
}
