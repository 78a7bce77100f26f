/*
 * First onboarding screen: it fills its texts from AppStrings and binds a next button and a
 * retail-demo button to view model commands. The demo button is shown only when the view model
 * allows it. In strength-mirror mode the root turns black and the background image switches to the
 * mirror picture with a 200 dp right margin. CleanUp releases every view it looked up.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;

using fenreVio.Extensions.Android;

using MikePhil.Charting.Util;

using MvvmCross.Binding.BindingContext;

using Shire.Android.Controls;
using Shire.Android.Converters;

using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    [Activity(Theme = "@style/LightNoActionBarTheme.NoAnimation", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = THEME_CONFIG_CHANGES)]
    public class WelcomeView : BaseActivity<WelcomeViewModel>
    {
        /// <summary>
        /// Views looked up in SetupView; CleanUp releases each of them.
        /// </summary>
        FenrevioTextView getStartedText;
        TextView welcomeSubtitle;
        TextView enableRetailDemoModeText;

        RelativeLayout nextButton;
        RelativeLayout enableRetailDemoModeButton;
        BetterImageView backgroundImage;

        protected override int LayoutResId => Resource.Layout.activity_welcome;

        protected override void SetupView()
        {
            base.SetupView();
            
            if (ViewModel.IsStrengthMirror)
                FindViewById<RelativeLayout>(Resource.Id.root_view).SetBackgroundColor(Color.Black);

            var set = this.CreateBindingSet<WelcomeView, WelcomeViewModel>();

            SetupBackground();

            welcomeSubtitle = FindViewById<TextView>(Resource.Id.welcome_subtitle_text);
            welcomeSubtitle.Text = AppStrings.welcome_subtitle;

            getStartedText = FindViewById<FenrevioTextView>(Resource.Id.get_started_text);
            // ToUpper uses the current culture, so casing follows the device language.
            getStartedText.Text = AppStrings.get_started.ToUpper();

            enableRetailDemoModeText = FindViewById<TextView>(Resource.Id.enable_retail_demo_mode_text);
            enableRetailDemoModeText.Text = AppStrings.enable_retail_demo_mode_button_text;

            nextButton = FindViewById<RelativeLayout>(Resource.Id.next_button);
            enableRetailDemoModeButton = FindViewById<RelativeLayout>(Resource.Id.enable_retail_demo_mode_button);

            set.Bind(nextButton).For(MvxBindingHelpers.ClickEvent(nextButton)).To(x => x.GoToNext);
            set.Bind(enableRetailDemoModeButton).For(MvxBindingHelpers.ClickEvent(enableRetailDemoModeButton)).To(x => x.DoEnableDemoMode);
            // Binds by the property name "Visibility"; the gone converter removes the button from
            // layout when the flag is false.
            set.Bind(enableRetailDemoModeButton).For("Visibility").To(x => x.ShouldShowEnableRetailDemoModeButton).WithConversion(new VisibilityGoneValueConverter(false));

            set.Apply();
        }

        /// <summary>
        /// Same background rules as the wizard's setup screen: mirror picture with a 200 dp right
        /// margin, or the normal picture at full size.
        /// </summary>
        private void SetupBackground()
        {
            backgroundImage = FindViewById<BetterImageView>(Resource.Id.background_image);

            if (ViewModel.IsStrengthMirror)
            {
                backgroundImage.ResourceId = Resource.Drawable.welcome_bg_mirror;

                var rightMargin = (int)Utils.ConvertDpToPixel(200f);
                var mirrorLayoutParams = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, RelativeLayout.LayoutParams.MatchParent);
                mirrorLayoutParams.SetMargins(0, 0, rightMargin, 0);

                backgroundImage.LayoutParameters = mirrorLayoutParams;
            }
            else
            {
                backgroundImage.ResourceId = Resource.Drawable.welcome_bg;
            }
        }

        protected override void CleanUp()
        {
            // Here the base cleanup runs before the views are released.
            base.CleanUp();

            // Each field is set to what DisposeSafe returns.
            welcomeSubtitle = welcomeSubtitle.DisposeSafe();
            nextButton = nextButton.DisposeSafe();
            getStartedText = getStartedText.DisposeSafe();
            backgroundImage = backgroundImage.DisposeSafe();
            enableRetailDemoModeText = enableRetailDemoModeText.DisposeSafe();
            enableRetailDemoModeButton = enableRetailDemoModeButton.DisposeSafe();
        }
    }
}
