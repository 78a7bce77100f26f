/*
 * Shows a full-screen dialog that the user cannot dismiss by back press or outside touch, offering
 * to skip a device connection or pair a device, plus a cancel button. ViewModelInitialized styles
 * the dialog window once the view model is ready. OnViewCreated fills the fixed texts from
 * AppStrings and binds the buttons to view-model commands, with the cancel button's visibility
 * tied to IsOnboarding.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using System;
using Wolf.Android.Controls.MvxBindings;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Ble;

namespace Wolf.Android.Views.Ble
{
    public class BlePairFilterDialogView
        : BaseDialogFragment<BlePairFilterDialogViewModel>
    {
        protected override int LayoutId =>
            IsTablet ? Resource.Layout.ble_pair_filter_dialog_view_tablet : Resource.Layout.ble_pair_filter_dialog_view;

        protected override void ViewModelInitialized(object sender, EventArgs args)
        {
            // Dialog or its window may be absent, so every window call is null-conditional.
            var window = Dialog?.Window;
            window?.SetBackgroundDrawableResource(Resource.Color.transparent);
            window?.ClearFlags(WindowManagerFlags.DimBehind);
            // MatchParent in both directions makes the dialog fill the screen over a transparent,
            // undimmed background.
            window?.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            if (window != null)
            {
                // Window animations come from the DialogAnimation style.
                window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Back press and outside touch do not dismiss this dialog, so it closes only through
            // the bound commands.
            Cancelable = false;
            var titleText = View.FindViewById<FenrevioTextView>(Resource.Id.BlePreferenceTitleText);
            titleText.Text = AppStrings.ble_preference_title_text;
            var descriptionText = View.FindViewById<FenrevioTextView>(Resource.Id.BlePreferenceDescriptionText);
            descriptionText.Text = AppStrings.ble_preference_description_text;
            var skipButton = View.FindViewById<Button>(Resource.Id.SkipConnectionButton);
            var pairDeviceButton = View.FindViewById<Button>(Resource.Id.PairDeviceConnectionButton);
            var cancelButton = View.FindViewById<ImageView>(Resource.Id.CancelButtonLayout);
            skipButton.Text = AppStrings.ble_preference_non_connected_button_text;
            pairDeviceButton.Text = AppStrings.ble_preference_pair_device_button_text;

            // The same converter instance is reused for the cancel button's visibility binding
            // below.
            var visConverter = new VisibilityGoneValueConverter(true);

            //bindings
            var set = this.CreateBindingSet<BlePairFilterDialogView, BlePairFilterDialogViewModel>();
            set.Bind(cancelButton)
                .For(MvxBindingHelpers.ClickEvent(cancelButton))
                .To(vm => vm.Cancel);

            // Whether the cancel button is visible during onboarding depends on how this converter
            // maps IsOnboarding.
            set.Bind(cancelButton)
                .For(x => x.Visibility)
                .To(vm => vm.IsOnboarding)
                .WithConversion(visConverter);

            set.Bind(skipButton)
                .For(MvxBindingHelpers.ClickEvent(skipButton))
                .To(vm => vm.SkipConnection);

            set.Bind(pairDeviceButton)
                .For(MvxBindingHelpers.ClickEvent(skipButton))
                .To(vm => vm.PairDevice);

            set.Apply();
        }

        /// <summary>
        /// Left empty because this view keeps no fields of its own to release.
        /// </summary>
        protected override void CleanUp()
        {
        }
    }
}
