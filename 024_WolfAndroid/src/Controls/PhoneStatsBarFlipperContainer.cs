/*
 * Uses the tablet stats flipper container's behavior on phones with the
 * phone_stats_bar_flipper_container layout.
 */
using Android.Content;
using Android.Util;

namespace Wolf.Android.Controls
{
    [global::Android.Runtime.Register("wolf.android.controls.PhoneStatsBarFlipperContainer")]
    public class PhoneStatsBarFlipperContainer : TabletStatsFlipperContainer
    {
        protected override int LayoutResId => Resource.Layout.phone_stats_bar_flipper_container;

        public PhoneStatsBarFlipperContainer(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PhoneStatsBarFlipperContainer(Context context) : base(context)
        {
        }

        public PhoneStatsBarFlipperContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The body is empty, so the container does no setup of its own.
        /// </summary>
        protected override void AdditionalInit(Context context, IAttributeSet attrs)
        {

        }
    }
}
