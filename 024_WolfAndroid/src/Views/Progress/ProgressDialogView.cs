/*
 * Shows a progress dialog with a circular loader and a title bound to the view model's TitleText.
 * Tapping outside cannot dismiss it. When the theme service reports a dark theme, the loader
 * switches to a single white ring.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Dialogs.Progress;
using MvvmCross.Platform;
using Wolf.Android.Services.Theme;
using Wolf.Core.Services.Theming;

namespace Wolf.Android.Views.Progress
{
    public class ProgressDialogView : BaseDialogFragment<ProgressDialogViewModel>
    {
        protected override int LayoutId => Resource.Layout.view_i4i_progress_dialog;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Touches outside the dialog do not dismiss it.
            Dialog.SetCanceledOnTouchOutside(false);

            var loadingView = view.FindViewById<CircularLoadingView>(Resource.Id.loading_view);

            // The theme is optional: if no theme service is registered or the layout lacks the
            // loading view, the loader keeps its default colors.
            if (Mvx.TryResolve(out IAndroidThemeService themeService)
                && loadingView != null
                && themeService.IsCurrentThemeDarkVariant())
            {
                loadingView.SingleColorMode = true;
                loadingView.ForegroundRingColor = Color.White;
            }
			
            var set = this.CreateBindingSet<ProgressDialogView, ProgressDialogViewModel>();
            set.Bind(view.FindViewById<FenrevioTextView>(Resource.Id.txt_title))
               .For(v => v.Text).To(vm => vm.TitleText);

            set.Apply();
        }

        protected override void CleanUp()
        {
        }
    }
}
