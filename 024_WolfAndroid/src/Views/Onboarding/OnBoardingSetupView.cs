/*
 * Runs the onboarding wizard as fragment steps inside one activity. SetupView gives the background
 * and the fragment container a different size in strength-mirror mode, then binds the skip
 * button's title, command and visibility to the view model. Each AddFragment swaps the shown step,
 * records it in ViewModel.CurrentView and keeps currentFragmentVm for the skip handler. The skip
 * button's Click handler is attached on resume and detached on pause, and the back key does
 * nothing.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;

using AndroidX.PercentLayout.Widget;

using fenreVio.Extensions.Android;

using MikePhil.Charting.Util;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;

using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.ShireMvx;

using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.Onboarding.Wifi;

namespace Wolf.Android.Views.Onboarding
{
    [Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = THEME_CONFIG_CHANGES)]
    public class OnBoardingSetupView : BaseActivity<OnBoardingSetupViewModel>
    {
        /// <summary>
        /// Fractions of the parent PercentRelativeLayout that SetupFragment gives the fragment
        /// container.
        /// </summary>
        private const float FragmentLandscapeHeightPercent = 0.7f;
        private const float FragmentLandscapeWidthPercent = 0.5f;
        private const float FragmentStrengthMirrorLandscapeWidthPercent = 0.82f;

        FrameLayout fragmentView;

        private Button skipWifiButton;
        private BetterImageView backgroundImage;

        /// <summary>
        /// View model of the last fragment passed to UpdateViewState; SkipWifiButton_Click checks
        /// its type.
        /// </summary>
        private IMvxViewModel currentFragmentVm;

        protected override int LayoutResId => Resource.Layout.activity_onboarding_setup;
        protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

        protected override void SetupView()
        {
            base.SetupView();

            // Strength-mirror mode paints the whole activity black behind the narrower background
            // image.
            if (ViewModel.IsStrengthMirror)
                FindViewById<RelativeLayout>(Resource.Id.activity_view).SetBackgroundColor(Color.Black);

            var set = this.CreateBindingSet<OnBoardingSetupView, OnBoardingSetupViewModel>();

            // Both helpers read ViewModel.IsStrengthMirror, so they run after base.SetupView.
            SetupBackground();
            SetupFragment();

            skipWifiButton = FindViewById<Button>(Resource.Id.skip_wifi_button);

            var visibilityInvisibleValueConverter = new VisibilityInvisibleValueConverter(invert: false);

            set.Bind(skipWifiButton).For(btn => btn.Text).To(vm => vm.NextButtonTitle);
            // A tap runs GoToNext through this binding and also runs SkipWifiButton_Click, which
            // OnResume attaches.
            set.Bind(skipWifiButton).For(MvxBindingHelpers.ClickEvent(skipWifiButton)).To(vm => vm.GoToNext);
            set.Bind(skipWifiButton).For(x => x.Visibility).To(x => x.SkipWifiVisible).WithConversion(visibilityInvisibleValueConverter, null);

            set.Apply();
        }

        private void SetupBackground()
        {
            backgroundImage = FindViewById<BetterImageView>(Resource.Id.bg_image);

            if (ViewModel.IsStrengthMirror)
            {
                backgroundImage.ResourceId = Resource.Drawable.welcome_bg_mirror;

                // The 200 dp right margin leaves a strip of the mirror layout free of background
                // image.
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

        private void SetupFragment()
        {
            fragmentView = FindViewById<FrameLayout>(Resource.Id.fragment_container);
            var fragmentLayout = (PercentRelativeLayout.LayoutParams)fragmentView.LayoutParameters;

            if (ViewModel.IsStrengthMirror)
            {
                // In mirror mode the container is 50% of the parent's height and 82% of its width;
                // otherwise it is 70% high and 50% wide.
                fragmentLayout.PercentLayoutInfo.HeightPercent = FragmentLandscapeWidthPercent;
                fragmentLayout.PercentLayoutInfo.WidthPercent = FragmentStrengthMirrorLandscapeWidthPercent;
            }
            else
            {
                fragmentLayout.PercentLayoutInfo.HeightPercent = FragmentLandscapeHeightPercent;
                fragmentLayout.PercentLayoutInfo.WidthPercent = FragmentLandscapeWidthPercent;
            }

            // Percent values are read at layout time, so a new layout pass is requested after
            // changing them.
            fragmentView.RequestLayout();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Detaching first means repeated resumes still leave a single handler attached.
            skipWifiButton.Click -= SkipWifiButton_Click;
            skipWifiButton.Click += SkipWifiButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            skipWifiButton.Click -= SkipWifiButton_Click;
        }

        public override void OnBackPressed()
        {
            //Wizard cannot be cancelled
        }

        private void SkipWifiButton_Click(object sender, EventArgs e)
        {
            // The flag is set only while the wifi selection step is showing; on any other step the
            // tap only runs GoToNext.
            if (currentFragmentVm is WifiSelectionViewModel wifiVm)
                wifiVm.HasSkippedWifi = true;
        }

        protected override void AddFragment(ShireFragment fragment)
        {
            // After CleanUp the view fields are disposed and null, so later fragment requests are
            // dropped.
            if(isCleanedUp)
                return;

            SupportFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.fragment_container, fragment)
                .CommitAllowingStateLoss();

            UpdateViewState(fragment.ViewModel);

            // These checks compare exact types, so a subclass of these view models matches none of
            // them.
            if (fragment.ViewModel.GetType() == typeof(Wolf.Core.Source.ViewModels.Onboarding.Language.LanguageSelectionViewModel))
            {
                ViewModel.IsWifiComplete.Value = false;
                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.Language;
            }
            else if (fragment.ViewModel.GetType() == typeof(Wolf.Core.ViewModels.Onboarding.Measurements.MeasurementSelectionViewModel))
            {
                ViewModel.IsWifiComplete.Value = true;
                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.Measurements;
            }
            else if (fragment.ViewModel.GetType() == typeof(Wolf.Core.ViewModels.Onboarding.Update.EmbeddedUpdateCheckViewModel))
            {
                // The update-check step shows without the container's background.
                if (fragmentView != null)
                    fragmentView.Background = null;

                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.OTAUpdate;
            }
        }

        /// <summary>
        /// Maps the fragment's view model type to a ViewState; an unknown type leaves CurrentView
        /// as it was but still becomes currentFragmentVm.
        /// </summary>
        private void UpdateViewState(IMvxViewModel vm)
        {
            var type = vm.GetType();

            if (type == typeof(WifiSelectionViewModel))
            {
                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.Wifi;
            }
            else if (type == typeof(Wolf.Core.Source.ViewModels.Onboarding.Language.LanguageSelectionViewModel))
            {
                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.Language;
            }
            else if (type == typeof(Wolf.Core.ViewModels.Onboarding.Measurements.MeasurementSelectionViewModel))
            {
                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.Measurements;
            }
            else if (type == typeof(Wolf.Core.ViewModels.Onboarding.Update.EmbeddedUpdateCheckViewModel))
            {
                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.OTAUpdate;
            }
            else if (type == typeof(Wolf.Core.ViewModels.Onboarding.TimeZone.TimeZoneViewModel))
                ViewModel.CurrentView.Value = OnBoardingSetupViewModel.ViewState.TimeZone;

            currentFragmentVm = vm;
        }

        protected override void CleanUp()
        {
            // Each view is disposed and its field cleared before base.CleanUp runs.
            backgroundImage.DisposeSafe();
            backgroundImage = null;

            skipWifiButton.DisposeSafe();
            skipWifiButton = null;

            fragmentView.DisposeSafe();
            fragmentView = null;
            
            currentFragmentVm = null;
            
            base.CleanUp();
        }
    }
}
