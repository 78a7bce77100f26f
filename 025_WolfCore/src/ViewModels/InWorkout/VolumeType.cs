/*
 * Volume targets for in-workout controls, numbered 0 to 4 in order.
 */
namespace Wolf.Core.ViewModels.InWorkout {

    public enum VolumeType {
        Music, Trainer, System, Master,
        UserThenSystem,
    }
}
