/*
 * Binds one row of the Bluetooth device picker to its item view model and supplies the two
 * theme-dependent converters the row uses. The constructor finds the name label, status label,
 * separator and icon in the inflated row. SetupBindings then drives these views from the model's
 * Name, State and Icon values. Dispose clears those bindings and releases the views. Both
 * converters turn a PickerIconType into an Android resource id chosen by the theme.
 */
using System;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Core.Converters;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker.Model;
using Wolf.Android;
using Android.Widget;
using Splat;
using Android.App;
using MvvmCross.Platform.Converters;
using System.Globalization;
using fenreVio.Extensions.Android;
using static Android.Views.View;
using MvvmCross.Binding.BindingContext;

namespace Wolf.Android.Views.BluetoothDevicePicker.Picker
{
    public class PickerItemView : BaseMvxRecyclerViewHolder<PickerItemView, BasePickerItemViewModel>
    {
        /// <summary>
        /// The theme is fixed when the holder is created. It is passed to both icon converters, so
        /// a theme change does not affect existing rows.
        /// </summary>
        private readonly Theme appTheme;

        /// <summary>
        /// The row view is kept only so that Dispose can release it with the child views.
        /// </summary>
        private View itemView;
        private FenrevioTextView nameView;
        private FenrevioTextView stateView;
        private View selectedDeviceSeparator;
        private BasicImageView pickerItemIcon;

        public PickerItemView(View itemView, IMvxAndroidBindingContext context, Theme appTheme) : base(itemView, context)
        {
            this.itemView = itemView;
            this.appTheme = appTheme;

            nameView = itemView.FindViewById<FenrevioTextView>(Resource.Id.device_name);
            stateView = itemView.FindViewById<FenrevioTextView>(Resource.Id.device_status);
            selectedDeviceSeparator = itemView.FindViewById<View>(Resource.Id.selected_device_separator);
            pickerItemIcon = itemView.FindViewById<BasicImageView>(Resource.Id.picker_item_icon);
        }

        /// <summary>
        /// Icon drives three targets: the text colour of both labels and the icon image. State
        /// drives the status text, the status font family and the separator visibility. One colour
        /// converter instance serves both colour bindings.
        /// </summary>
        protected override void SetupBindings(MvxFluentBindingDescriptionSet<PickerItemView, BasePickerItemViewModel> bindingSet)
        {
            var pickerIconTypeConverter = new PickerIconTypeColorConverter(appTheme);
            var stateConverter = new DeviceStateResourceConverter(2131296265, 2131296261);

            bindingSet.Bind(nameView).For(x => x.Text).To(vm => vm.Name);
            // Targets given by string name, such as TextColor and FontFamily, are resolved when
            // the bindings are created. A misspelt name therefore fails at run time, not at
            // compile time.
            bindingSet.Bind(nameView).For("TextColor").To(vm => vm.Icon).WithConversion(pickerIconTypeConverter, null);
            bindingSet.Bind(stateView).For(x => x.Text).To(vm => vm.State).WithConversion(new DeviceStatePairStringConverter(), null);
            bindingSet.Bind(stateView).For("TextColor").To(vm => vm.Icon).WithConversion(pickerIconTypeConverter, null);
            bindingSet.Bind(stateView).For("FontFamily").To(vm => vm.State).WithConversion(stateConverter, null);
            bindingSet.Bind(pickerItemIcon).For("ImageViewFromResource").To(vm => vm.Icon).WithConversion(new PickerIconTypeConverter(appTheme), null);
            bindingSet.Bind(selectedDeviceSeparator).For(x => x.Visibility).To(vm => vm.State).WithConversion(new DeviceStateVisibilityConverter(), null);
        }

        /// <summary>
        /// Bindings are cleared before the view fields are released. This happens only when
        /// disposing is true, so the finalizer path leaves these fields alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                BindingContext?.ClearAllBindings();

                nameView = nameView?.DisposeSafe();
                stateView = stateView?.DisposeSafe();
                itemView = itemView?.DisposeSafe();
                selectedDeviceSeparator = selectedDeviceSeparator?.DisposeSafe();
                pickerItemIcon = pickerItemIcon?.DisposeSafe();
            }
        }
    }

    /// <summary>
    /// Maps an icon type to a drawable resource id. Every theme other than Light gets the dark
    /// drawable. For example, Mobile with Theme.DarkPower returns icon_mobile, and with Theme.Light
    /// it returns icon_mobile_light. Any enum value not listed throws.
    /// </summary>
    internal class PickerIconTypeConverter : MvxValueConverter<PickerIconType, int>
    {
        private readonly Theme appTheme;

        public PickerIconTypeConverter(Theme appTheme)
        {
            this.appTheme = appTheme;
        }

        protected override int Convert(PickerIconType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case PickerIconType.DeviceUnknown:
                    return appTheme != Theme.Light ? Resource.Drawable.icon_my_device : Resource.Drawable.icon_my_device_light;
                case PickerIconType.LastDeviceUnknown:
                    return appTheme != Theme.Light ? Resource.Drawable.icon_my_device_unavailable : Resource.Drawable.icon_my_device_unavaliable_light;
                case PickerIconType.Device:
                    return appTheme != Theme.Light ? Resource.Drawable.icon_bike_basic : Resource.Drawable.icon_bike_basic_light;
                case PickerIconType.Mobile:
                    return appTheme != Theme.Light ? Resource.Drawable.icon_mobile : Resource.Drawable.icon_mobile_light;
                case PickerIconType.Other:
                    return appTheme != Theme.Light ? Resource.Drawable.icon_layers : Resource.Drawable.icon_layers_light;
                case PickerIconType.OtherDeviceUnknown:
                    return appTheme != Theme.Light ? Resource.Drawable.icon_bluetooth : Resource.Drawable.icon_bluetooth_light;
                default:
                    throw new Exception($"Unknown value={value} to convert to a drawable resource within {nameof(PickerIconTypeConverter)} class.");
            }
        }
    }

    /// <summary>
    /// Maps an icon type to a text colour resource id. Light and DarkPower both use the light
    /// palette; every other theme uses the dark palette. The types come in three pairs: Device and
    /// DeviceUnknown get the strongest colour, then Mobile and LastDeviceUnknown, then Other and
    /// OtherDeviceUnknown. For example, Mobile with DarkPower gives ace_text_code_light_neutral.
    /// Any other value throws.
    /// </summary>
    internal class PickerIconTypeColorConverter : MvxValueConverter<PickerIconType, int>
    {
        private readonly Theme appTheme;

        public PickerIconTypeColorConverter(Theme appTheme)
        {
            this.appTheme = appTheme;
        }

        protected override int Convert(PickerIconType value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case PickerIconType.Device:
                case PickerIconType.DeviceUnknown:
                    return appTheme != Theme.Light && appTheme != Theme.DarkPower ? Resource.Color.ace_text_code_dark_neutral : Resource.Color.ace_text_code_light_brand_primary;
                case PickerIconType.Mobile:
                case PickerIconType.LastDeviceUnknown:
                    return appTheme != Theme.Light && appTheme != Theme.DarkPower ? Resource.Color.ace_text_code_dark_neutral_low : Resource.Color.ace_text_code_light_neutral;
                case PickerIconType.Other:
                case PickerIconType.OtherDeviceUnknown:
                    return appTheme != Theme.Light && appTheme != Theme.DarkPower ? Resource.Color.ace_text_code_dark_neutral_weak : Resource.Color.ace_text_code_light_neutral_low;
                default:
                    throw new Exception($"Unknown value={value} to convert to a drawable resource within {nameof(PickerIconTypeColorConverter)} class.");
            }
        }
    }
}
