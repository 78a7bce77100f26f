/*
 * Tracks a competing user's position. Each VirtualCompeteTime reading from the console becomes
 * that user's Second, and the user is placed on the workout's geo path at Meter.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate
{
    public class CompetingUserPositionUpdates : UserPostionUpdateBase
    {
        public CompetingUserPositionUpdates(IWorkoutContainer workoutContainer, string userId) : base(workoutContainer, userId)
        {

        }

        protected override void SubscribeForDistanceTimeChange()
        {
            this.updateSub = workoutContainer.Console.WhenMetricChanged.Where(x => x.Metric == MetricChange.MetricType.VirtualCompeteTime)?.Select(x => x.Current)?.Subscribe(x =>
            {
                this.Second = x;
                // Location is looked up after Second is assigned, using the Meter value at that
                // moment.
                this.Location = LatLngConverter.ToGoogleLatLng(workoutContainer.Workout.Geo.Path.LatLngAtMeter(this.Meter));
            });
        }
    }
}
