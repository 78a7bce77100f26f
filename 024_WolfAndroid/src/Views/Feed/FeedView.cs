/*
 * Shows the feed inside the main toolbar layout. It binds the toolbar title to the view model's
 * header text and sets up the screen's web view during SetupView. As a single-top activity, a
 * launch while it is already on top reuses the existing instance.
 */
using Android.App;
using Android.Content.PM;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Controls;
using Wolf.Core.ViewModels.Feed;

namespace Wolf.Android.Views.Feed
{
    [Activity(Theme = "@style/MainToolbarTheme.Light.NoAnimation",
        ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.UiMode,
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop,
        ClearTaskOnLaunch = true)]
    public class FeedView : MainToolbarView<FeedViewModel>
    {
        protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.Feed_View;
            }
        }

        protected override int? MainLayoutId
        {
            get
            {
                return Resource.Id.feed_main_layout;
            }
        }

        protected override int? ShowAnimationId
        {
            get
            {
                return Resource.Animation.fade_in_matrix;
            }
        }

        protected override int? HideAnimationId
        {
            get
            {
                return Resource.Animation.fade_out_matrix;
            }
        }

        /// <summary>
        /// The footer shadow is shown only on tablets.
        /// </summary>
        public override bool ShowFooterShadow
        {
            get
            {
                return this.IsTablet;
            }
        }

        protected override void SetupView()
        {
            base.SetupView();

            var bindingSet = this.CreateBindingSet<FeedView, FeedViewModel>();

            bindingSet.Bind(this.Toolbar).For(x => x.TitleText).To(vm => vm.HeaderToolbarText);

            // Sets up the web view without forcing a refresh. This happens after the toolbar title
            // binding is declared and before Apply.
            bool requiresRefresh = false;
            this.SetupWebView(requiresRefresh);

            // The toolbar bindings are added to the same set, so one Apply starts both the title
            // binding and these.
            this.AddToolbarBindings(bindingSet);

            bindingSet.Apply();
        }
    }
}
