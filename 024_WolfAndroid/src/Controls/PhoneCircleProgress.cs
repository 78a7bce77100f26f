using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.ConstraintLayout.Widget;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The phone heads-up display's progress circle: a constraint layout holding the circle's value, units and goal
    /// labels, which the stats page finds by id and arranges with constraint sets.
    /// </summary>
    [Register("wolf.android.controls.PhoneCircleProgress")]
    public class PhoneCircleProgress : ConstraintLayout
    {
        public PhoneCircleProgress(Context context) : base(context)
        {
        }

        public PhoneCircleProgress(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected PhoneCircleProgress(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
