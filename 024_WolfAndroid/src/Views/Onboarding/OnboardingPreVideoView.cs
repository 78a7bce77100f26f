using Android.App;
using Android.Content.PM;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    /// <summary>
    /// The screen before the onboarding video (a member without a membership, after the equipment scan): a tap
    /// starts the video.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = NO_CONFIG_CHANGES, ScreenOrientation = ScreenOrientation.SensorLandscape)]
    public class OnboardingPreVideoView : BaseActivity<OnboardingPreVideoViewModel>
    {
        protected override int LayoutResId => Resource.Layout.activity_onboarding_pre_video;

        protected override void SetupView()
        {
            base.SetupView();
            var startText = FindViewById<FenrevioTextView>(Resource.Id.pre_video_start_text);
            startText.Text = AppStrings.get_started.ToUpper();
            var set = this.CreateBindingSet<OnboardingPreVideoView, OnboardingPreVideoViewModel>();
            set.Bind(startText).For(MvxBindingHelpers.ClickEvent(startText)).To(vm => vm.StartVideo);
            set.Apply();
        }
    }
}
