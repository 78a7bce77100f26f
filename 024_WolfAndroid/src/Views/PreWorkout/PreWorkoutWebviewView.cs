/*
 * Shows a web view full screen in a translucent, modal activity bound to
 * PreWorkoutWebviewViewModel. Creation attaches a layout helper, and the web view is made
 * transparent with its loading animation forced on. Pausing and the back key hand closing or
 * resetting to the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Android.Views.PreWorkout
{
    [Activity(Theme = "@style/Translucent",
            ScreenOrientation = ScreenOrientation.Behind,
            ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    [Shire.Core.ShireMvx.Platform(PlatformAttribute.FormFactorType.Universal, typeof(PreWorkoutWebviewViewModel))]
    public class PreWorkoutWebviewView : BaseFullScreenWebViewView<PreWorkoutWebviewViewModel>, IModalActivity
    {
        protected override int LayoutResId => Resource.Layout.WebviewActivity;
        protected override int? MainLayoutId => Resource.Id.main;
        protected override int? ShowAnimationId => null;
        protected override int? HideAnimationId => null;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Stores the helper in AssistActivity. MainLayoutId is set here, so the 0 fallback
            // applies only if an override returns null.
            AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, false, MainLayoutId ?? 0);
        }

        protected override ShireWebView SetupWebView(bool requiresRefresh = false)
        {
            var webView = base.SetupWebView(requiresRefresh);
            // A transparent background lets the translucent theme show through. Both calls are
            // skipped when the base returns no web view.
            webView?.SetBackgroundColor(Color.Transparent);
            webView?.ForceShowLoadingAnimation();
            return webView;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // With IsStrengthMirror set, pausing closes the screen through the view model;
            // otherwise only the web view state is reset.
            if (IsStrengthMirror)
            {
                ViewModel?.WebviewCloseView();
            }
            else
            {
                ViewModel?.ResetWebViewState();
            }
        }

        public override void OnBackPressed()
        {
            // Without a view model the default handling finishes the activity; otherwise the view
            // model decides how to close.
            if (ViewModel == null)
            {
                base.OnBackPressed();
            }
            else
            {
                ViewModel.WebviewCloseView();
            }
        }
    }
}
