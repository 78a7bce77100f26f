/*
 * Shows the library screen as a toolbar activity over a web view, and ties toolbar and footer
 * state to LibraryAthenaeumViewModel through one MvvmCross binding set. SetupView binds the
 * toolbar items, title, search button and shadows. It adds the right text button only for built-in
 * content, creates the web view and then applies the set. While the page is loaded, the hardware
 * back button goes to the view model's command instead of closing the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.PercentLayout.Widget;
using fenreVio.Extensions;
using MvvmCross.Platform.Core;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Controls.WebViews;
using Shire.Android.ShireMvx;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Core.ControlModels;
using Wolf.Core.Converters;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Library;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Android.Runtime;

namespace Wolf.Android.Views.Library
{
    /// <summary>
    /// Behind makes the activity take the orientation of the activity below it in the stack. The
    /// listed configuration changes are handled without recreating the activity, and AdjustNothing
    /// keeps the layout from resizing when the soft keyboard opens.
    /// </summary>
    [Activity(Theme = "@style/MainToolbarTheme.Light.NoAnimation",
        ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges =
            ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.UiMode,
        WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class LibraryAthenaeumView : MainToolbarView<LibraryAthenaeumViewModel>
    {
        protected override int LayoutResId => Resource.Layout.LibraryAthenaeumView;

        protected override int? MainLayoutId => Resource.Id.parent_layout;

        protected override int? ShowAnimationId => Resource.Animation.fragment_enter_anim;

        protected override int? HideAnimationId => Resource.Animation.fragment_exit_anim;

        public override bool ShowFooterShadow => true;

        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.AnimateTitleTransition = true;

            Toolbar.RightButtonStyle = ToolbarRightButtonStyle.Search;

            var footer = FindViewById<PercentRelativeLayout>(Resource.Id.footer_layout);

            // Each converter turns a bool from the view model into an elevation, built from the
            // given dimension and 0, so the header or footer shadow can be switched off by the
            // view model.
            var headerShadowConverter = new BoolToFloatValueConverter(Resources.GetDimension(Resource.Dimension.toolbar_elevation), 0);
            var footerShadowConverter = new BoolToFloatValueConverter(Resources.GetDimension(Resource.Dimension.wolf_main_toolbar_footer_elevation), 0);

            var set = this.CreateBindingSet<LibraryAthenaeumView, LibraryAthenaeumViewModel>();

            set.Bind(Toolbar)
               .For(x => x.ToolbarItems)
               .To(vm => vm.ToolbarItems);

            set.Bind(Toolbar)
                .For(x => x.TitleText)
                .To(vm => vm.HeaderToolbarText)
                .OneWay();

            set.Bind(Toolbar.RightImageButton)
                .For(Toolbar.RightImageButton.ClickEvent())
                .To(vm => vm.SearchClicked);

            set.Bind(Toolbar)
               .For(_ => _.Elevation)
               .To(vm => vm.ShowHeaderShadow)
               .OneWay()
               .WithConversion(headerShadowConverter);

            set.Bind(footer)
               .For(_ => _.Elevation)
               .To(vm => vm.ShowFooterShadow)
               .OneWay()
               .WithConversion(footerShadowConverter);

            // IsBuiltIn is read once here, so the right text button is bound only if it is true
            // when the view is set up; a later change adds no bindings.
            if (ViewModel.IsBuiltIn)
            {
                set.Bind(Toolbar.RightTextButton)
                   .For(x => x.Text)
                   .To(vm => vm.RightButtonText)
                   .OneWay()
                   .WithConversion<UppercaseValueConverter>();

                set.Bind(Toolbar.RightTextButton)
                    .For(Toolbar.RightTextButton.ClickEvent())
                    .To(vm => vm.RightButtonClicked);
            }

            SetupWebView(false);

            this.AddToolbarBindings<LibraryAthenaeumView, LibraryAthenaeumViewModel>(set);

            // Bindings added to the set, including those from AddToolbarBindings, take effect only
            // on Apply, so it has to stay last.
            set.Apply();
        }

        public override void OnBackPressed()
        {
            // When the web page is loaded, handle the native HW Back button with logic related to the webpage.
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
