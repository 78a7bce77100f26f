/*
 * Extends the shared recovery state manager with saving a workout container, starting its recovery
 * interval, and building recovery info.
 */
using Shire.Core.Source.Services;
using Wolf.Core.Services.WorkoutContainer;

namespace Wolf.Core.Source.Services.InWorkout {
    public interface IWolfRecoveryStateManager : IShireRecoveryStateManager {
        void SaveAndStartRecoveryInterval(IWorkoutContainer workoutContainer);
        WorkoutRecoveryInfo CreateWorkoutRecoveryInfo();
    }
}
