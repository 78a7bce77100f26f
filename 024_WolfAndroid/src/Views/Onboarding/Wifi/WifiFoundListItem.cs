/*
 * One row of the found-networks list, showing a network's name and a signal icon. The row inflates
 * its template into itself and creates a binding context from the host Context, which must
 * implement IMvxLayoutInflaterHolder or the cast throws. The bindings are declared with DelayBind,
 * so they are made once a WifiNetworkInfo is set as DataContext. Reused rows just receive a new
 * DataContext.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

using Shire.Android.Controls;
using Shire.Core.Wifi;

using Wolf.Android.Controls.MvxBindings;
using Wolf.Android.Converters;

namespace Wolf.Android.Views.Onboarding.Wifi
{
    public class WifiFoundListItem : RelativeLayout, IMvxListItem
    {
        private IMvxBindingContext _bindingContext;

        public IMvxBindingContext BindingContext
        {
            get => _bindingContext;
            set => _bindingContext = value;
        }
        public int TemplateId => Resource.Layout.list_item_found_networks;

        public object DataContext
        {
            get => _bindingContext.DataContext;
            set
            {
                // Reassigning the same item is skipped, so bindings are not refreshed for no
                // change.
                if (_bindingContext.DataContext == value) return;
                _bindingContext.DataContext = value;
            }
        }

        /// <summary>
        /// The runtime uses this to wrap an existing Java object; it skips Init, so no template or
        /// binding context is set up here.
        /// </summary>
        public WifiFoundListItem(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        public WifiFoundListItem(Context context)
            : base(context)
        {
            Init(context);
        }

        private void Init(Context context)
        {
            LayoutInflater.From(context).Inflate(TemplateId, this, true);

            var ssid = FindViewById<FenrevioTextView>(Resource.Id.found_network_text);
            var level = FindViewById<BasicImageView>(Resource.Id.wifi_level_image);

            // The host Context serves both as the Android context and, through the cast, as the
            // layout-inflater holder.
            _bindingContext = new MvxAndroidBindingContext(Context, (IMvxLayoutInflaterHolder)Context);

            // The bindings are created when a DataContext is first assigned, not here.
            _bindingContext.DelayBind(() =>
            {
                var set = this.CreateBindingSet<WifiFoundListItem, WifiNetworkInfo>();
                set.Bind(ssid).For(x => x.Text).To(x => x.Ssid);

                var wifiIconConverter = new WifiIconConverter();
                // No converter parameter: the converter reads Auth from the bound network itself, so
                // a row reused for a network with other auth shows that network's lock icon.
                set.Bind(level).For(x => x.ResourceId).To(x => x).WithConversion(wifiIconConverter, null);

                set.Apply();
            });
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Bindings are cleared after the base dispose, and only if a context exists.
            _bindingContext?.ClearAllBindings();
        }
    }
}
