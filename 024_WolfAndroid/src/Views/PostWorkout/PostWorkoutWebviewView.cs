using Android.App;
using Android.Content.PM;
using Android.OS;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.PostWorkout;

namespace Wolf.Android.Views.PostWorkout
{
    /// <summary>
    /// The post-workout summary page (rate, share, the workout's log), full screen, as the pre-workout page is shown.
    /// Back is the page's close, decided by the view model.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Behind,
            ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    [Shire.Core.ShireMvx.Platform(PlatformAttribute.FormFactorType.Universal, typeof(PostWorkoutWebviewViewModel))]
    public class PostWorkoutWebviewView : BaseFullScreenWebViewView<PostWorkoutWebviewViewModel>, IModalActivity
    {
        protected override int LayoutResId => Resource.Layout.WebviewActivity;
        protected override int? MainLayoutId => Resource.Id.main;
        protected override int? ShowAnimationId => null;
        protected override int? HideAnimationId => null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, false, MainLayoutId ?? 0);
        }

        public override void OnBackPressed()
        {
            if (ViewModel == null)
                base.OnBackPressed();
            else
                ViewModel.WebviewCloseView();
        }
    }
}
