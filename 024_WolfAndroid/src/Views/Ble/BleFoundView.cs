/*
 * Shows a dialog whose list is bound to the view model's Devices and passes a tapped device to the
 * view model's HandleConnection command. LoadViewModel gives the view model close-permitted
 * initialization data and registers the fragment with a ShireActivity host. ApplyBindings then
 * wires texts, buttons and the list once, and installs the nested adapter. That adapter builds
 * every row as a BleFoundListItem whose DataContext is its device, which is what OnItemClick casts
 * back to. CleanUp releases the list and adapter, and the adapter disposes each row view it
 * created.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Plugins.Visibility;
using Shire.Android.Controls;
using Shire.Android.ShireMvx;
using Shire.Core.ShireMvx;
using System.Collections.Generic;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Ble;

namespace Wolf.Android.Views.Ble
{
    public class BleFoundView
        : BaseBleView<BleFoundViewModel>, AdapterView.IOnItemClickListener
    {
        private MvxListView list;
        private BleFoundListViewAdapter adapter;
        /// <summary>
        /// Tablets get their own layout; the same flag also picks the row layout in the adapter.
        /// </summary>
        protected override int LayoutId => IsTablet ? Resource.Layout.ble_found_view_tablet : Resource.Layout.ble_found_view;

        protected override void ApplyBindings(bool canClose)
        {
            // Guard so a second call does not stack duplicate bindings or swap in a new adapter
            // over the current one.
            if (bindingsApplied)
            {
                return;
            }
            bindingsApplied = true;
            // Back press or an outside touch cannot dismiss the dialog, so the back button bound
            // to Dismiss is the way to close it.
            Cancelable = false;
            var backButton = View.FindViewById<ImageButton>(Resource.Id.CancelButtonLayout);
            var message = View.FindViewById<FenrevioTextView>(Resource.Id.TroubleShootingText);
            message.Text = AppStrings.ble_dialog_tip_subtitle_description;
            var infoImage = View.FindViewById<ImageView>(Resource.Id.BleInfoImageView);
            list = View.FindViewById<MvxListView>(Resource.Id.DevicesList);
            var bindingSet = this.CreateBindingSet<BleFoundView, BleFoundViewModel>();
            // The click is wired only when canClose is true, while the button's visibility follows
            // vm.CanClose on its own.
            if (canClose)
            {
                bindingSet.Bind(backButton).For(MvxBindingHelpers.ClickEvent(backButton)).To(vm => vm.Dismiss);
            }
            bindingSet.Bind(backButton).For(v => v.Visibility).To(vm => vm.CanClose).WithConversion(new MvxVisibilityValueConverter());
            bindingSet.Bind(list).For(x => x.ItemsSource).To(x => x.Devices);
            bindingSet.Bind(message).For(MvxBindingHelpers.ClickEvent(message)).To(x => x.ViewMoreHelpTips);
            bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.PairDeviceLabelText)).For(x => x.Text).To(vm => vm.TitleText).OneWay();
            bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.HeartRateMonitorDescriptionText)).For(x => x.Text).To(vm => vm.DescText).OneWay();
            bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.TroubleShootingText)).For(x => x.Text).To(vm => vm.TipTitleText).OneWay();
            bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.BeSureTheDeviceText)).For(x => x.Text).To(vm => vm.BeSureText).OneWay();
            bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.HeartRateMonitorFoundDevicesList)).For(x => x.Text).To(vm => vm.PowerOnText).OneWay();
            bindingSet.Bind(View.FindViewById<FenrevioTextView>(Resource.Id.DontSeeYourDeviceTapBleInfoList)).For(x => x.Text).To(vm => vm.BleOnText).OneWay();
            bindingSet.Bind(infoImage).For(MvxBindingHelpers.ClickEvent(infoImage)).To(vm => vm.ShowBleInfoDialog);
            // The scroll view of points is shown only when the view model reports a tablet.
            bindingSet.Bind(View.FindViewById(Resource.Id.PointsScrollView)).For(v => v.Visibility).To(vm => vm.IsTablet).WithConversion(new MvxVisibilityValueConverter());
            bindingSet.Apply();

            // The fragment is the click listener, and the adapter takes the Activity and this
            // binding context so its rows bind in the same context.
            list.OnItemClickListener = this;
            adapter = new BleFoundListViewAdapter(Activity, BindingContext as IMvxAndroidBindingContext, ViewModel.IsTablet);
            list.Adapter = adapter;
        }

        /// <summary>
        /// The adapter is detached before the list is disposed, and both fields are set to null so
        /// a repeated call does nothing.
        /// </summary>
        protected override void CleanUp()
        {
            if (list != null)
            {
                list.Adapter = null;
                list.Dispose();
                list = null;
            }
            if (adapter != null)
            {
                adapter.Dispose();
                adapter = null;
            }
        }

        protected override BleFoundViewModel LoadViewModel()
        {
            var vm = base.LoadViewModel();
            // Overwrites any ArbitraryData the base load set, so this dialog always starts with
            // CanClose true.
            vm.ArbitraryData = new BleDialogInitializationData { CanClose = true };
            if (Activity is ShireActivity activity)
            {
                // Registers under the view model's type, so the host activity can find this
                // fragment by that type.
                activity.RegisterDialogFragment(vm.GetType(), this);
            }
            return vm;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Safe only because the adapter below creates every row as a BleFoundListItem with the
            // device as its DataContext.
            var item = (BleFoundListItem)view;
            var device = (Pelrenia.Core.Ble.Connection.IBleDevice)item.DataContext;
            ViewModel.HandleConnection.Execute(device);
        }

        public class BleFoundListViewAdapter : MvxListViewAdapter<Pelrenia.Core.Ble.Connection.IBleDevice>
        {
            private readonly bool isTablet;
            /// <summary>
            /// Keeps every row view this adapter creates so Dispose can release them.
            /// </summary>
            private readonly List<IMvxListItemView> items = new List<IMvxListItemView>();

            /// <summary>
            /// Constructor the Android runtime uses to wrap an existing Java-side instance.
            /// </summary>
            public BleFoundListViewAdapter(System.IntPtr javaRef, global::Android.Runtime.JniHandleOwnership transfer)
                : base(javaRef, transfer) { }

            public BleFoundListViewAdapter(global::Android.Content.Context context, IMvxAndroidBindingContext bindingContext, bool isTablet)
                : base(context, bindingContext, isTablet ? Resource.Layout.ble_found_device_list_item_tablet : Resource.Layout.ble_found_device_list_item)
            {
                this.isTablet = isTablet;
            }

            protected override IMvxListItemView CreateViewBasedOnInfo(Pelrenia.Core.Ble.Connection.IBleDevice dataContext, int templateId)
            {
                // Each new row is recorded in items, so rows accumulate until the adapter is
                // disposed.
                var view = new BleFoundListItem(Context, isTablet) { DataContext = dataContext };
                items.Add(view);
                return view;
            }

            /// <summary>
            /// On explicit disposal each tracked row that implements IDisposable is disposed and
            /// the list emptied, then the base adapter cleans up.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    if (items != null)
                    {
                        foreach (var page in items)
                        {
                            (page as System.IDisposable)?.Dispose();
                        }
                        items.Clear();
                    }
                }
                base.Dispose(disposing);
            }
        }
    }
}
