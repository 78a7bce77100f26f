/*
 * A selectable option box for the onboarding measurement choice. Every constructor inflates a
 * layout into the box and then looks up the button, title and subtitle views. Setting
 * SelectedMeasurement stores the flag and swaps the button background between the selected and
 * unselected drawables, so the look follows the flag only through that setter. The colour
 * properties write to the text views, and Dispose releases the child wrappers before the base.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using fenreVio.Extensions.Android;
using fenreVio.Video.Android;
using Shire.Android;
using Shire.Android.Controls;

namespace Wolf.Android.Controls.Onboarding
{
    public class OnboardingMeasurementSelectionBox : RelativeLayout
    {
        const int LayoutId = Resource.Layout.onboarding_measurement_selection;

        public LinearLayout SelectedButton { get; private set; }

        public FenrevioTextView Title { get; private set; }

        public FenrevioTextView Subtitle { get; private set; }

        /// <summary>
        /// The getter returns Color.Black and does not read the title's current colour.
        /// </summary>
        public Color TitleTextColor
        {
            get => Color.Black;
            set => Title.SetTextColor(value);
        }

        public Color SubtitleTextColor
        {
            get => Color.Black;
            set => Subtitle.SetTextColor(value);
        }

        /// <summary>
        /// Backing field that starts false; no background is applied until the setter first runs.
        /// </summary>
        bool selected;
        public bool SelectedMeasurement
        {
            get => selected;
            set
            {
                selected = value;
                SetSelectedBackground();
            }
        }

		/// <summary>
		/// The Java-handle construction path also calls Init, so the child properties are set on
		/// every construction path.
		/// </summary>
		public OnboardingMeasurementSelectionBox(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
        {
	        Init();
        }

        public OnboardingMeasurementSelectionBox(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Init();
        }

        public OnboardingMeasurementSelectionBox(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init();
        }

        public OnboardingMeasurementSelectionBox(Context context)
            : base(context)
        {
            Init();
        }

        void Init()
        {
			// Attaches the inflated views to this box so that the FindViewById lookups below can
			// find them.
			LayoutInflater.From(Context)?.Inflate(LayoutId, this, true);
            
            SelectedButton = FindViewById<LinearLayout>(Resource.Id.btn_onboarding_measurement_select_box);
            Title = FindViewById<FenrevioTextView>(Resource.Id.txt_title);
            Subtitle = FindViewById<FenrevioTextView>(Resource.Id.txt_measurement_subtitle);
            // The subtitle's typeface is set here in code.
            Subtitle.Typeface = FenrevioTypeface.GetCustomTypeface(FenrevioTypeface.Type.ItcAvantGardeStdBk);
        }

        void SetSelectedBackground()
        {
            var backgroundDrawable = SelectedMeasurement ? Resource.Drawable.bg_button_measurement_selected : Resource.Drawable.bg_button_measurement_unselected;

            SelectedButton.Background = ContextCompat.GetDrawable(Context, backgroundDrawable);
        }

        /// <summary>
        /// The child wrappers are disposed only when disposing is true; finalizer calls skip them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SelectedButton.DisposeSafe();
                Title.DisposeSafe();
                Subtitle.DisposeSafe();
            }

            base.Dispose(disposing);
        }
    }
}
