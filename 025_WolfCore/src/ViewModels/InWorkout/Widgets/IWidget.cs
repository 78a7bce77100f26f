/*
 * Drives a widget's animated moves between states: MoveTo animates to a WidgetState, DragTo
 * follows a drag offset, and CancelMove or CompleteMove ends a move. Flags set whether the view is
 * created, destroyed or unloaded as it turns on or off. The matching callbacks are setter-only, so
 * += cannot be used and each assignment replaces the last one.
 */
using System;
using System.Drawing;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Wolf.Core.ViewModels.InWorkout.Widgets {

    public interface IWidgetAnimator : IDisposable {
        WidgetState State { get; }
        WidgetState AnimationInProgressToState { get; }

        WidgetLocation Location { get; set; }

        bool CanSwipeOn { get; set; }

        bool CreateViewWhenOn { get; set; }
        bool DestroyViewWhenOff { get; set; }
        bool UnloadViewWhenOff { get; set; }

        Action OnDestroyAction { set; }
        Action OnCreateAction { set; }
        Action OnUnloadAction { set; }

        IObservable<bool> OnVisible { get; }
        bool Visible { get; }

        IObservable<IWidgetAnimator> WillMove { get; }
        IObservable<IWidgetAnimator> OnMoved { get; }

        Task MoveTo(WidgetState pos);
        void DragTo(float offset);

        Task CancelMove();
        Task CompleteMove();

        bool ViewContains(PointF point);

        bool IsTouchSuppressed(PointF point);

        bool GesturesEnabled { get; set; }

        string Debug { get; set; }
    }

    public enum WidgetLocation {
        None,
        Left,
        Right,
        Top,
        Bottom,
        /// <summary>
        /// Aliases share the value of the member they name, so NotificationContainer follows Bottom
        /// and is 5; ToString on an aliased value may return any of its names.
        /// </summary>
        LEFT = Left, RIGHT = Right, TOP = Top, BOTTOM = Bottom, left = Left, LeftSide = Left, MiddleHeader = Top, MiddleFooter = Bottom,
        NotificationContainer,
    }

    public enum WidgetState {
        None,
        On,
        Off,
        OffDuringFullScreen,
        OffAndDestroy,
        OffAndUnload,
        ON = On, OFF = Off, on = On, off = Off, Show = On, Showing = On, NotShowing = Off, Hidden = Off, DESTROYED = OffAndDestroy, UNLOADED = OffAndUnload,
        /// <summary>
        /// IDLE follows UNLOADED, which equals OffAndUnload (5), so IDLE is 6 and PreorderVisible
        /// is 10.
        /// </summary>
        IDLE, MOVING_TO_ON, down, MainVisible, PreorderVisible,
    }
}
