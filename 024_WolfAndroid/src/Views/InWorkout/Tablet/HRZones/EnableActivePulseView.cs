/*
 * A fragment that prompts the user to turn on ActivePulse and explains when no heart-rate monitor
 * is available. It copies its header, description, button and no-HRM texts from the view model
 * once, when the view is created. It then binds the visibility of those views to two view-model
 * flags. ActivePulseDisabled drives the button, header and description, and
 * ActivePulseEnabledButOff drives the no-HRM image and text. A button tap runs the view model's
 * EnableActivePulse command, and CleanUp detaches that handler.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Android.Views.InWorkout.Tablet.HRZones
{
    public class EnableActivePulseView : BaseFragment<EnableActivePulseViewModel>
    {
        /// <summary>
        /// Kept as a field, unlike the other views, because CleanUp needs this instance to remove
        /// the click handler.
        /// </summary>
        private FenrevioTextView enableButton;

        protected override int LayoutId => Resource.Layout.workout_enable_ap;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            //Header
            TextView hrZoneTitle = view.FindViewById<TextView>(Resource.Id.enable_ap_header);
            // These texts are assigned once and are not bound, so later changes to these
            // view-model properties do not reach the screen.
            hrZoneTitle.Text = ViewModel.EnableActivePulseTitle;
			TextView enableActivePulseDescription = view.FindViewById<TextView>(Resource.Id.enable_ap_description);
            enableActivePulseDescription.Text = ViewModel.EnableActivePulseDesc;

            //Center message
            enableButton = view.FindViewById<FenrevioTextView>(Resource.Id.enable_ap_button);
            enableButton.Text = ViewModel.EnableActivePulseButtonText;
            // Removing the handler before adding it keeps one subscription if OnViewCreated runs
            // again on the same button instance, so one tap never runs the command twice.
            enableButton.Click -= OnButtonClick;
            enableButton.Click += OnButtonClick;

            //No HRM
            BasicImageView imgNoHRM = view.FindViewById<BasicImageView>(Resource.Id.enable_ap_no_hrm_img);
			TextView txtNoHRM = view.FindViewById<TextView>(Resource.Id.enable_ap_no_hrm_text);
			txtNoHRM.Text = ViewModel.NoHRMText;

            //Bindings for better performance
            var set = this.CreateBindingSet<EnableActivePulseView, EnableActivePulseViewModel>();

            // One converter instance is shared by all five visibility bindings below.
            var visibilityConverter = new VisibilityGoneValueConverter(false);

            //Enable AP Button setup
            set.Bind(enableButton).For(x => x.Visibility).To(vm => vm.ActivePulseDisabled).
                WithConversion(visibilityConverter);

            set.Bind(hrZoneTitle).For(x => x.Visibility).To(vm => vm.ActivePulseDisabled).
                WithConversion(visibilityConverter);

            set.Bind(enableActivePulseDescription).For(x => x.Visibility).To(vm => vm.ActivePulseDisabled).
                WithConversion(visibilityConverter);

            //No HRM image and text setup
            set.Bind(imgNoHRM).For(x => x.Visibility).To(vm => vm.ActivePulseEnabledButOff).
                WithConversion(visibilityConverter);

            set.Bind(txtNoHRM).For(x => x.Visibility).To(vm => vm.ActivePulseEnabledButOff).
                WithConversion(visibilityConverter);

            // Nothing bound above takes effect until the set is applied.
            set.Apply();
        }

		private void OnButtonClick(object sender, EventArgs e)
		{
            ViewModel.EnableActivePulse.SafeExecute();
		}

        protected override void CleanUp()
        {
            // Nulling the field below means a second CleanUp call skips this block.
            if (enableButton != null)
            {
                enableButton.Click -= OnButtonClick;
                enableButton?.Dispose();
                enableButton = null;
            }
        }
    }
}
