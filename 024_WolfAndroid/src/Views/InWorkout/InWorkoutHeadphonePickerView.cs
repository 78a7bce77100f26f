/*
 * Shows the in-workout headphone picker as a frameless dialog that leaves the screen behind it
 * undimmed. Tapping the background closes it and the back button calls the view model's back
 * command. The headphone list is built and torn down by HeadphonePickerUtils. Under the headless
 * bike theme the back button shows an X icon and no troubleshooting link is set up; otherwise the
 * link shows HTML text and opens troubleshooting.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Android.Views.InWorkout.HeadphonePicker;
using Wolf.Core.ViewModels.InWorkout;

namespace Wolf.Android.Views.InWorkout
{
    [Platform(PlatformAttribute.FormFactorType.All, typeof(InWorkoutHeadphonePickerViewModel))]
    public class InWorkoutHeadphonePickerView : BaseDialogFragment<InWorkoutHeadphonePickerViewModel>
    {
        MvxRecyclerView headphoneList;
        ImageButton backButton;
        TextView troubleshootingButton;

        protected override int LayoutId => Resource.Layout.frag_in_workout_headphone_picker;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var window = Dialog.Window;
            // Clearing the dim flag keeps the workout screen behind the dialog at full brightness.
            window.ClearFlags(WindowManagerFlags.DimBehind);

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The dialog style must be set before the dialog is created, which is why this happens
            // in OnCreate.
            SetStyle(StyleNoFrame, Resource.Style.iF_MvxDialog);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var set = this.CreateBindingSet<InWorkoutHeadphonePickerView, InWorkoutHeadphonePickerViewModel>();
            // A tap anywhere on the root view closes the picker.
            set.Bind(view).For(view.ClickEvent()).To(vm => vm.CloseViewModel);

            backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            set.Bind(backButton).For(backButton.ClickEvent()).To(vm => vm.BackButtonTapped);

            // The helper adds the list bindings to the same set, so one Apply below activates all
            // of them.
            headphoneList = HeadphonePickerUtils.Init(
                view,
                ViewModel,
                Activity,
                BindingContext as MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext,
                set,
                UseHeadlessBikeTheme);

            if (UseHeadlessBikeTheme)
            {
                backButton.SetImageDrawable(ContextCompat.GetDrawable(Activity, Resource.Drawable.ic_x));
            }

            if (!UseHeadlessBikeTheme)
            {
                // Looked up only outside the headless theme, so troubleshootingButton stays null
                // in that theme.
                troubleshootingButton = view.FindViewById<TextView>(Resource.Id.troubleshooting_button);
                troubleshootingButton.TextFormatted = Html.FromHtml(ViewModel.TroubleshootingText);
                set.Bind(troubleshootingButton).For(troubleshootingButton.ClickEvent()).To(vm => vm.TroubleshootingButtonTapped);
            }
            set.Apply();
        }

        protected override void CleanUp()
        {
            HeadphonePickerUtils.CleanUp(headphoneList);
            // Cleared so the released list is not used again.
            headphoneList = null;

            backButton = backButton.DisposeSafe();
            troubleshootingButton = troubleshootingButton.DisposeSafe();
        }
    }
}
