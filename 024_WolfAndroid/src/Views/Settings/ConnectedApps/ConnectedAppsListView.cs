/*
 * Shows the connected-apps settings screen and binds a recycler list, a free-user upgrade panel
 * and a loading indicator to ConnectedAppsListViewModel through MvvmCross. SetupView looks up
 * views from a layout chosen by IsTablet, configures the list, then calls DoBindingSet.
 * DoBindingSet must run after those lookups because it binds to the fields they fill. Tablets use
 * a plain loading indicator and phones a blocking overlay, so only one of those two fields is set
 * per instance. Back from both the toolbar button and the hardware key goes through the view
 * model's CloseViewModel command.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.ConnectedApps;

namespace Wolf.Android.Views.Settings.ConnectedApps
{
    [Activity(
        Theme = "@style/SettingsTheme.Light",
        ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Behind,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Keyboard | global::Android.Content.PM.ConfigChanges.UiMode)]
    public class ConnectedAppsListView : BaseActivity<ConnectedAppsListViewModel>
    {
        MvxRecyclerView connectedAppsView;
        BlockedLoadingView activityOverlay;
        TextView freeUserTextView;
        TextView freeUserTitleTextView;
        TextView freeUserUpgradeButtonTextView;
        ImageButton freeUserUpgradeButton;
        View freeUserView;

        // Tablet specific
        View loadingIndicator;

        /// <summary>
        /// The phone layout must contain activityOverlay, because SetupView dereferences it without
        /// a null check. The tablet layout supplies loadingIndicator instead.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.ConnectedAppsListView_Tablet : Resource.Layout.ConnectedAppsListView;

        protected override void SetupView()
        {
            base.SetupView();
            Toolbar.TitleText = AppStrings.settings_connected_apps;
            connectedAppsView = FindViewById<MvxRecyclerView>(Resource.Id.connectedAppsView);
            freeUserTextView = FindViewById<TextView>(Resource.Id.freeUserTextView);
            freeUserTitleTextView = FindViewById<TextView>(Resource.Id.freeUserTitleTextView);
            freeUserView = FindViewById<View>(Resource.Id.freeUserView);
            freeUserUpgradeButtonTextView = FindViewById<TextView>(Resource.Id.freeUserUpgradeButtonTextView);
            freeUserUpgradeButton = FindViewById<ImageButton>(Resource.Id.freeUserUpgradeButton);

            // Vertical dividers match the vertical default orientation of the LinearLayoutManager
            // subclass installed next.
            var dividerItemDecoration = new DividerItemDecoration(connectedAppsView?.Context, (int)global::Android.Widget.Orientation.Vertical);
            connectedAppsView?.AddItemDecoration(dividerItemDecoration);
            // This layout manager logs index-out-of-bounds errors raised during layout instead of
            // letting them crash the screen.
            connectedAppsView?.SetLayoutManager(new ConnectedAppsViewLayoutManager(this));

            if (IsTablet)
            {
                loadingIndicator = FindViewById(Resource.Id.loadingIndicator);
            }
            else
            {
                activityOverlay = FindViewById<BlockedLoadingView>(Resource.Id.activityOverlay);
                // The overlay is cleared of text, so while loading it shows only a busy state over
                // the content.
                activityOverlay.Text = string.Empty;
                activityOverlay.BackgroundColor = Resource.Color.overlayColor;
            }

            DoBindingSet();
        }

        void DoBindingSet()
        {
            var set = this.CreateBindingSet<ConnectedAppsListView, ConnectedAppsListViewModel>();
            // The adapter gets the activity's binding context so each item view can create its own
            // bindings against its item.
            connectedAppsView.Adapter = new ConnectedAppsAdapter(BindingContext as IMvxAndroidBindingContext);
            set.Bind(connectedAppsView).For(v => v.ItemsSource).To(x => x.ConnectedAppsItemList);

            set.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);

            // The panel is Gone, taking no space, unless IsFreeUser is true.
            set.Bind(freeUserView)
              .For(v => v.Visibility)
              .To(vm => vm.IsFreeUser)
              .WithConversion(new VisibilityGoneValueConverter(invert: false));

            set.Bind(freeUserTextView).For(v => v.Text).To(vm => vm.FreeUserInfoText);
            set.Bind(freeUserTitleTextView).For(v => v.Text).To(vm => vm.FreeUserTitleInfoText);
            set.Bind(freeUserUpgradeButtonTextView).For(v => v.Text).To(vm => vm.FreeUserUpgradeButtonText);
            set.Bind(freeUserUpgradeButton).For(MvxBindingHelpers.ClickEvent(freeUserUpgradeButton)).To(vm => vm.UpgradeUserClicked);

            if (IsTablet)
            {
                // Here the converter is resolved by its registered name "Visibility", while the
                // phone branch below passes a converter instance.
                set.Bind(loadingIndicator).For(v => v.Visibility).To(x => x.IsLoading).WithConversion("Visibility");
            }
            else
            {
                set.Bind(activityOverlay)
                    .For(v => v.Visibility).To(vm => vm.IsLoading)
                    .WithConversion(new VisibilityGoneValueConverter(invert: false));
            }

            // None of the bindings declared on the set take effect until Apply runs.
            set.Apply();
        }

        public override void OnBackPressed()
        {
            // The base implementation is not called, so the activity closes only if CloseViewModel
            // closes it. With no view model, back does nothing.
            ViewModel?.CloseViewModel.Execute();
        }
    }
}
