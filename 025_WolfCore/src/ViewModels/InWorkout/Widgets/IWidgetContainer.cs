/*
 * Screen regions and swipe results; NotFarEnough is 0, so a default SwipeDirection is
 * NotFarEnough, not None.
 */
namespace Wolf.Core.ViewModels.InWorkout.Widgets {
    public enum ScreenArea {
        LeftSide,
        RightSide,
        Middle,
        Header,
        None,
    }

    public enum SwipeDirection {
        NotFarEnough,
        Left,
        Right,
        Both,
        Up,
        Down,
        None,
    }
}
