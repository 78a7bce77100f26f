/*
 * Shows the Bluetooth device picker screen as two bound recycler lists, one for devices and one
 * for other entries. PickerUtils sets up both lists and adds their bindings to a single binding
 * set, which is applied once. CleanUp releases both lists again.
 */
using MvvmCross.Binding;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Android.Views;

namespace Wolf.Android.Views.BluetoothDevicePicker.Picker
{
    public class PickerFragment<TViewModel> : BaseFragment<TViewModel> where TViewModel : PickerViewModel
    {
        private MvxRecyclerView deviceList;
        private MvxRecyclerView otherList;

        protected override int LayoutId => Resource.Layout.fragment_bluetooth_picker;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var set = this.CreateBindingSet<PickerFragment<TViewModel>, PickerViewModel>();
            deviceList = PickerUtils.InitDevices<PickerFragment<TViewModel>, PickerViewModel>(view, ViewModel, Activity, BindingContext as IMvxAndroidBindingContext, set);
            otherList = PickerUtils.InitOthers<PickerFragment<TViewModel>, PickerViewModel>(view, ViewModel, Activity, BindingContext as IMvxAndroidBindingContext, set);
            // Apply comes only after both Init calls have added their bindings to the set, so the
            // bindings for both lists take effect together.
            set.Apply();
        }

        /// <summary>
        /// Each list is passed to PickerUtils.CleanUp before its field is set to null, so the
        /// fragment stops holding the recycler views.
        /// </summary>
        protected override void CleanUp()
        {
            PickerUtils.CleanUp(deviceList);
            deviceList = null;

            PickerUtils.CleanUp(otherList);
            otherList = null;
        }
    }
}
