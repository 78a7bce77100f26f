/*
 * Marks one child view as selected according to the chosen indicator. This class adds no children;
 * the dots are whatever children the view holds.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The in-workout header's page indicator: one dot per header page (left: stats, right: charts), the dot of the
    /// page shown selected.
    /// </summary>
    [Register("wolf.android.controls.InWorkoutHeaderPaginationView")]
    public class InWorkoutHeaderPaginationView : LinearLayout
    {
        public enum Indicator
        {
            Left,
            Right,
        }

        private Indicator selectedIndicator;

        public InWorkoutHeaderPaginationView(Context context) : base(context)
        {
        }

        public InWorkoutHeaderPaginationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected InWorkoutHeaderPaginationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Indicator SelectedIndicator
        {
            get => selectedIndicator;
            set
            {
                selectedIndicator = value;
                for (var i = 0; i < ChildCount; i++)
                {
                    // The enum value is used as a child index: Left selects child 0 and Right
                    // selects child 1, and every other child is deselected. If there are fewer
                    // children, nothing shows as selected.
                    GetChildAt(i).Selected = i == (int)value;
                }
            }
        }
    }
}
