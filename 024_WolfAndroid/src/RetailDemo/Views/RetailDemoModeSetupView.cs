/*
 * Shows progress while demo content downloads. SetupView looks up the labels, cancel button and
 * progress bar, and fills the fixed labels from AppStrings. It then binds the changing labels, the
 * bar and the cancel tap to RetailDemoModeSetupViewModel, so the view model alone decides what
 * changes on screen. Back presses are swallowed, and NoHistory drops the activity from the back
 * stack once it is left.
 */
using System;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Wolf.Core.RetailDemo.ViewModels;
using Android.App;
using Android.Content.PM;
using Shire.Android.Controls;
using Wolf.Core.Resources;

namespace Wolf.Android.RetailDemo.Views
{
    /// <summary>
    /// Listing keyboard, orientation and screen-size changes in ConfigurationChanges makes Android
    /// keep this activity through rotation instead of recreating it, so the bindings and download
    /// display are not rebuilt mid-download.
    /// </summary>
    [Activity(Label = "fenreVio", Theme = "@style/StrengthMirrorNoActionBarTheme.NoAnimation", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, NoHistory = true)]
    public class RetailDemoModeSetupView : DemoModeViewBase<RetailDemoModeSetupViewModel>
    {
        private TextView downloadingContentText;
        private TextView progressStatus;
        private TextView percentage;
        private TextView currentlyDownloading;
        private TextView currentAsset;
        private FenrevioButton cancelButton;
        private ProgressBar downloadProgressBar;


        protected override int LayoutResId => 2131624319;


        /// <summary>
        /// base.SetupView runs before any lookup. FindViewById returns null for an id missing from
        /// the current content view, and the text assignments below would then throw.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            downloadingContentText = FindViewById<TextView>(2131427875);
            progressStatus = FindViewById<TextView>(2131428849);
            percentage = FindViewById<TextView>(2131428848);
            currentlyDownloading = FindViewById<TextView>(2131427744);
            currentAsset = FindViewById<TextView>(2131427732);

            downloadingContentText.Text = AppStrings.strength_mirror_demo_mode_downloading_content;
            currentlyDownloading.Text = AppStrings.strength_mirror_demo_mode_currently_downloading;

            cancelButton = FindViewById<FenrevioButton>(2131427587);
            cancelButton.Text = AppStrings.strength_mirror_demo_mode_cancel_button_text;
            downloadProgressBar = FindViewById<ProgressBar>(2131427874);

            var bindingSet = this.CreateBindingSet<RetailDemoModeSetupView, RetailDemoModeSetupViewModel>();

            bindingSet
                .Bind(progressStatus)
                .For(x => x.Text)
                .To(vm => vm.ProgressStatus);

            bindingSet
                .Bind(percentage)
                .For(x => x.Text)
                .To(vm => vm.Percentage);

            bindingSet
                .Bind(currentAsset)
                .For(x => x.Text)
                .To(vm => vm.CurrentDownloadingAsset);

            // Progress takes CurrentAssetDownloadPercentage unchanged; with ProgressBar's default
            // maximum of 100, a value of 45 fills 45 percent of the bar.
            bindingSet
                .Bind(downloadProgressBar)
                .For(x => x.Progress)
                .To(vm => vm.CurrentAssetDownloadPercentage);

            bindingSet
                .Bind(cancelButton)
                .For(MvxBindingHelpers.ClickEvent(cancelButton))
                .To(vm => vm.CancelSync);

            // None of the bindings above update their views until Apply runs, so it stays last.
            bindingSet.Apply();

        }

        public override void OnBackPressed()
        {
            // Do nothing here because we don't want to let user to exit this activity to anywhere
        }
    }
}
