/*
 * Provides an abstract base for the console error dialogs, built on the swapping-background view.
 * OnViewCreated finds the shared views and sets the fixed title, icon and dismiss text. It then
 * measures the screen and a box dimension in dp and only then calls the base OnViewCreated. The
 * nested converter turns a seconds count into text whose number part is bold, for countdown labels
 * in subclasses.
 */
using System.Globalization;
using Android.Content.Res;
using Android.Text;
using Android.Text.Style;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using static fenreVio.Formatters.ValueFormatters;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Core;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Dialogs
{
    public abstract class BaseConsoleErrorDialogView<TViewModel> : BaseSwappingBackgroundView<TViewModel> where TViewModel : BaseSwappingBackgroundViewModel
    {
        protected override int LayoutId => 2131624323;
        
        protected BasicImageView consoleImageView;
        protected FenrevioTextView titleLabel;
        protected FenrevioTextView subtitleLabel;
        protected FenrevioTextView dismissButton;
        protected FenrevioTextView countdownLabel;

        /// <summary>
        /// This is null when backgroundImageUtil is null.
        /// </summary>
        protected override int[] imageResources => backgroundImageUtil?.GetSafetyKeyImages();

        protected override float dpWidth { get; set; }
        protected override float dpHeight { get; set; }
        protected override float boxWidth { get; set; }
        protected override float boxHeight { get; set; }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            contentView = view.FindViewById<LinearLayout>(2131429057);
            backgroundImage = view.FindViewById<SwappingImageView>(2131429411);
            consoleImageView = view.FindViewById<BasicImageView>(2131427698);
            consoleImageView.SetImageResource(Resource.Drawable.ic_treadmill_device);
            countdownLabel = view.FindViewById<FenrevioTextView>(2131427724);
            titleLabel = view.FindViewById<FenrevioTextView>(2131429490);
            titleLabel.Text = AppStrings.safety_key_title;
            subtitleLabel = view.FindViewById<FenrevioTextView>(2131429394);
            dismissButton = view.FindViewById<FenrevioTextView>(Resource.Id.dismiss_button);
            dismissButton.Text = AppStrings.dismiss_btn_text;

            // The four size properties are set before base.OnViewCreated runs, so any use of them
            // in the base sees measured values.
            DisplayMetrics displaymetrics = Resources.DisplayMetrics;
            dpWidth = displaymetrics.WidthPixels / displaymetrics.Density;
            dpHeight = displaymetrics.HeightPixels / displaymetrics.Density;
            // GetDimension returns pixels, and dividing by density gives dp, which keeps the box
            // size in the same unit as dpWidth and dpHeight.
            boxWidth = Resources.GetDimension(Resource.Dimension.safety_key_box_width) / displaymetrics.Density;
            boxHeight = Resources.GetDimension(Resource.Dimension.safety_key_box_height) / displaymetrics.Density;
            
            base.OnViewCreated(view, savedInstanceState);
        }

        /// <summary>
        /// There is nothing to release here, because the views are left to the base class and the
        /// layout.
        /// </summary>
        protected override void CleanUp()
        {
            
        }

        /// <summary>
        /// The converter prepends an optional prefix to the formatted seconds and bolds only the
        /// formatted part.
        /// </summary>
        protected class SecondsRemainingConverter : MvxValueConverter<int, SpannableString>
        {
            private readonly string prefix;
            
            public SecondsRemainingConverter(string prefix = null)
            {
                // A null prefix becomes empty, so then the whole text is bold.
                this.prefix = prefix ?? string.Empty;
            }
        
            protected override SpannableString Convert(int value, System.Type targetType, object parameter, CultureInfo culture)
            {   
                string result = SecondsFormatter.Format(value, 0);
                string stringValue = prefix + result;
                
                SpannableString labelText = new SpannableString(stringValue);
                // For example, a 10-character prefix followed by a formatted value of length 1
                // gives a bold span from 10 to 11.
                labelText.SetSpan(new StyleSpan(global::Android.Graphics.TypefaceStyle.Bold), prefix.Length, stringValue.Length, 0);

                return labelText;
            }
        }
    }
}
