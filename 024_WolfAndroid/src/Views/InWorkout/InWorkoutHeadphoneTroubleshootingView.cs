/*
 * Shows headphone troubleshooting help as a frameless dialog without dimming the screen behind it.
 * The title is set as plain text, while the four section texts are view model strings rendered as
 * HTML. Tapping the background or the back button calls the view model's Dismiss command.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Wolf.Core.ViewModels.InWorkout;

namespace Wolf.Android.Views.InWorkout
{
    [Platform(PlatformAttribute.FormFactorType.All, typeof(InWorkoutHeadphoneTroubleshootingViewModel))]
    public class InWorkoutHeadphoneTroubleshootingView : BaseDialogFragment<InWorkoutHeadphoneTroubleshootingViewModel>
    {
        ImageButton backButton;

        protected override int LayoutId => Resource.Layout.frag_in_workout_headphone_troubleshooting;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var window = Dialog.Window;
            // Dimming is turned off so the screen behind the dialog stays at full brightness.
            window.ClearFlags(WindowManagerFlags.DimBehind);

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // SetStyle has to come before the dialog is created, so it is called in OnCreate.
            SetStyle(StyleNoFrame, Resource.Style.iF_MvxDialog);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Local helper that finds a text view and fills it with HTML parsed from the given
            // string; the returned view is not used by the callers below.
            TextView SetTextFormatted(int textViewId, string html)
            {
                var textView = view.FindViewById<TextView>(textViewId);
#pragma warning disable CS0618
                textView.TextFormatted = Html.FromHtml(html);
#pragma warning restore CS0618
                return textView;
            }

            view.FindViewById<TextView>(Resource.Id.title).Text = ViewModel.Title;
            SetTextFormatted(Resource.Id.general_title, ViewModel.GeneralTitle);
            SetTextFormatted(Resource.Id.general_text, ViewModel.GeneralText);
            SetTextFormatted(Resource.Id.apple_title, ViewModel.AppleTitle);
            SetTextFormatted(Resource.Id.apple_text, ViewModel.AppleText);

            var set = this.CreateBindingSet<InWorkoutHeadphoneTroubleshootingView, InWorkoutHeadphoneTroubleshootingViewModel>();
            // Both the background and the back button run the same Dismiss command.
            set.Bind(view).For(view.ClickEvent()).To(vm => vm.Dismiss);
            backButton = view.FindViewById<ImageButton>(Resource.Id.backButton);
            set.Bind(backButton).For(backButton.ClickEvent()).To(vm => vm.Dismiss);
            set.Apply();
        }

        protected override void CleanUp()
        {
            backButton = backButton.DisposeSafe();
        }
    }
}
