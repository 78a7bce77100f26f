/*
 * Shows a dialog that runs an incline calibration by binding its controls to
 * CalibrateInclineDialogViewModel. After the base class inflates the layout, OnViewCreated wires
 * the title, instructions, buttons, a progress indicator and a status line into one binding set.
 * The visibility of these controls follows the view model's HasStarted, IsInProgress and
 * IsFinished flags, so the dialog changes which controls it shows as those flags change. OnResume
 * stops taps outside the window from dismissing it.
 */
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Wolf.Core.Resources;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using Wolf.Android.Controls;
using Android.OS;
using Wolf.Core.ViewModels.Settings.Maintenance;
using MvvmCross.Plugins.Visibility;

namespace Wolf.Android.Views.Settings.Maintenance
{
    public class CalibrateInclineDialogView : BaseSettingsDialogView<CalibrateInclineDialogViewModel>
    {
        protected override int LayoutId => Resource.Layout.view_connection_calibrate_incline_dialog;

        protected override int MeasuredWidthDimenRes => Resource.Dimension.aerobic_calibrate_dialog_width;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Chains a bool negation with the MvvmCross visibility converter, so cancel and begin
            // respond to HasStarted in the opposite sense from the status text, which uses the
            // plain converter.
            var reverseVisibilityGoneValueConverter = new ValueConverterDecorator<bool, ViewStates>(new NegateBoolValueConverter(), new MvxVisibilityValueConverter());
            var visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);

            var set = this.CreateBindingSet<CalibrateInclineDialogView, CalibrateInclineDialogViewModel>();

            var titleText = view.FindViewById<FenrevioTextView>(Resource.Id.title);
            set.Bind(titleText).For(titleText.Text).To(vm => vm.Title);

            var instructionsText = view.FindViewById<FenrevioTextView>(Resource.Id.instructions);
            set.Bind(instructionsText).For(instructionsText.Text).To(vm => vm.Instructions);

            var cancelBtn = view.FindViewById<TypefaceButton>(Resource.Id.cancel_btn);
            cancelBtn.Text = AppStrings.cancel;
            set.Bind(cancelBtn).For(x => x.Visibility).To(vm => vm.HasStarted).WithConversion(reverseVisibilityGoneValueConverter);
            // Cancel and finish both invoke CloseViewModel, and begin is the only control that
            // runs CalibrateCommand.
            set.Bind(cancelBtn).For(cancelBtn.ClickEvent()).To(vm => vm.CloseViewModel);

            var beginBtn = view.FindViewById<TypefaceButton>(Resource.Id.begin_btn);
            beginBtn.Text = AppStrings.begin;
            set.Bind(beginBtn).For(x => x.Visibility).To(vm => vm.HasStarted).WithConversion(reverseVisibilityGoneValueConverter);
            set.Bind(beginBtn).For(beginBtn.ClickEvent()).To(vm => vm.CalibrateCommand);

            var progressTxt = view.FindViewById<View>(Resource.Id.progress_bar);
            set.Bind(progressTxt).For(x => x.Visibility).To(vm => vm.IsInProgress).WithConversion(visibilityGoneValueConverter);

            var statusTxt = view.FindViewById<FenrevioTextView>(Resource.Id.status_txt);
            set.Bind(statusTxt).For(x => x.Visibility).To(vm => vm.HasStarted).WithConversion(visibilityGoneValueConverter);
            set.Bind(statusTxt).For(statusTxt.Text).To(vm => vm.Status);

            var finishBtn = view.FindViewById<TypefaceButton>(Resource.Id.finish_btn);
            finishBtn.Text = AppStrings.finish;
            set.Bind(finishBtn).For(x => x.Visibility).To(vm => vm.IsFinished).WithConversion(visibilityGoneValueConverter);
            set.Bind(finishBtn).For(finishBtn.ClickEvent()).To(vm => vm.CloseViewModel);

            // No binding takes effect until Apply is called, so every Bind above must come before
            // it.
            set.Apply();
        }

        public override void OnResume()
        {
            base.OnResume();
            // This only blocks touches outside the dialog. The back key is not affected by this
            // call, and the buttons bound to CloseViewModel remain the way to close it.
            Dialog.SetCanceledOnTouchOutside(false);
        }

        protected override void CleanUp()
        {
        }
    }
}
