/*
 * Modal, translucent full-screen web view activity for ProgramViewModel on tablets; it is also the
 * base of the phone ProgramView. OnCreate attaches AndroidBug5497WorkaroundForXamarinAndroid to
 * the base_layout container. SetupView calls the overridden SetupWebView, which makes the web view
 * transparent and forces its loading animation. The show and hide animation ids are null. Back
 * presses while the web view is in its Error state go to the view model's HWBackClicked command
 * instead of the default back handling.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.SwipeRefreshLayout.Widget;
using fenreVio.Extensions;
using MvvmCross.Binding.BindingContext;
using Shire.Android;
using Shire.Android.Controls.WebViews;
using Shire.Core.ShireMvx;
using Shire.Core.WebView;
using Wolf.Android.Controls;
using Wolf.Core;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Library;

namespace Wolf.Android.Views.Library.Tablet
{
    [Activity(ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.UiMode, Theme = "@style/Translucent")]
    [Platform(PlatformAttribute.FormFactorType.Tablet, typeof(ProgramViewModel))]
    public class ProgramView : BaseFullScreenWebViewView<ProgramViewModel>, IModalActivity
    {
	    protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.view_program_webview_tablet;
            }
        }

		protected override int? MainLayoutId => Resource.Id.base_layout;

		protected override int? ShowAnimationId => default(int?);

		protected override int? HideAnimationId => default(int?);

		protected override void OnCreate(Bundle bundle)
	    {
		    base.OnCreate(bundle);
		    // Runs after base.OnCreate. MainLayoutId is always base_layout here, so
		    // GetValueOrDefault never falls back to 0.
		    AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, false, MainLayoutId.GetValueOrDefault());
        }

        protected override void SetupView()
        {
	        base.SetupView();
	        SetupWebView();
        }

        protected override ShireWebView SetupWebView(bool requiresRefresh = false)
	    {
			var webView = base.SetupWebView(requiresRefresh);

            // Both steps tolerate a null web view from the base class, and a null result is
            // returned unchanged.
            if (webView != null)
                webView.SetBackgroundColor(Color.Transparent);

            webView?.ForceShowLoadingAnimation();
		    return webView;
	    }

	    public override void OnBackPressed()
	    {
		    // A missing web view counts as Idle, so only a real Error state reroutes the back
		    // press.
		    if ((WebView?.CurrentState ?? WebViewState.Idle) == WebViewState.Error)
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
