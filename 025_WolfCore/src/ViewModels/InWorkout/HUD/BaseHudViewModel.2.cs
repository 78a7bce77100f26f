/*
 * Base for in-workout HUD view models. It exposes the workout's console configuration, a settable
 * workout ID and an abstract page type, plus an async Init that subclasses can override. It also
 * reports whether the HUD background should be translucent, and disposes the view model when it
 * closes.
 */
using System.Threading.Tasks;
using Shire.Core.PropertyDependency.Attributes;
using fenreVio.Api.DataObjects;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Shire.Core.Extensions;

namespace Wolf.Core.ViewModels.InWorkout.Hud
{
    public abstract class BaseHudViewModel
        : BaseViewModel
    {
        public IConsoleConfiguration Configuration =>
            workoutSettings.WorkoutContainer.ConsoleConfiguration;

        public string WorkoutID { get; set; }

        public abstract InWorkoutHeaderHudType PageType { get; }

        public virtual async Task Init()
        {
            // Completes at once, so Init does nothing unless a subclass overrides it.
            await Task.Delay(0);
        }

        /// <summary>
        /// True only for map or video workouts; a null anywhere along the settings chain gives
        /// false instead of throwing.
        /// </summary>
        public bool BackgroundIsTranslucent => 
            workoutSettings?.WorkoutContainer?.Workout?.IsGoogleMap == true ||
            workoutSettings?.WorkoutContainer?.Workout?.IsVideoWorkout() == true;

        protected override void DoClose()
        {
            base.DoClose();
            Dispose();
        }
    }
}
