/*
 * Turns raw touch events into swipe start, progress and end notifications published through Rx
 * subjects. Every touch must be passed to HandleTouchEvent, which feeds the GestureDetector that
 * calls OnDown, OnScroll and OnFling on this listener. OnDown keeps a copy of the first event and
 * starts the swipe, OnScroll reports the distance travelled so far, and OnFling ends the swipe. A
 * release that the detector does not handle as a fling is turned into an OnFling call, so the end
 * is still reported.
 */
using System;
using MathNet.Numerics;
using System.Reactive.Subjects;

using Android.Content;
using Android.Views;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// Determines if a user is swiping and in what direction
    /// </summary>
    public class SwipeDetector : GestureDetector.SimpleOnGestureListener
    {
        private readonly Subject<MotionEvent> _whenSwipeStarted = new Subject<MotionEvent>();
        private readonly Subject<SwipeEvent> _whenSwiping = new Subject<SwipeEvent>();
        private readonly Subject<SwipeEvent> _whenSwipeEnded = new Subject<SwipeEvent>();

        private const float MovementDetectionTolerance = 5.0f;
        /// <summary>
        /// Copied in OnDown with MotionEvent.Obtain, since the framework may reuse the original
        /// event after dispatch; reset to null once a swipe has ended.
        /// </summary>
        private MotionEvent startSwipeMotionEvent;
        private GestureDetector gestureDetector;

        public IObservable<MotionEvent> WhenSwipeStarted => _whenSwipeStarted;
        public IObservable<SwipeEvent> WhenSwiping => _whenSwiping;
        public IObservable<SwipeEvent> WhenSwipeEnded => _whenSwipeEnded;

        public bool IsSwiping { get; private set; }

        public SwipeDetector(Context context)
        {
            gestureDetector = new GestureDetector(context, this);
        }

        public void HandleTouchEvent(MotionEvent e)
        {
            var handled = gestureDetector.OnTouchEvent(e);

            // https://stackoverflow.com/a/14065343
            if (e.Action == MotionEventActions.Up && !handled && startSwipeMotionEvent != null)
            {
                // Zero velocities are passed because OnFling uses only the start and end
                // positions.
                OnFling(startSwipeMotionEvent, e, 0, 0);
            }
        }

        public override bool OnDown(MotionEvent e)
        {
            startSwipeMotionEvent = MotionEvent.Obtain(e);
            IsSwiping = true;
            _whenSwipeStarted.OnNext(e);
            return true;
        }

        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            // Scroll callbacks that arrive after the swipe has ended are acknowledged but not
            // published.
            if (!IsSwiping)
            {
                return true;
            }

            var (x, y) = getDistance(e1, e2);
            _whenSwiping.OnNext(new SwipeEvent{Start = e1, End = e2, DistanceX = x, DistanceY = y});
            return true;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            IsSwiping = false;
            var (x, y) = getDistance(e1, e2);
            var swipeEvent = new SwipeEvent
            {
                Start = e1,
                End = e2,
                DistanceX = x,
                DistanceY = y
            };
            _whenSwipeEnded?.OnNext(swipeEvent);
            startSwipeMotionEvent = null;
            return true;
        }

        /// <summary>
        /// Uses raw screen coordinates so the distance does not depend on where the view is; a null
        /// event counts as (0, 0). Going from RawX 100 to RawX 250 gives X = 150.
        /// </summary>
        private (float X, float Y) getDistance(MotionEvent e1,
                                               MotionEvent e2)
        {
            var fromX = e1?.RawX ?? 0.0f;
            var fromY = e1?.RawY ?? 0.0f;
            var toX = e2?.RawX ?? 0.0f;
            var toY = e2?.RawY ?? 0.0f;

            return (toX - fromX, toY - fromY);
        }
    }
}
