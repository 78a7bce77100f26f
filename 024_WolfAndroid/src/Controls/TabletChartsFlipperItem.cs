/*
 * A tablet stats flipper item variant that, after the base setup has found its icon, resizes that
 * icon's height and top margin from chart-specific dimension resources.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using AndroidX.ConstraintLayout.Widget;

namespace Wolf.Android.Controls
{
    [Register("wolf.android.controls.TabletChartsFlipperItem")]
    public class TabletChartsFlipperItem : TabletStatsFlipperItem
    {
        public TabletChartsFlipperItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public TabletChartsFlipperItem(Context context) : base(context) { }

        public TabletChartsFlipperItem(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override void AdditionalInit(Context context, IAttributeSet attrs)
        {
            // The base call must run first because it assigns Icon; without it Icon would still be
            // null here.
            base.AdditionalInit(context, attrs);

            // The cast gives null when the icon's parent is not a ConstraintLayout, and then the
            // icon keeps its base sizing.
            var layoutParams = Icon.LayoutParameters as ConstraintLayout.LayoutParams;

            if (layoutParams != null)
            {
                layoutParams.Height = Resources.GetDimensionPixelSize(Resource.Dimension.tv_chart_flipper_icon_height);
                layoutParams.TopMargin = Resources.GetDimensionPixelSize(Resource.Dimension.tv_chart_flipper_icon_top_margin);

                // Reassigning the parameters makes the view pick up the changed height and margin.
                Icon.LayoutParameters = layoutParams;
            }
        }
    }
}
