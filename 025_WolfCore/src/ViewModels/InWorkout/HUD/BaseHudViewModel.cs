/*
 * Base class for the workout heads-up panel view models. Each subclass reports which panel page it
 * is, and reads the console configuration from the shared local settings. Closing the view also
 * disposes the model. Init is an async hook that subclasses can override.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.Extensions;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.Services.WorkoutContainer.Configurations;

namespace Wolf.Core.ViewModels.InWorkout.HUD {
    public abstract class BaseHudViewModel : BaseViewModel {
        #region ABSTRACT

        public abstract InWorkoutHeaderHudType PageType { get; }

        #endregion

        #region CONSTRUCTOR

        protected BaseHudViewModel(ILocalSettings settings) : base(settings) {
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// This getter needs WorkoutContainer to be set, because it reads that object's
        /// ConsoleConfiguration with no null check.
        /// </summary>
        public IConsoleConfiguration Configuration { get { return localSettings.WorkoutContainer.ConsoleConfiguration; } }

        public string WorkoutID { get; set; }

        /// <summary>
        /// Map and video workouts show behind the panel, so its background is translucent for them.
        /// </summary>
        public bool BackgroundIsTranslucent =>
            workoutSettings?.WorkoutContainer?.Workout?.IsGoogleMap == true ||
            workoutSettings?.WorkoutContainer?.Workout?.IsVideoWorkout() == true;

        #endregion

        #region METHODS

        /// <summary>
        /// The base close runs before Dispose, so closing the view also releases the model.
        /// </summary>
        protected override void DoClose() {
            base.DoClose();
            Dispose();
        }

        public virtual async Task Init() {
            // Task.Delay(0) gives back a task that is already complete, so this base Init finishes
            // at once; overrides await it before doing their own work.
            await Task.Delay(0);
        }

        #endregion
    }
}
