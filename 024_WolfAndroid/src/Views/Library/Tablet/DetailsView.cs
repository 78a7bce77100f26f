/*
 * Shows view model details in a full-screen web view on a translucent activity that is marked as
 * modal. OnCreate attaches a layout helper tied to the main layout. SetupView creates the web view
 * through the override that makes it transparent and shows a loading animation. Once the page has
 * loaded, back presses go to the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using MvvmCross.Platform.Core;
using Shire.Android.Controls.WebViews;
using Shire.Android.ShireMvx;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.Library;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Wolf.Core.ViewModels.Library;
using Android.Graphics;
using Android.Webkit;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls.WebViews;
using Wolf.Android.Converters;
using Wolf.Core.ControlModels;
using fenreVio.Extensions;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.Library.Tablet
{
    [Activity(Theme = "@style/Translucent",
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    [PlatformAttribute(PlatformAttribute.FormFactorType.Default, typeof(DetailsViewModel))]
    public class DetailsView : BaseFullScreenWebViewView<DetailsViewModel>, IModalActivity
    {
        protected override int LayoutResId => Resource.Layout.DetailsView;

        protected override int? MainLayoutId => Resource.Id.parent_layout;

        /// <summary>
        /// Both animation ids are null, so no enter or exit animation resource is supplied.
        /// </summary>
        protected override int? ShowAnimationId => default(int?); 

        protected override int? HideAnimationId => default(int?);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // MainLayoutId always returns a value here, so the fallback 0 is not reached; the
            // helper's result is kept in AssistActivity.
            AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, false, MainLayoutId ?? 0);
        }
        protected override void SetupView()
        {
            base.SetupView();
            SetupWebView(false);
        }

        protected override ShireWebView SetupWebView(bool requiresRefresh = false)
        {
            var webView = base.SetupWebView(requiresRefresh);
            // A transparent background lets the translucent theme show through around the page,
            // and the null checks cover a base call that returns no web view.
            webView?.SetBackgroundColor(Color.Transparent);
            webView?.ForceShowLoadingAnimation();

            return webView;
        }



        public override void OnBackPressed()
        {
            // A loaded page gets the view model's back command; otherwise the activity's default
            // back handling runs.
            if (WebView?.CurrentState == Shire.Core.WebView.WebViewState.Loaded)
            {
                ViewModel?.HWBackClicked?.SafeExecute();
            }
            else
            {
                base.OnBackPressed();
            }
        }
    }
}
