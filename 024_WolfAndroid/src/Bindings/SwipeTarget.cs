/*
 * Turns horizontal flings on a view into Rx notifications. The constructor makes this object the
 * view's touch listener and feeds every touch to a GestureDetector, which calls back into OnFling.
 * A fling that qualifies emits null on SwipeLeft or SwipeRight. captureTouch decides whether
 * OnTouch reports each event as consumed.
 */
using System;
using Android.Views;
using fenreVio.Logger;
using Math = System.Math;

namespace Wolf.Android.Bindings
{
    public class SwipeTarget : GestureDetector.SimpleOnGestureListener, View.IOnTouchListener
    {
		private const string Tag = "SwipeTarget";
		/// <summary>
		/// The subjects only ever emit null and never complete or fail.
		/// </summary>
		private readonly System.Reactive.Subjects.Subject<object> _swipeLeft = new System.Reactive.Subjects.Subject<object>();
		private readonly System.Reactive.Subjects.Subject<object> _swipeRight = new System.Reactive.Subjects.Subject<object>();
        public IObservable<object> SwipeLeft => _swipeLeft;
        public IObservable<object> SwipeRight => _swipeRight;
        GestureDetector gestureDetector;
        bool captureTouch;
        private const int SWIPE_THRESHOLD = 40;
        private const int SWIPE_VELOCITY_THRESHOLD = 40;

		public SwipeTarget(View view, bool captureTouch)
        {
            view.SetOnTouchListener(this);
            gestureDetector = new GestureDetector(this);
            this.captureTouch = captureTouch;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            gestureDetector.OnTouchEvent(e);
            // True marks the event consumed so the view's own touch handling does not receive it;
            // false lets it continue.
            return captureTouch;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            bool result = false;
            try
            {
                float diffY = e2.GetY() - e1.GetY();
                float diffX = e2.GetX() - e1.GetX();
                // A fling that is mostly vertical, or exactly diagonal, is not a swipe. Example:
                // diffX -80, diffY 30 and velocityX -500 pass both checks and emit on SwipeLeft.
                if(Math.Abs(diffX) <= Math.Abs(diffY))
                {
                    return false;
                }

                // A slow fling is rejected. A short drag of 40 pixels or less is rejected at any
                // speed.
                if(Math.Abs(diffX) <= SWIPE_THRESHOLD || Math.Abs(velocityX) <= SWIPE_VELOCITY_THRESHOLD)
                {
                    return false;
                }

                if(diffX < 0)
                {
                    _swipeLeft.OnNext(null);
                }
                else
                {
                    _swipeRight.OnNext(null);
                }

                result = true;
            }
            catch(Exception e)
            {
                // Any exception is logged and reported to the detector as an unhandled fling.
                Log.Error(Tag, "An error occurred in SwipeTarget.OnFling", e);
            }
            return result;
        }
    }
}
