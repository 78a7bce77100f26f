/*
 * Shows the current heart-rate zone as upper-case text built from a resource string, and keeps the
 * number it was last given.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Shire.Android.Controls;
using Wolf.Core.Resources;

namespace Wolf.Android.Controls.InWorkout.HRZones
{
    /// <summary>
    /// The heart-rate chart's current target zone, shown as "ZONE n" (nothing before a zone is known).
    /// </summary>
    [Register("wolf.android.controls.inworkout.hrzones.HRCurrentZoneView")]
    public class HRCurrentZoneView : FenrevioTextView
    {
        private int currentZone;

        public HRCurrentZoneView(Context context) : base(context)
        {
        }

        public HRCurrentZoneView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected HRCurrentZoneView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int CurrentZone
        {
            get => currentZone;
            set
            {
                currentZone = value;
                // Zero or a negative number clears the text. For example, 3 is formatted into
                // AppStrings.zone_num and the result is upper-cased.
                Text = value > 0 ? string.Format(AppStrings.zone_num, value).ToUpper() : string.Empty;
            }
        }
    }
}
