/*
 * Shows the confirmation dialog for leaving retail demo mode and connects it to
 * ExitDemoModeDialogViewModel. OnCreateView may resolve a theme from the theme service and inflate
 * the layout through a themed context. SetBindings then finds the views and colors the title area
 * from that context. It also binds the texts, the checkbox state and both button clicks to the
 * view model. GetTitleLayoutColor depends on the context that OnCreateView stored, and CleanUp
 * releases the held views and context after the base cleanup.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android.Controls;
using Wolf.Android.Services.Theme;
using Wolf.Android.Views.Dialogs;
using Wolf.Core.RetailDemo.ViewModels;
using Wolf.Core.Services.Theming;

namespace Wolf.Android.DemoMode.RetailDemoMode2.Views
{
    public class ExitDemoModeDialogView : BaseDialogConfirmationView<ExitDemoModeDialogViewModel>
    {
        private LinearLayout dialogContentWrapper;
        private LinearLayout titleLayout;
        private ContextWrapper contextThemeWrapper;

        private CheckBox deleteDemoModeCheckBox;
        private FenrevioTextView deleteDemoModeTextView;

        /// <summary>
        /// Empty because the title and description text come from the bindings to TitleView and
        /// DescriptionView in SetBindings.
        /// </summary>
        protected override string Title => string.Empty;
        protected override string Description => string.Empty;

        protected override int LayoutId => Resource.Layout.exit_demo_mode_dialog_view;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Stays null when no theme service is registered or it gives no style, which sends
            // inflation down the unthemed path.
            var theme = default(int?);

            //The wrapper is for the dialog fragment. We need to get it from the themeservice just like we would with a whole fragment, and use the special wrapper 
            //to make it work with a dialog fragment.
            if (Mvx.TryResolve(out IAndroidThemeService themeService))
            {
                theme = themeService.GetStyleForFragment(this);
            }

            // Set before the theme check so both inflation paths get the same window background.
            Dialog.Window?.SetBackgroundDrawableResource(Resource.Drawable.fenreVio_Background);

            if (!theme.HasValue)
            {
                return base.OnCreateView(inflater, container, savedInstanceState);
            }

            // Kept in a field so GetTitleLayoutColor can later read this theme's styled
            // attributes.
            contextThemeWrapper = new ContextThemeWrapper(Activity, theme.Value);

            // Cloning the inflater makes the base layout inflate under the resolved theme instead
            // of the activity's own theme.
            var localInflater = inflater.CloneInContext(contextThemeWrapper);

            return base.OnCreateView(localInflater, container, savedInstanceState);
        }

        protected override void SetBindings(View view)
        {
            titleLayout = view.FindViewById<LinearLayout>(Resource.Id.title_layout);
            dialogContentWrapper = view.FindViewById<LinearLayout>(Resource.Id.dialog_content_wrapper);

            // The null-conditional call skips coloring when the layout has no title_layout view.
            titleLayout?.SetBackgroundColor(GetTitleLayoutColor());

            deleteDemoModeCheckBox = view.FindViewById<AppCompatCheckBox>(Resource.Id.delete_user_data_checkbox);

            var bindingSet = this.CreateBindingSet<ExitDemoModeDialogView, ExitDemoModeDialogViewModel>();

            bindingSet.Bind(TitleView).For(v => v.Text).To(vm => vm.TitleText);
            bindingSet.Bind(DescriptionView).For(v => v.Text).To(vm => vm.MessageText);
            bindingSet.Bind(deleteDemoModeCheckBox).For(v => v.Text).To(vm => vm.DeleteCheckboxText);
            bindingSet.Bind(deleteDemoModeCheckBox).For(v => v.Checked).To(vm => vm.DeleteDemoModeChecked);
            bindingSet.Bind(CancelBtn).For(v => v.Text).To(vm => vm.CancelButtonText);
            bindingSet.Bind(CancelBtn).For(MvxBindingHelpers.ClickEvent(CancelBtn)).To(vm => vm.CancelCommand);
            bindingSet.Bind(OkBtn).For(v => v.Text).To(vm => vm.ConfirmButtonText);
            bindingSet.Bind(OkBtn).For(MvxBindingHelpers.ClickEvent(OkBtn)).To(vm => vm.ConfirmCommand);
            bindingSet.Apply();
        }

        private Color GetTitleLayoutColor()
        {
            // This is null when OnCreateView took the unthemed path, so the method falls through
            // to the table_background color from Context.
            var typedArray = contextThemeWrapper?.ObtainStyledAttributes(Resource.Styleable.SimpleConfirmationDialog);
            if (typedArray != null)
            {
                var color = typedArray.GetColor(5, contextThemeWrapper.GetColorCompat(Resource.Color.table_background));
                // The TypedArray is recycled as soon as the color is read, as Android requires for
                // obtained styled attributes.
                typedArray.Recycle();
                return color;
            }
            return Context.GetColorCompat(Resource.Color.table_background);
        }

        protected override void CleanUp()
        {
            // Runs the base cleanup first, then disposes each held wrapper and nulls it so a
            // second cleanup call does nothing.
            base.CleanUp();

            dialogContentWrapper?.Dispose();
            dialogContentWrapper = null;
            titleLayout?.Dispose();
            titleLayout = null;
            contextThemeWrapper?.Dispose();
            contextThemeWrapper = null;
            deleteDemoModeTextView?.Dispose();
            deleteDemoModeTextView = null;
            deleteDemoModeCheckBox?.Dispose();
            deleteDemoModeCheckBox = null;
        }
    }
}
