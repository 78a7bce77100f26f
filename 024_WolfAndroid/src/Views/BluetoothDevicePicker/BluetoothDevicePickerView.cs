using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Controls;
using Wolf.Android.Views.BluetoothDevicePicker.Picker;
using Wolf.Core.ViewModels.BluetoothDevicePicker;
using Wolf.Core.ViewModels.BluetoothDevicePicker.Picker;

namespace Wolf.Android.Views.BluetoothDevicePicker
{
    /// <summary>
    /// The Bluetooth accessories dialog: the devices found and the other accessories, as the picker
    /// lists them (PickerUtils), with its title and instructions.
    /// </summary>
    public class BluetoothDevicePickerView : BaseDialogFragment<BluetoothDevicePickerViewModel>
    {
        private MvxRecyclerView deviceList;
        private MvxRecyclerView otherList;

        protected override int LayoutId => Resource.Layout.fragment_bluetooth_picker;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var title = view.FindViewById<TextView>(Resource.Id.title);
            if (title != null)
                title.Text = ViewModel.HeaderText;
            var instructions = view.FindViewById<TextView>(Resource.Id.instructions);
            if (instructions != null)
                instructions.Text = ViewModel.InstructionsText;

            // Both lists add their bindings to the one set, which is applied after both.
            var set = this.CreateBindingSet<BluetoothDevicePickerView, PickerViewModel>();
            deviceList = PickerUtils.InitDevices<BluetoothDevicePickerView, PickerViewModel>(view, ViewModel, Activity, BindingContext as IMvxAndroidBindingContext, set);
            otherList = PickerUtils.InitOthers<BluetoothDevicePickerView, PickerViewModel>(view, ViewModel, Activity, BindingContext as IMvxAndroidBindingContext, set);
            // The troubleshooting text is HTML; its tap opens the troubleshooting dialog.
            var troubleshootingButton = view.FindViewById<TextView>(Resource.Id.troubleshooting_button);
            troubleshootingButton.TextFormatted = Html.FromHtml(ViewModel.TroubleshootingText);
            set.Bind(troubleshootingButton).For(troubleshootingButton.ClickEvent()).To<BluetoothDevicePickerViewModel>(vm => vm.TroubleshootingButtonTapped);
            set.Apply();
        }

        protected override void CleanUp()
        {
            PickerUtils.CleanUp(deviceList);
            deviceList = null;

            PickerUtils.CleanUp(otherList);
            otherList = null;
        }
    }
}
