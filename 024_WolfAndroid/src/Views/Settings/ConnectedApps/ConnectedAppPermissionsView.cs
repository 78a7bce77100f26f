/*
 * Android screen that shows one connected app's permissions, its icon, a bound action button and a
 * loading overlay, all driven by ConnectedAppPermissionsViewModel. SetupView finds the child
 * views, fills static texts from AppStrings and gives the recycler its layout manager and adapter.
 * It then calls DoBindingSet, which connects view properties and clicks to the view model. Back
 * navigation, from the toolbar or the hardware key, goes through view model commands.
 */
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Bindings;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.ViewModels.Settings.ConnectedApps;
using Wolf.Android.Controls;
using MvvmCross.Binding.Droid.Views;

namespace Wolf.Android.Views.Settings.ConnectedApps
{
    /// <summary>
    /// The listed configuration changes are handled by the activity without recreating it, and
    /// ScreenOrientation.Behind follows the orientation of the activity beneath it.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
	public class ConnectedAppPermissionsView : BaseActivity<ConnectedAppPermissionsViewModel>
    {
        MvxRecyclerView permissionsView;
        MvxImageView appIconImage;
        TextView connectedTextView;
        TextView permissionsTitleTextView;
        Button actionButton;
        BlockedLoadingView activityOverlay;

        /// <summary>
        /// Both layouts must contain every id looked up in SetupView, since a missing id makes
        /// FindViewById return null and the following member access throws.
        /// </summary>
        protected override int LayoutResId => IsTablet
            ? Resource.Layout.connected_app_permissions_tablet
            : Resource.Layout.connected_app_permissions;

        protected override void SetupView()
        {
            base.SetupView();

            permissionsView = FindViewById<MvxRecyclerView>(Resource.Id.permissionsView);
            appIconImage = FindViewById<MvxImageView>(Resource.Id.appImageView);
            connectedTextView = FindViewById<TextView>(Resource.Id.connectedTextView);
            permissionsTitleTextView = FindViewById<TextView>(Resource.Id.permissionsTitleTextView);
            actionButton = FindViewById<Button>(Resource.Id.actionButton);
            activityOverlay = FindViewById<BlockedLoadingView>(Resource.Id.activityOverlay);

            activityOverlay.Text = string.Empty;
            activityOverlay.BackgroundColor = Resource.Color.nineteenblack;

            Toolbar.TitleText = AppStrings.settings_connected_apps;

            connectedTextView.Text = AppStrings.connected;
            permissionsTitleTextView.Text = AppStrings.settings_connected_apps_permissions_title;

            // The adapter is created with the binding context so item rows can bind, and it is set
            // before DoBindingSet so the ItemsSource binding fills this adapter.
            permissionsView.SetLayoutManager(new ConnectedAppsViewLayoutManager(this));
            permissionsView.Adapter = new ConnectedAppsPermissionsAdapter(BindingContext as IMvxAndroidBindingContext);

            DoBindingSet();
        }

        void DoBindingSet()
        {
            var set = this.CreateBindingSet<ConnectedAppPermissionsView, ConnectedAppPermissionsViewModel>();

            set.Bind(permissionsView)
                .For(v => v.ItemsSource)
                .To(x => x.ConnectedAppPermissionsItems);

            set.Bind(Toolbar.BackButtonView)
                .For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView))
                .To(vm => vm.BackButtonAction);

            set.Bind(appIconImage)
                .For(MvxBindingHelpers.BindDrawableName(appIconImage))
                .To(vm => vm.ImageRef);

            set.Bind(actionButton).For(v => v.Text).To(vm => vm.ActionButtonText);

            set.Bind(actionButton)
                .For(MvxBindingHelpers.ClickEvent(actionButton))
                .To(vm => vm.ExecuteAction);

            // IsLoading is converted into a Visibility value, so the overlay appears only while
            // the view model reports loading.
            set.Bind(activityOverlay)
                .For(v => v.Visibility)
                .To(vm => vm.IsLoading)
                .WithConversion(new VisibilityGoneValueConverter(false), null);

            // None of the bindings above take effect until Apply is called.
            set.Apply();
        }

        /// <summary>
        /// base is not called, so the activity is not finished here; closing is left to the view
        /// model's command, and a null ViewModel makes back do nothing.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel?.CloseViewModel.Execute();
        }
    }
}
