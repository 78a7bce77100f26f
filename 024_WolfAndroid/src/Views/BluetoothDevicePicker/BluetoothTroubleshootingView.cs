/*
 * Fills the Bluetooth troubleshooting dialog: a plain-text title and four HTML sections taken from
 * the view model. It binds taps on both the root view and the back button to the view model's
 * Dismiss command. CleanUp releases the back button reference that OnViewCreated kept.
 */
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.BluetoothDevicePicker;

namespace Wolf.Android.Views.BluetoothDevicePicker
{
    /// <summary>
    /// Help for Bluetooth accessories that do not connect: the general and the Apple sections (HTML
    /// strings of the view model); the back button or a tap on it closes it.
    /// </summary>
    [Platform(PlatformAttribute.FormFactorType.All, typeof(BluetoothDeviceTroubleshootingViewModel))]
    public class BluetoothTroubleshootingView : BaseDialogFragment<BluetoothDeviceTroubleshootingViewModel>
    {
        ImageButton backButton;

        protected override int LayoutId => Resource.Layout.frag_in_workout_headphone_troubleshooting;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The helper renders an HTML string from the view model into the text view with the
            // given id.
            void SetTextFormatted(int textViewId, string html)
            {
                var textView = view.FindViewById<TextView>(textViewId);
#pragma warning disable CS0618
                textView.TextFormatted = Html.FromHtml(html);
#pragma warning restore CS0618
            }

            // Only the title is set as plain text. Every other section goes through the HTML
            // helper.
            view.FindViewById<TextView>(Resource.Id.title).Text = ViewModel.Title;
            SetTextFormatted(Resource.Id.general_title, ViewModel.GeneralTitle);
            SetTextFormatted(Resource.Id.general_text, ViewModel.GeneralText);
            SetTextFormatted(Resource.Id.apple_title, ViewModel.AppleTitle);
            SetTextFormatted(Resource.Id.apple_text, ViewModel.AppleText);

            var set = this.CreateBindingSet<BluetoothTroubleshootingView, BluetoothDeviceTroubleshootingViewModel>();
            // A tap anywhere on the dialog's root view dismisses it, the same way the back button
            // does.
            set.Bind(view).For(view.ClickEvent()).To(vm => vm.Dismiss);
            backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            set.Bind(backButton).For(backButton.ClickEvent()).To(vm => vm.Dismiss);
            set.Apply();
        }

        protected override void CleanUp()
        {
            // DisposeSafe's result is stored back into the field.
            backButton = backButton.DisposeSafe();
        }
    }
}
