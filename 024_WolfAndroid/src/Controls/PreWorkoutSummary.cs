/*
 * Displays one pre-workout summary entry: an icon, a title, a value and a unit. It inflates a
 * tablet or a phone layout into itself, chosen once when it is constructed. Every constructor
 * calls Initialize, which attaches the layout and finds the four child views. The properties then
 * write straight to those views.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.PercentLayout.Widget;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;

namespace Wolf.Android.Controls
{
    public class PreWorkoutSummary : PercentRelativeLayout
    {
        /// <summary>
        /// Write-only. It sets the icon from a drawable resource id.
        /// </summary>
        public int IconResource {
            set => summaryIcon.SetImageResource(value);
        }

        public string Title
        {
            get => summaryTitle.Text;
            // Ignores the value if the title view wasn't found in the inflated layout. Value and
            // Unit have no such check.
            set
            {
                if (summaryTitle != null) {
                    summaryTitle.Text = value;
                }
            }
        }

        public string Value {
            get => summaryValue.Text;
            set => summaryValue.Text = value;
        }

        public string Unit {
            get => summaryUnit.Text;
            set => summaryUnit.Text = value;
        }

        ImageView summaryIcon;
        FenrevioTextView summaryTitle, summaryValue, summaryUnit;

        public PreWorkoutSummary(Context context) : base(context) {
            Initialize();
        }

        public PreWorkoutSummary(Context context, IAttributeSet attrs) : base(context, attrs) {
            Initialize();
        }

        public PreWorkoutSummary(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
            Initialize();
        }

        void Initialize() {
            // Uses the phone layout when IDeviceInformation can't be resolved or reports a
            // non-tablet. Both layouts must define the same four view ids.
            if (Mvx.TryResolve(out IDeviceInformation deviceInfo) && deviceInfo.IsTablet) {
                // Passing true attaches the inflated views as children of this layout, so the
                // FindViewById calls below can find them.
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.pre_workout_summary_tablet, this, true);
            } else {
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.pre_workout_summary_phone, this, true);
            }

            summaryIcon = FindViewById<ImageView>(Resource.Id.preworkout_summary_icon);
            summaryTitle = FindViewById<FenrevioTextView>(Resource.Id.preworkout_summary_title);
            summaryValue = FindViewById<FenrevioTextView>(Resource.Id.preworkout_summary_value);
            summaryUnit = FindViewById<FenrevioTextView>(Resource.Id.preworkout_summary_unit);
        }
    }
}
