/*
 * Shows the details for connecting one app: its icon, title, description, a connect button and a
 * loading overlay, with tablet and phone layouts. SetupView finds and labels the views, then
 * builds two binding sets. One set wires the toolbar and the other wires the content. Each control
 * is bound to ConnectToAppViewModel. The hardware back key is routed to the view model's close
 * command instead of the default activity finish.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels;
using Wolf.Android.Controls;
using Wolf.Core;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.ViewModels.Settings.ConnectedApps;

namespace Wolf.Android.Views.Settings.ConnectedApps
{
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class ConnectToAppView : BaseActivity<ConnectToAppViewModel>
    {
        #region view model bound views
        private MvvmCross.Binding.Droid.Views.MvxImageView appIcon;
        private TextView appTitle;
        private TextView appDescription;
        private Button connectButton;
        private BlockedLoadingView activityOverlay;
        #endregion

        /// <summary>
        /// The layout is chosen at runtime from IsTablet, so one activity serves both form factors.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.ConnectToAppView : Resource.Layout.ConnectToAppView_Phone;

        protected override void SetupView()
        {
            base.SetupView();

            appIcon = FindViewById<MvvmCross.Binding.Droid.Views.MvxImageView>(Resource.Id.appIcon);
            appTitle = FindViewById<TextView>(Resource.Id.appTitle);
            appDescription = FindViewById<TextView>(Resource.Id.appDescription);
            connectButton = FindViewById<Button>(Resource.Id.connectButton);
            connectButton.Text = Wolf.Core.Resources.AppStrings.settings_connected_apps_connect_button;
            activityOverlay = FindViewById<BlockedLoadingView>(Resource.Id.activity_overlay);
            // The overlay shows no text, only its loading indicator over the translucent
            // background.
            activityOverlay.Text = string.Empty;
            activityOverlay.BackgroundColor = Resource.Color.translucentBlack;

            // Runs only after every field above is assigned, because the bindings refer to those
            // fields.
            DoBindingSet();
        }

        /// <summary>
        /// The toolbar: the connected apps' title, and its back button running the view model's back action.
        /// </summary>
        private void SetupToolbarBindingSet()
        {
            Toolbar.TitleText = Wolf.Core.Resources.AppStrings.settings_connected_apps;

            var toolbarSet = this.CreateBindingSet<ConnectToAppView, ConnectToAppViewModel>();
            // The toolbar's back button uses its own binding set and is bound to BackButtonAction,
            // not to CloseViewModel.
            toolbarSet.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.BackButtonAction);
            toolbarSet.Apply();
        }

        private void DoBindingSet()
        {
            SetupToolbarBindingSet();

            var bindingSet = this.CreateBindingSet<ConnectToAppView, ConnectToAppViewModel>();
            // BindDrawableName shows the drawable whose resource name is in LogoImageRef.
            bindingSet.Bind(appIcon).For(appIcon.BindDrawableName()).To(vm => vm.LogoImageRef);

            bindingSet.Bind(appTitle).For(v => v.Text).To(x => x.Title);
            bindingSet.Bind(appDescription).For(v => v.Text).To(x => x.Description);
            bindingSet.Bind(connectButton).For(v => v.ClickEvent()).To(vm => vm.ConnectButtonPressed);

            // IsLoading controls the overlay's visibility through a VisibilityGoneValueConverter
            // created for this binding.
            bindingSet.Bind(activityOverlay).For(v => v.Visibility).To(vm => vm.IsLoading).WithConversion(new Shire.Android.Converters.VisibilityGoneValueConverter(false));

            bindingSet.Apply();
        }

        /// <summary>
        /// The hardware back key does not call the base behaviour. If ViewModel is null nothing
        /// happens and the activity stays open.
        /// </summary>
        public override void OnBackPressed() => ViewModel?.CloseViewModel.Execute();
    }
}
