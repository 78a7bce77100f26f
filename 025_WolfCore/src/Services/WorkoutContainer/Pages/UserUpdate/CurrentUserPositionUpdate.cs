/*
 * Tracks the local user's position. Each console distance reading updates Meter, takes Second from
 * the console's latest TimeSeconds and places the user on the workout's geo path at that distance.
 */
namespace Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate
{
    using System;
    using System.Reactive.Linq;
    using Shire.Core.FitPro.Console;
    using Shire.Core.Util;

    public class CurrentUserPositionUpdate : UserPostionUpdateBase
    {
        public CurrentUserPositionUpdate(IWorkoutContainer workoutContainer, string userId) : base(workoutContainer, userId)
        {

        }

        protected override void SubscribeForDistanceTimeChange()
        {
            this.updateSub = this.workoutContainer.Console.WhenMetricChanged.Where(x => x.Metric == MetricChange.MetricType.DistanceMeters)?.Select(x => x.Current)?.Subscribe(x =>
            {
                this.Second = workoutContainer.Console.LatestBasicInfo.TimeSeconds;
                this.Meter = x;
                // The path lookup uses the event's distance directly, rather than reading Meter
                // back.
                this.Location = LatLngConverter.ToGoogleLatLng(workoutContainer.Workout.Geo.Path.LatLngAtMeter(x));
            });
        }
    }
}
