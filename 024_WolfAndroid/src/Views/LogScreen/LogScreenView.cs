/*
 * Hosts a full-screen web page for a workout log and wraps it in native buttons that are bound to
 * the view model's commands and flags. SetupView finds each control, binds visibility, selection
 * and click events through a single binding set, applies that set, and only then loads the view
 * model's URL. The header menu handler is attached and detached across SetupView, OnResume,
 * OnPause and CleanUp. The sharing helper is pointed at this activity, and activity results are
 * forwarded to it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Shire.Android.Util.Share;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.LogScreen;
using Shire.Android.Converters;
using Shire.Android.Controls.WebViews;
using Shire.Core.Converters;
using Wolf.Core.ViewModels.Favorites;
using Activity = Android.App.Activity;
using View = Android.Views.View;

namespace Wolf.Android.Views.LogScreen
{
    /// <summary>
    /// The activity handles keyboard, orientation, screen-size and UI-mode changes itself rather
    /// than being recreated, so the web view and its loaded page survive rotation. AdjustResize
    /// shrinks the layout when the soft keyboard opens.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class LogScreenView : BaseActivity<LogScreenViewModel>, IDisposable
    {
        /// <summary>
        /// Kept as a field, unlike the other controls, because its Click handler is added and
        /// removed outside SetupView.
        /// </summary>
        private ImageButton hamburgerButton;
        private ShireWebView webView;

        protected override int LayoutResId => Resource.Layout.LogScreenView;

        /// <summary>
        /// Unhooks the menu handler and disposes the web view before the base cleanup. The null
        /// checks keep a second call harmless.
        /// </summary>
        protected override void CleanUp()
        {
            if (hamburgerButton != null) {
                hamburgerButton.Click -= OnMoreIconTapped;
                hamburgerButton = null;
            }
            if (webView != null) {
                webView.Dispose();
                webView = null;
            }
            base.CleanUp();
        }

        /// <summary>
        /// The base method is not called, so the back key does not close the activity directly.
        /// Finishing is left to the view model.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.DoFinish();
        }

        protected override void SetupView()
        {
            base.SetupView();

            webView = FindViewById<ShireWebView>(Resource.Id.log_screen_web_view);
            webView.EnableChromeDebugging(ViewModel.EnableChromeDebugging);
            // Giving the share helper this activity lets it launch share screens from here. Their
            // results return through OnActivityResult below.
            if (ViewModel.WolfSharingService.SocialShareUtil is AndroidSocialShareUtil share) {
                share.Activity = this;
            }

            VisibilityGoneValueConverter visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);
            InvertedVisibilityGoneValueConverter invertedVisibilityGoneValueConverter = new InvertedVisibilityGoneValueConverter();

            MvxFluentBindingDescriptionSet<LogScreenView, LogScreenViewModel> set = this.CreateBindingSet<LogScreenView, LogScreenViewModel>();
            // The web view and the whoops panel bind to the same WebviewLoadErrored flag, the web
            // view through the inverted converter. An error therefore swaps the page for the retry
            // panel.
            set.Bind(webView).For(v => v.Visibility).To(vm => vm.WebviewLoadErrored).WithConversion(invertedVisibilityGoneValueConverter);

            InitializeWhoopsView(set, visibilityGoneValueConverter);
            View footerView = FindViewById<View>(Resource.Id.log_screen_footer);
            set.Bind(footerView).For(x => x.Visibility).To(vm => vm.ShowToolbar).OneWay().WithConversion(visibilityGoneValueConverter);

            ImageButton deleteButton = FindViewById<ImageButton>(Resource.Id.log_screen_btn_delete);
            // Delete, done and close are wired as command bindings rather than Click handlers, so
            // the binding set owns their lifetime.
            set.Bind(deleteButton).For(MvxBindingHelpers.ClickEvent(deleteButton)).To(x => x.DeleteWorkout);

            FenrevioButton button = FindViewById<FenrevioButton>(Resource.Id.log_screen_btn_done);
            button.Text = AppStrings.log_screen_header_done;
            set.Bind(button).For(MvxBindingHelpers.ClickEvent(button)).To(x => x.FinishWorkout);

            ImageButton closeView = FindViewById<ImageButton>(Resource.Id.log_screen_btn_close);
            set.Bind(closeView).For(MvxBindingHelpers.ClickEvent(closeView)).To(x => x.FinishWorkout);

            FavoriteWidget favoriteWidget = FindViewById<FavoriteWidget>(Resource.Id.log_screen_marked_favorite_button);
            set.Bind(favoriteWidget).For(v => v.Selected).To(vm => vm.IsFavorite);
            set.Bind(favoriteWidget).For(MvxBindingHelpers.ClickEvent(favoriteWidget)).To(x => x.FavoriteButtonTap);
            set.Bind(favoriteWidget).For(v => v.Visibility).To(vm => vm.ShowFavoriteBtn).OneWay().WithConversion(visibilityGoneValueConverter);
            set.Bind(favoriteWidget).For(x => x.IsUpdating).To(vm => vm.IsFavoriteUpdating);

            hamburgerButton = FindViewById<ImageButton>(Resource.Id.log_screen_btn_header_menu);
            // Removing before adding keeps exactly one subscription even if SetupView runs again
            // on the same button.
            hamburgerButton.Click -= OnMoreIconTapped;
            hamburgerButton.Click += OnMoreIconTapped;

            set.Bind(deleteButton).For(x => x.Visibility).To(vm => vm.ShowTrashCan).OneWay().WithConversion(visibilityGoneValueConverter);
            set.Bind(closeView).For(x => x.Visibility).To(vm => vm.IsPostWorkout).OneWay().WithConversion(invertedVisibilityGoneValueConverter);
            set.Bind(button).For(x => x.Visibility).To(vm => vm.IsPostWorkout).OneWay().WithConversion(visibilityGoneValueConverter);
            set.Bind(hamburgerButton).For(x => x.Visibility).To(vm => vm.ShowHamburger).OneWay().WithConversion(visibilityGoneValueConverter);
			// When HadErrorLoading is true the negation hides the vertical scroll bar, and the
			// touch handler below swallows Move events. Together these stop the error page from
			// scrolling while still letting taps through.
			set.Bind(webView).For(v => v.VerticalScrollBarEnabled).To(vm => vm.HadErrorLoading).OneWay().WithConversion(new NegateBoolValueConverter());

			webView.Touch += (sender, e) => { e.Handled = e.Event.Action == MotionEventActions.Move && ViewModel.HadErrorLoading.Value; };

            // The four 255 components give an opaque white footer, set in code regardless of the
            // layout's background.
            footerView.SetBackgroundColor(new global::Android.Graphics.Color(255, 255, 255, 255));
            set.Apply();

            // The URL is loaded after set.Apply, so every binding, including the error-visibility
            // swap, is live before any load result arrives.
            webView.LoadUrl(ViewModel.WebviewUrl.Value);
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Detaching while paused means taps cannot open the popup in the background. OnResume
            // reattaches with the same remove-then-add guard, because SetupView has already
            // subscribed once.
            hamburgerButton.Click -= OnMoreIconTapped;
        }

        protected override void OnResume()
        {
            base.OnResume();
            hamburgerButton.Click -= OnMoreIconTapped;
            hamburgerButton.Click += OnMoreIconTapped;
        }

        /// <summary>
        /// The retry panel's texts come from AppStrings. Its "try again" text view acts as the
        /// button and runs TryAgainClicked. Its bindings join the caller's set and take effect only
        /// when that set is applied.
        /// </summary>
        void InitializeWhoopsView(MvxFluentBindingDescriptionSet<LogScreenView, LogScreenViewModel> bindingSet, VisibilityGoneValueConverter visibilityGone)
        {
            View whoopsView = FindViewById<View>(Resource.Id.log_screen_whoops);

            FenrevioTextView whoopsTextView = whoopsView.FindViewById<FenrevioTextView>(Resource.Id.whoops_description);
            whoopsTextView.Text = AppStrings.whoops_view_error;

            FenrevioTextView tryAgainTextView = whoopsView.FindViewById<FenrevioTextView>(Resource.Id.whoops_retry_button_text);
            tryAgainTextView.Text = AppStrings.whoops_view_try_again;
            bindingSet.Bind(tryAgainTextView).For(MvxBindingHelpers.ClickEvent(tryAgainTextView)).To(vm => vm.TryAgainClicked);

            bindingSet.Bind(whoopsView).For(v => v.Visibility).To(vm => vm.WebviewLoadErrored).WithConversion(visibilityGone);
        }

        void OnMoreIconTapped(object sender, EventArgs e)
        {
            // The popup is anchored to whatever view raised the click, which here is the hamburger
            // button.
            PopupMenu menu = new PopupMenu(this, sender as View);
            MenuInflater inflater = menu.MenuInflater;
            inflater.Inflate(Resource.Menu.WorkoutToolbarMenu, menu.Menu);

            menu.MenuItemClick += OnMenuItemTapped;
            IMenuItem item = menu.Menu.FindItem(Resource.Id.repeat_workout);
            menu.Show();
        }

        /// <summary>
        /// Only the delete and repeat items are handled. Any other menu id is ignored.
        /// </summary>
        void OnMenuItemTapped(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            int id = e.Item.ItemId;

            if (id == Resource.Id.delete_workout) {
                ViewModel.DeleteWorkout.SafeExecute();
            }
            else if (id == Resource.Id.repeat_workout) {
                ViewModel.RepeatWorkout.SafeExecute();
            }
        }

        /// <summary>
        /// The base class sees the result first, then the share helper receives it so it can
        /// complete a share flow it started.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            (((BaseLogScreenViewModel)ViewModel).WolfSharingService.SocialShareUtil as AndroidSocialShareUtil)?.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
