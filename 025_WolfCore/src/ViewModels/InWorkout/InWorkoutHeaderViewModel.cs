/*
 * Builds the in-workout header state: a fixed two-page list, the workout container taken from
 * local settings, and the volume-screen cycle copied from that container. A recovery workout whose
 * console reports RecoveryNoTimeout gets no volume cycle. Dispose runs the base cleanup first,
 * then empties the page list.
 */
using System.Collections.Generic;
using Shire.Core.Services;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.Util;
using Shire.Core.Hollywood;
using Shire.Core.Api.FenreVio.DataObjects;

namespace Wolf.Core.ViewModels.InWorkout {
    public class InWorkoutHeaderViewModel : BaseViewModel {

        private static readonly Pelrenia.Core.Console.ConsoleState[] validStatesForVolume = {
            Pelrenia.Core.Console.ConsoleState.Workout,
            Pelrenia.Core.Console.ConsoleState.RecoveryNoTimeout,
        };

        private readonly Wolf.Core.Services.WorkoutContainer.IWorkoutContainer workoutContainer;
        private readonly IVideoService videoService;

        public readonly BooleanCycle VolumeScreenAvailable;

        public List<InWorkoutHeaderHudType> HeaderPages { get; }

        /// <summary>A strength workout has one header page: the view shows no page arrows.</summary>
        public bool IsInStrengthWorkout => workoutContainer?.Workout?.IsStrengthWorkout() == true;

        public InWorkoutHeaderViewModel(ILocalSettings localSettings, IVideoService videoService = null) : base(localSettings) {
            this.videoService = videoService;            
            
            // Stats comes first, then Charts.
            HeaderPages = new List<InWorkoutHeaderHudType> {
                InWorkoutHeaderHudType.Stats,
                InWorkoutHeaderHudType.Charts,
            };

            workoutContainer = localSettings?.WorkoutContainer;
            // Returning here leaves VolumeScreenAvailable null for the object's whole life,
            // because a readonly field can only be set in the constructor. A null settings object
            // or container also yields null.
            if (workoutContainer?.IsRecoveryWorkout == true && workoutContainer?.Console?.LatestBasicInfo?.CurrentState == Pelrenia.Core.Console.ConsoleState.RecoveryNoTimeout)
                return;
            VolumeScreenAvailable = workoutContainer?.VolumeScreenAvailable;
        }

        public override void Dispose() {
            base.Dispose();
            // The null-conditional call tolerates a list that is already null.
            HeaderPages?.Clear();
        }
    }
}
