/*
 * Shows one subscription plan card with a title, length, cost and billing cycle, and changes its
 * colors when selected. Init inflates the layout, finds the card and its text views, and fills in
 * fixed text for the dollar sign and the per-month label. Setting IsSelected recolors the card
 * background and some of the text.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using Shire.Android.Controls;
using Wolf.Core.Resources;

namespace Wolf.Android.Controls
{
    public class RegistrationPlan : LinearLayout
    {
        public string Title {
            get => title.Text;
            // SetTextIfChanged is used for all four text properties, which avoids writing text
            // that is already shown.
            set => title.SetTextIfChanged(value);
        }

        public string PlanLength {
            get => planLength.Text;
            set => planLength.SetTextIfChanged(value);
        }

        public string Cost {
            get => cost.Text;
            set => cost.SetTextIfChanged(value);
        }

        public string BillingCycle {
            get => billingCycle.Text;
            set => billingCycle.SetTextIfChanged(value);
        }

        bool _isSelected;
        public bool IsSelected {
            get => _isSelected;
            set 
            {
                // Only a change in value triggers a recolor. Since the field starts false, the
                // colors stay as the layout defines them until the first time it is set to true.
                if (_isSelected == value) { return; }

                _isSelected = value;
                UpdateSelectedState();
            }
        }

        /// <summary>
        /// Public and settable, so callers can reach the CardView. UpdateSelectedState recolors
        /// whatever card this property holds.
        /// </summary>
        public AndroidX.CardView.Widget.CardView Card { get; set; }

        FenrevioTextView title, cost, planLength, billingCycle, dollarSign;

        /// <summary>
        /// The JNI constructor skips Init, so the views stay null in this path.
        /// </summary>
        public RegistrationPlan(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public RegistrationPlan(Context context, IAttributeSet attrs) : base(context, attrs) {
            Init(context);
        }

        public RegistrationPlan(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) {
            Init(context);
        }

        void Init(Context context) {
            LayoutInflater.From(context).Inflate(Resource.Layout.registration_plan, this, true);

            Card = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.registration_plan_card);
            title = FindViewById<FenrevioTextView>(Resource.Id.registration_plan_title);
            cost = FindViewById<FenrevioTextView>(Resource.Id.registration_plan_cost);
            planLength = FindViewById<FenrevioTextView>(Resource.Id.registration_plan_length);
            billingCycle = FindViewById<FenrevioTextView>(Resource.Id.registration_plan_billing_cycle);
            dollarSign = FindViewById<FenrevioTextView>(Resource.Id.registration_plan_dollar_sign);

            dollarSign.Text = "$";
            var byText = FindViewById<FenrevioTextView>(Resource.Id.registration_plan_by);
            // Joins two localized strings with a space to make the per-month label.
            byText.Text = AppStrings.payment_per + " " + AppStrings.payment_month;
        }

        /// <summary>
        /// Selected means a white card with purple text; unselected means a lightest-gray card with
        /// darker-gray text. Only cost, plan length and the dollar sign are recolored; title and
        /// billing cycle keep their layout colors.
        /// </summary>
        void UpdateSelectedState() {
            Color cardColor = Context.GetColorCompat(IsSelected ? Resource.Color.white : Resource.Color.lightest_gray);
            Color textColor = Context.GetColorCompat(IsSelected ? Resource.Color.purple : Resource.Color.darker_gray);
            Card.SetCardBackgroundColor((int)cardColor);
            cost.SetTextColor(textColor);
            planLength.SetTextColor(textColor);
            dollarSign.SetTextColor(textColor);
        }
    }
}
