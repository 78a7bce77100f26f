/*
 * Shows a generic prompt dialog with a title, a label, a single text input and Confirm and Cancel
 * buttons. All of these are bound to the view model in one binding set. The entered text flows
 * two-way into FieldInput, and the buttons run the view model's Confirm and Cancel commands.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Core.Interfaces;
using Wolf.Android.Controls;
using Wolf.Core.Source.ViewModels.Dialogs;

namespace Wolf.Android.Views.Dialogs
{
    public class PromptForInputDialogView : BaseDialogFragment<PromptForInputDialogViewModel>, IShowMessage, IMvxBindingContextOwner
    {
        protected override int LayoutId
        {
            get
            {
                return Resource.Layout.PromptForInputDialogView;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Views are looked up as locals and not stored in fields, so this class keeps no view
            // references that would need releasing later.
            var title = view.FindViewById<FenrevioTextView>(Resource.Id.title);
            var label = view.FindViewById<FenrevioTextView>(Resource.Id.label);
            var cancel = view.FindViewById<TypefaceButton>(Resource.Id.cancelBtn);
            var confirm = view.FindViewById<TypefaceButton>(Resource.Id.confirmBtn);
            var inputLayout = view.FindViewById<TextInputLayout>(Resource.Id.inputLayout);

            var bindings = this.CreateBindingSet<PromptForInputDialogView, PromptForInputDialogViewModel>();

            bindings.Bind(title).For(x => x.Text).To(vm => vm.TitleText);
            bindings.Bind(label).For(x => x.Text).To(vm => vm.LabelText);
            bindings.Bind(confirm).For(x => x.Text).To(vm => vm.ConfirmButtonText);
            bindings.Bind(confirm).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(confirm)).To(vm => vm.Confirm);
            bindings.Bind(cancel).For(x => x.Text).To(vm => vm.CancelButtonText);
            bindings.Bind(cancel).For(Shire.Android.Controls.MvxBindingHelpers.ClickEvent(cancel)).To(vm => vm.Cancel);

            // Binds the EditText inside the TextInputLayout rather than the layout itself. The
            // binding is two-way, so typed text reaches FieldInput and view-model changes show in
            // the field.
            bindings.Bind(inputLayout.EditText).For(x => x.Text).To(vm => vm.FieldInput).TwoWay();

            bindings.Apply();
        }
    }
}
