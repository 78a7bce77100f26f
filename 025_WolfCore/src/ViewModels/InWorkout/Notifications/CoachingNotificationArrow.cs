/*
 * Arrow directions for coaching notifications; None is 0 and the default.
 */
namespace Wolf.Core.ViewModels.InWorkout.Notifications {

    public enum CoachingNotificationArrow {
        None,
        Up,
        Down,
        Left,
        Right,
    }
}
