/*
 * Shows one discovered BLE device as an Android list row. It inflates a phone or tablet layout and
 * binds an IBleDevice data context to the signal strength, name, pair key and connect-button text
 * through MvvmCross. It also recolors the name and pair key when the device is a mock. The
 * constructor fixes the tablet flag and colors, then Init inflates the views, builds the binding
 * context and registers the bindings with DelayBind. When IsMock changes, the binding sets
 * IsMockDevice, which posts the color change to the UI thread. Dispose clears the bindings after
 * base disposal unless the Java handle is already zero.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.Services;
using Splat;
using System;
using System.Globalization;
using Wolf.Android.Services.Theme;
using Wolf.Core.Converters;

namespace Wolf.Android.Views.Ble
{
    public class BleFoundListItem : RelativeLayout, Controls.MvxBindings.IMvxListItem, IMvxBindingContextOwner, IMvxListItemView
    {
        /// <summary>
        /// Default colors; on tablets with a resolvable theme service the constructor replaces both
        /// with themed values.
        /// </summary>
        private readonly Color realDeviceColor = global::Wolf.Core.Controls.Colors.Named043646.ToNative();

        private readonly Color mockDeviceColor = global::Wolf.Core.Controls.Colors.Named9DB1B7.ToNative();

        private BleDeviceNameConverter deviceNameConverter;

        private global::Wolf.Core.Converters.SignalStrengthValueConverter signalStrengthConverter;

        private DeviceStatePairStringConverter statePairStringConverter;

        private FenrevioTextView titleView;

        private FenrevioTextView pairKeyView;

        /// <summary>
        /// Chooses the inflated layout and whether the signal view is shown; it must be set before
        /// Init reads TemplateId.
        /// </summary>
        private bool isTablet;

        private IMvxBindingContext _bindingContext;
        public IMvxBindingContext BindingContext
        {
            get
            {
                return this._bindingContext;
            }
            set
            {
                this._bindingContext = value;
            }
        }
        public int TemplateId
        {
            get
            {
                if (!this.isTablet)
                {
                    return Resource.Layout.ble_found_list_item;
                }
                return Resource.Layout.ble_found_list_item_tablet;
            }
        }
        /// <summary>
        /// The setter skips an assignment of the same reference, so re-setting the current device
        /// does not push it through the bindings again.
        /// </summary>
        public object DataContext
        {
            get
            {
                return this._bindingContext.DataContext;
            }
            set
            {
                if (this._bindingContext.DataContext == value)
                {
                    return;
                }
                this._bindingContext.DataContext = value;
            }
        }
        private bool _isMockDevice;
        public bool IsMockDevice
        {
            get
            {
                return _isMockDevice;
            }
            // The value is stored first, so the posted action reads the latest flag; if Context is
            // not an Activity, nothing is recolored.
            set
            {
                _isMockDevice = value;
                (Context as global::Android.App.Activity)?.RunOnUiThread(() =>
                {
                    // The null-conditional calls cover a binding update that arrives before Init
                    // has found the views.
                    titleView?.SetTextColor(_isMockDevice ? mockDeviceColor : realDeviceColor);
                    pairKeyView?.SetTextColor(_isMockDevice ? mockDeviceColor : realDeviceColor);
                });
            }
        }

        /// <summary>
        /// Runtime wrapper constructor; it does not call Init, so the views, converters and binding
        /// context stay unset.
        /// </summary>
        public BleFoundListItem(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public BleFoundListItem(Context context, bool isTablet) : base(context)
        {
            this.isTablet = isTablet;
            // Phones, or tablets without a registered theme service, keep the default named colors
            // and the plain context.
            if (isTablet && Mvx.TryResolve<IAndroidThemeService>(out IAndroidThemeService themeSvc))
            {
                int styleId = themeSvc.GetStyleForView(this).Value;
                Context styledContext = new ContextThemeWrapper(context, styleId);
                var ta = styledContext.ObtainStyledAttributes(Resource.Styleable.BleFoundListItem);
                // Falls back to common dark gray when the theme does not define the attribute.
                realDeviceColor = ta.GetColor(Resource.Styleable.BleFoundListItem_realDeviceColor, base.Context.GetColorCompat(Resource.Color.common_dark_gray));
                mockDeviceColor = ta.GetColor(Resource.Styleable.BleFoundListItem_mockDeviceColor, base.Context.GetColorCompat(Resource.Color.common_dark_gray));
                // Passing the styled context means the inflated tablet layout also takes on the
                // theme.
                Init(styledContext);
            }
            else
            {
                Init(context);
            }
        }

        private void Init(Context context)
        {
            // If the service is not registered, the variable is left null and is still handed to
            // the name converter.
            Mvx.TryResolve<IBleDeviceSupplementaryDataService>(out var iBleDeviceSupplementaryDataService);
            deviceNameConverter = new BleDeviceNameConverter(iBleDeviceSupplementaryDataService, "");
            signalStrengthConverter = new global::Wolf.Core.Converters.SignalStrengthValueConverter();
            statePairStringConverter = new global::Wolf.Core.Converters.DeviceStatePairStringConverter();
            LayoutInflater.From(context).Inflate(TemplateId, this, true);
            FenrevioTextView signal = FindViewById<FenrevioTextView>(Resource.Id.ble_signal_strength_text_view);
            titleView = FindViewById<FenrevioTextView>(Resource.Id.ble_device_name_text_view);
            pairKeyView = FindViewById<FenrevioTextView>(Resource.Id.ble_device_pair_key_text_view);
            FenrevioTextView connectButton = FindViewById<FenrevioTextView>(Resource.Id.ble_device_connect_button);
            // Built on the view's own Context rather than the styled one, and that Context must
            // implement IMvxLayoutInflaterHolder or the cast throws.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context, null);
            this._bindingContext.DelayBind(delegate
            {
                var set = this.CreateBindingSet<BleFoundListItem, Pelrenia.Core.Ble.Connection.IBleDevice>();
                set.Bind((FenrevioTextView)signal).For((FenrevioTextView x) => x.Text).To((Pelrenia.Core.Ble.Connection.IBleDevice x) => x.StrengthPercentage).WithConversion(this.signalStrengthConverter, null);
                // The visibility follows the fixed isTablet flag rather than the device, so the
                // signal view's visibility is set once when the bindings are applied.
                signal.Visibility = (ViewStates)new VisibilityGoneValueConverter(false)
                    .Convert(this.isTablet, typeof(ViewStates), null, CultureInfo.CurrentUICulture);
                // Binds the whole device object rather than one property, so the name converter
                // can see every field it needs.
                set.Bind((FenrevioTextView)titleView).For((FenrevioTextView x) => x.Text).To((Pelrenia.Core.Ble.Connection.IBleDevice x) => x)
                    .WithConversion(this.deviceNameConverter, null);
                set.Bind((FenrevioTextView)this.pairKeyView).For((FenrevioTextView x) => x.Text).To((Pelrenia.Core.Ble.Connection.IBleDevice x) => x.PairKey);
                set.Bind((FenrevioTextView)connectButton).For((FenrevioTextView x) => x.Text).To((Pelrenia.Core.Ble.Connection.IBleDevice x) => x.State)
                    .WithConversion(this.statePairStringConverter, null);
                // Routes the device's IsMock into the IsMockDevice setter, which applies the mock
                // or real color.
                set.Bind(this).For(v => v.IsMockDevice).To(x => x.IsMock);
                set.Apply();
            });
        }

        protected override void Dispose(bool disposing)
        {
            // A zero handle means the Java peer is already gone, so both base disposal and binding
            // cleanup are skipped.
            if (Handle == IntPtr.Zero)
            {
                return;
            }
            base.Dispose(disposing);
            this._bindingContext?.ClearAllBindings();
        }
    }
}
