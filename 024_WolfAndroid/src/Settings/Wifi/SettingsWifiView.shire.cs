/*
 * Shows the Wi-Fi settings screen. It has an on/off switch, the current network, a list of
 * available networks, an entry for another network, a loading overlay and an error message, all
 * bound to the view model. Most sections share one visibility converter keyed on IsWifiOn, so they
 * show or hide together when Wi-Fi is toggled. Each list row is a SettingsWifiListItem that binds
 * a WifiNetworkInfo's name and icon. A long press on the current network runs the view model's
 * forget command. CleanUp disposes the kept widgets and clears their fields.
 */
namespace Wolf.Android.Settings.Wifi
{
    using System;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.PM;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Widget;
    using MvvmCross.Binding;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Binding.Droid.BindingContext;
    using MvvmCross.Binding.Droid.Views;
    using MvvmCross.Platform.Converters;
    using Shire.Android.Controls;
    using Shire.Android.Converters;
    using Shire.Core.Converters;
    using Shire.Core.Wifi;
    using Wolf.Android.Controls;
    using Wolf.Android.Controls.MvxBindings;
    using Wolf.Android.Converters;
    using Wolf.Android.Source.Views;
    using Wolf.Android.Views;
    using Wolf.Core.ViewModels.Settings.Wifi;
    using global::Android.Views.InputMethods;

    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class SettingsWifiView : BaseActivity<SettingsWifiViewModel>
    {
        #region Widgets
        private BlockedLoadingView      loadingIndicator;
        private MvxListView             lv;
        private SettingsItem            currentWifi;
        private SettingsItem            otherNetwork;
        private SettingsItem            selectItem;
        private SettingsSwitchItem      wifiOnSwitch;

        /// <summary>
        /// Hides the current-network row when there is no network or its display name is null or
        /// empty, and shows it otherwise.
        /// </summary>
        class NetworkToVisibleConversion : MvxValueConverter<WifiNetworkInfo, ViewStates>
        {
            protected override ViewStates Convert(WifiNetworkInfo value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null || string.IsNullOrEmpty(value?.DisplayName))
                {
                    return ViewStates.Gone;
                }

                return ViewStates.Visible;
            }
        }

        /// <summary>
        /// Builds every row as a SettingsWifiListItem with the network as its data context; all
        /// positions use one template.
        /// </summary>
        class WifiDialogViewAdapter : MvxListViewAdapter<WifiNetworkInfo>
        {
            public WifiDialogViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public WifiDialogViewAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
            {

            }

            protected override IMvxListItemView CreateViewBasedOnInfo(WifiNetworkInfo dataContext, int templateId)
            {
                return new SettingsWifiListItem(Context)
                {
                    DataContext = dataContext
                };
            }

            protected override int GetTemplateIdForPosition(int position)
            {
                return Resource.Layout.SettingsWifiView_WifiLayout;
            }
        }

        /// <summary>
        /// Row view for one network. It inflates its template into itself and binds once a data
        /// context arrives.
        /// </summary>
        class SettingsWifiListItem : LinearLayout, IMvxListItem
        {
            public int TemplateId { get; } = Resource.Layout.SettingsWifiView_WifiLayout;
            public IMvxBindingContext BindingContext { get; set; }
            public object DataContext
            {
                get { return this.BindingContext.DataContext; }
                set
                {
                    // Assigning the same network again is ignored, so a reused row keeps its
                    // bindings as they are.
                    if (this.BindingContext.DataContext == value)
                    {
                        return;
                    }
                    this.BindingContext.DataContext = value;
                }
            }

            public SettingsWifiListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
                Init();
            }

            public SettingsWifiListItem(Context context) : base(context)
            {
                Init();
            }

            private void Init()
            {
                // Attaching to this LinearLayout lets FindViewById locate the inner
                // settings_wifi_item.
                LayoutInflater.From(this.Context).Inflate(this.TemplateId, this, true);

                SettingsItem item = FindViewById<SettingsItem>(Resource.Id.settings_wifi_item);

                this.CreateBindingContext();
                BindingContext.DelayBind(() =>
                {
                    MvxFluentBindingDescriptionSet<SettingsWifiListItem, WifiNetworkInfo> set = this.CreateBindingSet<SettingsWifiListItem, WifiNetworkInfo>();

                    set.Bind(item).For(v => v.Title).To(vm => vm.DisplayName);
                    // Binds the whole WifiNetworkInfo, not one property, because the icon
                    // converter needs the network object to pick a drawable.
                    set.Bind(item).For(v => v.ResourceId).To(vm => vm).WithConversion(new WifiIconConverter());
                    set.Apply();
                });
            }
        }
        #endregion

        #region SetupView

        protected override int LayoutResId => Resource.Layout.WifiSelectionView;

        protected override void SetupView()
        {
            base.SetupView();

            // One converter instance is reused for every bool-to-visibility binding below, with
            // invert set to false.
            VisibilityGoneValueConverter conv = new VisibilityGoneValueConverter(invert: false);

            MvxFluentBindingDescriptionSet<SettingsWifiView, SettingsWifiViewModel> set = this.CreateBindingSet<SettingsWifiView, SettingsWifiViewModel>();

            //Back
            set.Bind(Toolbar.BackButtonView).For(Toolbar.BackButtonView.ClickEvent()).To(vm => vm.CloseViewModel);

            //Toolbar
            Toolbar.TitleText = Core.Resources.AppStrings.settings_wi_fi;

            // Wifi Selection
            selectItem = FindViewById<SettingsItem>(Resource.Id.wifi_settings_wifiselect);
            selectItem.Title = Core.Resources.AppStrings.wifi_selection_title;
            // The selection entry is shown or hidden by IsWifiOn.
            set.Bind(selectItem).For(v => v.Visibility).To(vm => vm.IsWifiOn).WithConversion(conv);

            // Wifi switch
            wifiOnSwitch = FindViewById<SettingsSwitchItem>(Resource.Id.settings_switch_item);
            wifiOnSwitch.Title = Core.Resources.AppStrings.settings_wi_fi;
            // The switch reflects IsWifiOn, while a click runs ToggleSwitch.
            set.Bind(this.wifiOnSwitch).For(v => v.IsChecked).To(vm => vm.IsWifiOn);
            set.Bind(this.wifiOnSwitch).For(this.wifiOnSwitch.ClickEvent()).To(vm => vm.ToggleSwitch);

            // Current network
            currentWifi = FindViewById<SettingsItem>(Resource.Id.wifi_selected);
            // The current network drives three bindings: its visibility, its title through the
            // name converter, and its icon through the same icon converter the list rows use.
            set.Bind(currentWifi)
                .For(v => v.Visibility)
                .To(vm => vm.CurrentNetwork)
                .WithConversion(new NetworkToVisibleConversion());
            set.Bind(currentWifi)
                .For(v => v.Title)
                .To(vm => vm.CurrentNetwork)
                .WithConversion(new WifiNetworkNameConverter());

            set.Bind(currentWifi)
                .For(v => v.ResourceId)
                .To(vm => vm.CurrentNetwork)
                .WithConversion(new WifiIconConverter());

            // A long press is the only way into forgetting the current network. It is wired as a
            // plain event that calls the view-model command.
            currentWifi.LongClick += ForgetCurrentNetwork;

            otherNetwork = FindViewById<SettingsItem>(Resource.Id.other_network);
            otherNetwork.Title = Core.Resources.AppStrings.wifi_other;
            set.Bind(otherNetwork).For(otherNetwork.ClickEvent()).To(vm => vm.OtherNetworkClicked);
            // When Wi-Fi is off, the other-network entry stops taking clicks, fades to 0.6 alpha
            // instead of 1, and is hidden through the shared converter.
            set.Bind(otherNetwork).For(v => v.Clickable).To(vm => vm.IsWifiOn);
            set.Bind(otherNetwork).For(v => v.Alpha).To(vm => vm.IsWifiOn).WithConversion(new BoolToFloatValueConverter(1, 0.6f));
            set.Bind(otherNetwork).For(v => v.Visibility).To(vm => vm.IsWifiOn).WithConversion(conv);

            // Network list - wifi Selector
            lv = this.FindViewById<MvxListView>(Resource.Id.settings_item_container);

            set.Bind(lv).For(v => v.ItemsSource).To(vm => vm.WifiNetworks);
            set.Bind(lv).For(lv.ItemClickEvent()).To(vm => vm.SelectWifiNetwork);
            // The network list hides whenever Wi-Fi is off, like the other Wi-Fi-dependent
            // sections.
            set.Bind(lv).For(v => v.Visibility).To(vm => vm.IsWifiOn).WithConversion(conv);

            // Loading indicator
            loadingIndicator = this.FindViewById<BlockedLoadingView>(Resource.Id.loadingIndicator);
            // When IsStrengthMirror is true, the loading overlay gets the black and black_txt
            // colour resources before its visibility binding is set.
            if (IsStrengthMirror)
            {
                loadingIndicator.BackgroundColor = Resource.Color.black;
                loadingIndicator.TextColor = Resource.Color.black_txt;
            }
            // Bound by property name; it shows while IsLoadingIndicatorVisible is true.
            set.Bind(this.loadingIndicator).For("Visibility").To(vm => vm.IsLoadingIndicatorVisible).WithConversion(conv);

            // Error message
            set.Bind(this).For("Message").To<SettingsWifiViewModel>(vm => vm.ErrorMsg);

            set.Apply();
            // Assigned after Apply, with the activity's binding context, so that list rows are
            // made by the custom item class.
            lv.Adapter = new WifiDialogViewAdapter(this, this.BindingContext as IMvxAndroidBindingContext);
        }

        /// <summary>
        /// Runs the base cleanup first, then disposes each kept widget and sets its field to null.
        /// Null-conditional calls let this run even if SetupView never filled a field.
        /// </summary>
        protected override void CleanUp()
        {
            base.CleanUp();

            currentWifi?.Dispose();
            currentWifi = null;

            loadingIndicator?.Dispose();
            loadingIndicator = null;

            lv?.Dispose();
            lv = null;

            otherNetwork?.Dispose();
            otherNetwork = null;

            selectItem?.Dispose();
            selectItem = null;

            wifiOnSwitch?.Dispose();
            wifiOnSwitch = null;
        }

        private void ForgetCurrentNetwork(object sender, EventArgs e)
        {
            // Runs the forget command with no parameter, whatever view or event raised the long
            // press.
            this.ViewModel.ForgetCurrentNetwork.Execute(null);
        }
        #endregion
    }
}
