/*
 * Shows a password reset confirmation dialog that the user cannot cancel, optionally inflated
 * under a theme chosen for this fragment. OnCreateView asks a registered theme service for a
 * style. If it gets one, it wraps the inflater in that style before the base builds the view.
 * SetBindings then wires the title, message, close and confirm buttons to the view model. The base
 * Title and Description overrides return empty strings.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Android.Services.Theme;
using Wolf.Core.Services.Theming;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Views.Dialogs
{
    public class PasswordResetDialogView : BaseDialogConfirmationView<PasswordResetDialogViewModel>
    {
        /// <summary>
        /// Holds the themed context built in OnCreateView; it stays null when no style is found.
        /// </summary>
        private ContextWrapper contextThemeWrapper;
        private TypefaceButton closeButton;

        protected override string Description => string.Empty;

        protected override int LayoutId => Resource.Layout.view_password_reset;

        protected override string Title => string.Empty;

        protected string Subtitle => string.Empty;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            int? style = null;

            // If no theme service is registered, style stays null and the default inflater is
            // used.
            if (Mvx.TryResolve(out IAndroidThemeService themeService))
            {
                style = themeService.GetStyleForFragment(this);
            }

            // The window background is set on both paths, before the style check, so the unthemed
            // dialog gets it too.
            Dialog.Window?.SetBackgroundDrawableResource(Resource.Color.clear);
            if (!style.HasValue)
            {
                return base.OnCreateView(inflater, container, savedInstanceState);
            }

            contextThemeWrapper = new ContextThemeWrapper(Activity, style.Value);
            // CloneInContext returns a new inflater that resolves attributes from the themed
            // context, so the layout inflates with that style and the original inflater is left
            // unchanged.
            LayoutInflater localInflater = inflater.CloneInContext(contextThemeWrapper);
            return base.OnCreateView(localInflater, container, savedInstanceState);
        }

        protected override void SetBindings(View view)
        {
            closeButton = view.FindViewById<TypefaceButton>(Resource.Id.close_type_face_button);
            // Setting Cancelable to false stops back presses and outside taps from closing the
            // dialog.
            Cancelable = false;
            var bindingSet = this.CreateBindingSet<PasswordResetDialogView, PasswordResetDialogViewModel>();
            bindingSet.Bind(TitleView).For(v => v.Text).To(vm => vm.TitleText);
            bindingSet.Bind(DescriptionView).For(v => v.Text).To(vm => vm.MessageText);
            bindingSet.Bind(closeButton).For(v => v.Text).To(vm => vm.CancelButtonText);
            bindingSet.Bind(closeButton).For(MvxBindingHelpers.ClickEvent(CancelBtn)).To(vm => vm.CloseViewModel);
            bindingSet.Bind(OkBtn).For(v => v.Text).To(vm => vm.ConfirmButtonText);
            // The OK button shows ConfirmButtonText, and tapping it runs Confirm.
            bindingSet.Bind(OkBtn).For(MvxBindingHelpers.ClickEvent(OkBtn)).To(vm => vm.Confirm);
            bindingSet.Apply();
        }
    }
}
