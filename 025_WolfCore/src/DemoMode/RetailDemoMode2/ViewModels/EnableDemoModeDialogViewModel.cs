/*
 * Dialog view model that makes the user pick one of two manufacturers before confirming entry into
 * the demo mode. It then reports the choice, or a cancellation, to a handler supplied through
 * ArbitraryData. Both enable commands go through UpdateManufacturer, which stores the choice and
 * turns on the OK flag. The two boolean flags are computed from that stored value, so at most one
 * of them is true. Confirm and cancel close the dialog first and then call the handler, so
 * ArbitraryData must be set before either command runs.
 */
using System;
using Pelrenia.Core.Console;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using fenreVio.Logger;
using Wolf.Core.Resources;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
namespace Wolf.Core.DemoMode.RetailDemoMode2.ViewModels
{
    public class EnableDemoModeDialogViewModel : BaseDialogViewModel
    {
        private IDialogResultHandler handler;

        public override object ArbitraryData { get => handler;
            // The cast throws InvalidCastException for an object that does not implement
            // IDialogResultHandler; null is stored as null.
            set => handler = (IDialogResultHandler) value; }

        private readonly INC<Manufacturer> selectedManufacturer = new NC<Manufacturer>();

        public readonly INC<bool> EnabledOkBtn = new NC<bool>();

        public EnableDemoModeDialogViewModel(ILocalSettings settings) : base(settings)
        {
            ConfirmCommand = new MvxCommand(DoConfirm);
            CancelCommand = new MvxCommand(DoCancel);
            EnableNorraNexCommand = new MvxCommand(() => { UpdateManufacturer(Manufacturer.NorraNex); });
            EnablePritaRixCommand = new MvxCommand(() => { UpdateManufacturer(Manufacturer.PritaRix); });

            // OK starts disabled and is turned on only by the first manufacturer choice; nothing
            // here turns it off again.
            EnabledOkBtn.Value = false;
            RegisterChangeHandlers();
        }

        public IMvxCommand ConfirmCommand { get; }
        public IMvxCommand CancelCommand { get; }
        public IMvxCommand EnableNorraNexCommand { get; }
        public IMvxCommand EnablePritaRixCommand { get; }

        public string TitleText => AppStrings.retail_demo_mode_enter_prompt_title;
        public string MessageText => AppStrings.retail_demo_mode_enter_prompt_message;
        public string ConfirmButtonText => AppStrings.retail_demo_mode_enter_prompt_accept.ToUpper();
        public string CancelButtonText => AppStrings.retail_demo_mode_enter_prompt_cancel.ToUpper();

        [DependsOn(nameof(selectedManufacturer))]
        public bool NorraNexEnabled => selectedManufacturer.Value == Manufacturer.NorraNex;

        [DependsOn(nameof(selectedManufacturer))]
        public bool PritaRixEnabled => selectedManufacturer.Value == Manufacturer.PritaRix;

        private void UpdateManufacturer(Manufacturer manufacturer)
        {
            // Tapping the manufacturer that is already chosen leaves the selection and the OK flag
            // untouched.
            if (selectedManufacturer.Value == manufacturer)
            {
                return;
            }

            // The flag is set before the selection changes. So anything reacting to the selection
            // sees the OK button already enabled.
            EnabledOkBtn.Value = true;

            selectedManufacturer.Value = manufacturer;
        }

        private void DoConfirm()
        {
            Log.Trace("Navigation", $"User tapped confirm button: {ConfirmButtonText ?? "null string"} ({TitleText})");

            DoClose();
            // DoConfirm does not check EnabledOkBtn itself. If it runs before any choice, it
            // passes whatever value selectedManufacturer currently holds.
            handler.ManufacturerSelected(selectedManufacturer.Value);
        }

        private void DoCancel()
        {
            Log.Trace("Navigation", "User canceled enter RDM2 dialog.");
            DoClose();
            handler.Canceled();
        }

        public interface IDialogResultHandler
        {
            void ManufacturerSelected(Manufacturer manufacturer);
            void Canceled();
        }
    }
}
