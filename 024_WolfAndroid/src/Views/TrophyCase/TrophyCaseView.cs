/*
 * Shows the trophy case in the library's web-view layout under the main toolbar, with the toolbar
 * title bound to the view model's HeaderToolbarText.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.TrophyCase;

namespace Wolf.Android.Views.TrophyCase
{
    /// <summary>
    /// The trophy case: the library's web page opened on its trophy-case entry point, under the main toolbar.
    /// </summary>
    [Activity(Theme = "@style/MainToolbarTheme.Light",
        ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges =
            ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class TrophyCaseView : MainToolbarView<TrophyCaseViewModel>
    {
        /// <summary>
        /// Reuses the library page's layout, and MainLayoutId names its parent_layout as the main
        /// layout.
        /// </summary>
        protected override int LayoutResId => Resource.Layout.LibraryAthenaeumView;

        protected override int? MainLayoutId => Resource.Id.parent_layout;

        public override bool ShowFooterShadow => true;

        protected override void SetupView()
        {
            base.SetupView();

            var set = this.CreateBindingSet<TrophyCaseView, TrophyCaseViewModel>();

            set.Bind(Toolbar)
                .For(x => x.TitleText)
                .To(vm => vm.HeaderToolbarText);

            SetupWebView(false);

            // The toolbar bindings go into the same set before Apply, so they are applied together
            // with the title binding.
            this.AddToolbarBindings<TrophyCaseView, TrophyCaseViewModel>(set);

            set.Apply();
        }
    }
}
