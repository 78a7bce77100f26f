/*
 * A stats flipper container that inflates the big stats layout and offers a dark and a light color
 * theme. Each theme method passes four color resource ids to one shared routine, which recolors
 * the value and label text of both inherited flippers and the active and inactive colors of the
 * inherited page indicator. Neither theme is applied automatically, so a caller must pick one
 * after construction.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using fenreVio.Extensions.Android;
using System;

namespace Wolf.Android.Controls
{
    [Register("wolf.android.controls.TabletStatsFlipperContainer")]
    public class TabletStatsFlipperContainer : BaseFlipperContainer
    {
        protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.tv_flipper_container_stats_big;
            }
        }

        public TabletStatsFlipperContainer(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TabletStatsFlipperContainer(Context context) : base(context)
        {
        }

        public TabletStatsFlipperContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetThemeDark()
        {
            SetTheme(Resource.Color.tv_stats_value_dark, Resource.Color.tv_stats_label_dark,
                Resource.Color.tv_stats_indicator_active_dark, Resource.Color.tv_stats_indicator_inactive_dark);
        }

        public void SetThemeLight()
        {
            SetTheme(Resource.Color.tv_stats_value_light, Resource.Color.tv_stats_label_light,
                Resource.Color.tv_stats_indicator_active_light, Resource.Color.tv_stats_indicator_inactive_light);
        }

        /// <summary>
        /// Each id is resolved through GetColorCompat. The same value color and label color go to
        /// both flippers, so the two pages always match.
        /// </summary>
        private void SetTheme(int valueColorId, int labelColorId, int indicatorActiveColorId, int indicatorInactiveColorId)
        {
            firstFlipper.Value.SetTextColor(Context.GetColorCompat(valueColorId));
            firstFlipper.Label.SetTextColor(Context.GetColorCompat(labelColorId));

            secondFlipper.Value.SetTextColor(Context.GetColorCompat(valueColorId));
            secondFlipper.Label.SetTextColor(Context.GetColorCompat(labelColorId));

            // Active and inactive colors are set separately so the current page's indicator stands
            // out from the rest.
            indicator.ActiveColor = Context.GetColorCompat(indicatorActiveColorId);
            indicator.InactiveColor = Context.GetColorCompat(indicatorInactiveColorId);
        }

        /// <summary>
        /// Overridden with an empty body, so this container adds no attribute-driven setup of its
        /// own.
        /// </summary>
        protected override void AdditionalInit(Context context, IAttributeSet attrs)
        {
        }
    }
}
