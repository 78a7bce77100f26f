using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Wolf.Android.Views.InWorkout;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The phone's in-workout control for one slider metric (speed, incline, resistance ...): the same step-up and
    /// step-down control as the tablet's workout slider, placed above and below the phone's pages.
    /// </summary>
    [Register("wolf.android.controls.IncrementDecrement")]
    public class IncrementDecrement : WorkoutSliderView
    {
        public IncrementDecrement(Context context) : base(context)
        {
        }

        public IncrementDecrement(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected IncrementDecrement(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
