/*
 * Keeps every part of the phone HUD flipper item, including its Metric and CompactLabel bindings
 * and its empty marquee, but inflates the phone_stats_bar_flipper_item layout.
 */
using Android.Content;
using Android.Util;

namespace Wolf.Android.Controls
{
    [global::Android.Runtime.Register("wolf.android.controls.PhoneStatsBarFlipperItem")]
    public class PhoneStatsBarFlipperItem : PhoneHudFlipperItem
    {
        protected override int LayoutResId => Resource.Layout.phone_stats_bar_flipper_item;

        /// <summary>
        /// The IntPtr constructor lets the runtime wrap an existing Java instance. The other
        /// constructors pass context, attributes and style on to the base.
        /// </summary>
        public PhoneStatsBarFlipperItem(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PhoneStatsBarFlipperItem(Context context) : base(context)
        {
        }

        public PhoneStatsBarFlipperItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PhoneStatsBarFlipperItem(Context context, IAttributeSet attrs, int styleRes) : base(context, attrs, styleRes)
        {
        }
    }
}
