using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Wolf.Android.Views.InWorkout;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The phone in-workout screen's page pager. Every touch on it is also handed to the screen's swipe helper, which
    /// opens and closes the settings drawer on horizontal swipes.
    /// </summary>
    [Register("wolf.android.controls.PhoneInWorkoutVerticalViewPager")]
    public class PhoneInWorkoutVerticalViewPager : ViewPager
    {
        public PhoneInWorkoutVerticalViewPager(Context context) : base(context)
        {
        }

        public PhoneInWorkoutVerticalViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected PhoneInWorkoutVerticalViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PhoneInWorkoutViewSwipeHelper HorizontalSwipeHelper { get; set; }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            HorizontalSwipeHelper?.OnViewPagerTouched(this, ev);
            return base.OnInterceptTouchEvent(ev);
        }
    }
}
