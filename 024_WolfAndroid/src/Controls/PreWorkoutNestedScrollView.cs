/*
 * A nested scroll view whose ScrollBy override discards every request, so ScrollBy calls never
 * move its content. Other scroll methods are left to the base class.
 */
using System;
using AndroidX.Core.Widget;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Wolf.Android.Controls
{
    public class PreWorkoutNestedScrollView : NestedScrollView
    {
        public PreWorkoutNestedScrollView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            
        }

        public PreWorkoutNestedScrollView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            
        }

        public PreWorkoutNestedScrollView(Context context)
            : base(context)
        {
            
        }

        public override void ScrollBy(int x, int y)
        {
            // Do nothing
        }
    }
}
