/*
 * Carries a list of LatLng route points, filled from outside, for the pre-workout map page.
 */
namespace Wolf.Core.ViewModels.PreWorkout {
    using System.Collections.Generic;
    using fenreVio.Api.Google;
    using Services;

    public class PreWorkoutMapPageViewModel : BaseViewModel, IRoutePoints {
        public List<LatLng> Route { get; set; }

        public PreWorkoutMapPageViewModel(ILocalSettings localSettings) : base(localSettings) {}
    }
}
