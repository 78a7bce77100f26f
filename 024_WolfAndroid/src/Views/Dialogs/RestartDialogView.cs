/*
 * Shows a dialog that cannot be dismissed, with a fixed fatal-error title and a message bound to
 * the view model's DisplayMessage.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Views.Dialogs
{
    public class RestartDialogView : BaseDialogFragment<RestartDialogViewModel>
    {
        protected override int LayoutId
        {
            get
            {
                return Resource.Layout.RestartDialogView;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The title is set once from a string resource and is not bound, so later view-model
            // changes never alter it.
            view.FindViewById<FenrevioTextView>(Resource.Id.title).Text = AppStrings.machine_fatal_error_title;

            var textView1 = view.FindViewById<FenrevioTextView>(Resource.Id.textView1);

            var bindings = this.CreateBindingSet<RestartDialogView, RestartDialogViewModel>();

            bindings.Bind(textView1).For(x => x.Text).To(vm => vm.DisplayMessage);

            bindings.Apply();
        }

        public override void OnResume()
        {
            // Turned off on every resume, so the back key cannot close the dialog.
            Dialog.SetCancelable(false);
            base.OnResume();
        }

        /// <summary>
        /// Left empty because this view stores no fields that would need disposing.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
