/*
 * Launch screen variant with its own theme and view model. Like the main launch screen, it
 * navigates once InitializationComplete becomes true.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.LaunchScreen;

namespace Wolf.Android.Views.LaunchScreen
{
    [Activity(Label = "fenreVio",
           Theme = "@style/StrengthMirrorNoActionBarTheme.NoAnimation",
           ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
           NoHistory = true)]
    public class StrengthMirrorLaunchScreenView : BaseLaunchScreenView<StrengthMirrorLaunchScreenViewModel>
    {
        protected override void SetupView()
        {
            base.SetupView();

            // Drives the base class's ShouldNavigate, which starts navigation.
            this.CreateBindingSet<StrengthMirrorLaunchScreenView, StrengthMirrorLaunchScreenViewModel>().Bind(this)
                .For(x => x.ShouldNavigate)
                .To(vm => vm.InitializationComplete)
                .Apply();
        }
    }
}
