using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace fenreVio.Extensions.Android
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Hides the soft keyboard of the activity's focused view; does nothing when no view has focus.
        /// </summary>
        public static void DismissKeyboard(this Activity activity)
        {
            var focusedView = activity?.CurrentFocus;
            if (focusedView == null)
            {
                return;
            }

            var inputMethodManager = activity.GetSystemService(Context.InputMethodService) as InputMethodManager;
            inputMethodManager?.HideSoftInputFromWindow(focusedView.WindowToken, HideSoftInputFlags.None);
        }

        /// <summary>
        /// Whether the touch falls on the view (its bounds on screen); false for a null or hidden view.
        /// </summary>
        public static bool ContainsTouch(this View view, MotionEvent touch)
        {
            if (view == null || touch == null || !view.IsShown)
            {
                return false;
            }

            var location = new int[2];
            view.GetLocationOnScreen(location);
            return touch.RawX >= location[0] && touch.RawX <= location[0] + view.Width
                && touch.RawY >= location[1] && touch.RawY <= location[1] + view.Height;
        }

        /// <summary>
        /// Sets the text only when it differs, so an unchanged value causes no relayout.
        /// </summary>
        public static void SetTextIfChanged(this TextView textView, string text)
        {
            if (textView.Text != text)
            {
                textView.Text = text;
            }
        }

        /// <summary>
        /// The y coordinate of the view's bottom edge on screen.
        /// </summary>
        public static int GetAbsoluteBottom(this View view)
        {
            var location = new int[2];
            view.GetLocationOnScreen(location);
            return location[1] + view.Height;
        }

        /// <summary>
        /// Whether a down touch and an up touch make one click at the same place: both exist and the
        /// finger moved no further than the touch slop.
        /// </summary>
        public static bool TouchesRepresentClick(this View view, MotionEvent downEvent, MotionEvent upEvent)
        {
            if (downEvent == null || upEvent == null)
            {
                return false;
            }

            var touchSlop = ViewConfiguration.Get(view.Context).ScaledTouchSlop;
            return Math.Abs(upEvent.GetX() - downEvent.GetX()) <= touchSlop
                && Math.Abs(upEvent.GetY() - downEvent.GetY()) <= touchSlop;
        }

        /// <summary>
        /// Whether a gesture both started and ended on the view: the screen points of the first and the last touch lie
        /// within the view's bounds on screen.
        /// </summary>
        public static bool ContainsStartAndEndTouch(this View view, MotionEvent start, MotionEvent end)
        {
            if (view == null || start == null || end == null)
            {
                return false;
            }

            var location = new int[2];
            view.GetLocationOnScreen(location);
            bool Contains(MotionEvent e) => e.RawX >= location[0] && e.RawX <= location[0] + view.Width
                && e.RawY >= location[1] && e.RawY <= location[1] + view.Height;
            return Contains(start) && Contains(end);
        }
    }
}
