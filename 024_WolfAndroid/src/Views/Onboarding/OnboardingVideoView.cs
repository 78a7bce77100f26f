/*
 * Plays the onboarding video in landscape, following the sensor, and keeps the screen on
 * meanwhile; it binds nothing beyond the shared video bindings.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.Work;

using fenreVio.Api;
using fenreVio.Extensions.Android;

using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Core;

using Shire.Android.Controls;

using Wolf.Core.Services;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    [Activity(Theme = "@style/LightNoActionBarTheme",
              ConfigurationChanges = NO_CONFIG_CHANGES,
              ScreenOrientation = ScreenOrientation.SensorLandscape)]
    public class OnboardingVideoView : BaseVideoView<OnboardingVideoViewModel>
    {
        /// <summary>
        /// Nothing of its own to release; it only delegates.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();
        }

        protected override bool KeepScreenOn => true;

        protected override void SetupView()
        {
            base.SetupView();
            var set = this.CreateBindingSet<OnboardingVideoView, OnboardingVideoViewModel>();
            // The base video bindings must join the set before Apply, or they never take effect.
            AddBaseBindings(set);
            set.Apply();
        }
    }
}
