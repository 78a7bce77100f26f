/*
 * A plan card that fills four text labels: the title, title colour and price come from XML
 * attributes, and the currency and period come from AppStrings. Each constructor inflates
 * year_plan_view_layout and then reads the three attributes into string fields. OnFinishInflate
 * later finds the labels and writes those values into them. Because the fields are filled in the
 * constructor, they already hold their values when OnFinishInflate runs.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Wolf.Core.Resources;
using Shire.Android.Controls;

using Object = Java.Lang.Object;

namespace Wolf.Android.Controls
{
    public class YearPlanView : RelativeLayout
    {
        private FenrevioTextView yearPlanLabel, currencyLabel, costLabel, periodLabel;
        string yearPlanLabelText, yearPlanLabelTextColor, costLabelText;

        public YearPlanView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitViews(context);
            ApplyAttributes(context, attrs);
        }

        public YearPlanView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            InitViews(context);
            ApplyAttributes(context, attrs);
        }

        public YearPlanView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            InitViews(context);
            ApplyAttributes(context, attrs);
        }

        private void InitViews(Context context)
        {
            LayoutInflater.From(context).Inflate(Resource.Layout.year_plan_view_layout, this, true);            
        }

        private void ApplyAttributes(Context context, IAttributeSet attrs) 
        {
            // Default style and resource are 0, so only values set on the element or its theme are
            // read, and the using block disposes the array afterwards.
            using (TypedArray a = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.YearPlanView, 0, 0))
            {
                yearPlanLabelText = a.GetString(Resource.Styleable.YearPlanView_yearPlanLabelText);
                // The colour is kept as a string rather than a colour value because it is handed
                // to Color.ParseColor later.
                yearPlanLabelTextColor = a.GetString(Resource.Styleable.YearPlanView_yearPlanLabelTextColor);
                costLabelText = a.GetString(Resource.Styleable.YearPlanView_costLabelText);
            }
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            yearPlanLabel = FindViewById<FenrevioTextView>(Resource.Id.yearPlanLabel);
            yearPlanLabel.Text = yearPlanLabelText;
            // ParseColor expects a colour string such as #RRGGBB, so the attribute must be given
            // in that form.
            yearPlanLabel.SetTextColor(Color.ParseColor(yearPlanLabelTextColor));

            currencyLabel = FindViewById<FenrevioTextView>(Resource.Id.currencyLabel);
            currencyLabel.Text = AppStrings.membership_plan_currency;

            costLabel = FindViewById<FenrevioTextView>(Resource.Id.costLabel);
            costLabel.Text = costLabelText;

            periodLabel = FindViewById<FenrevioTextView>(Resource.Id.periodLabel);
            periodLabel.Text = AppStrings.membership_plan_period;
        }
    }
}
