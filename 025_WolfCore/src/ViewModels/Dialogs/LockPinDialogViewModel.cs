/*
 * Drives a four-digit lock PIN dialog in two phases: the user enters a PIN and confirms it, then
 * enters it again, and only a matching second entry is saved through ILockPinService. Digit and
 * delete commands edit a fixed four-slot array and mirror it into four bindable properties. During
 * the second phase the first entry is kept in LockPinNumberConfirmation while the slots are
 * cleared for the repeat. A successful save closes this dialog and opens an information dialog
 * whose confirm action rebuilds the navigation stack.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Services.LockPin;

using System.CodeDom.Compiler;
using fenreVio.Logger;
using static Wolf.Core.Resources.AppStrings;
using MvvmCross.Core;
using Wolf.Core.ViewModels.Settings.LockPinSettings;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.ArbitraryData;

using Log = fenreVio.Logger.Log;

namespace Wolf.Core.ViewModels.Dialogs
{
    public class LockPinDialogViewModel : BaseDialogViewModel
    {
        #region Services

        private readonly ILockPinService lockPinService;

        #endregion

        #region Commands

        public IMvxCommand ClickNumber { get; }
        public IMvxCommand ClickDelete { get; }
        public IMvxCommand ClickConfirm { get; }
        public IMvxCommand ClickCancel { get; }
        public IMvxCommand ClickBack { get; }

        #endregion

        #region Data

        /// <summary>
        /// string.Concat treats empty slots as empty strings, so slots "1","2",null,null give "12".
        /// With four single-character entries the result reaches length 4.
        /// </summary>
        private string LockPinNumber => string.Concat(pinNumberArray).Trim();

        /// <summary>
        /// Index of the next slot to fill, from 0 to 4, where 4 means every slot is filled.
        /// </summary>
        private int pinNumberIndex;
        private bool changingLockPin = false;
        LockPinDialogArbitraryData Data => ArbitraryData as LockPinDialogArbitraryData;


        /// <summary>
        /// Fixed at four slots; UpdatePinNumberProperties and the length checks against 4 depend on
        /// this size.
        /// </summary>
        private string[] pinNumberArray = new string[4];

        #endregion
        public readonly INC<string> Title = new NC<string>();
        public readonly INC<string> SubTitle = new NC<string>();
        public readonly INC<string> ButtonConfirmText = new NC<string>();
        public readonly INC<string> LockPinNumberConfirmation = new NC<string>();
        public readonly INC<bool> IsConfirming = new NC<bool>();

        public readonly INC<string> PinNumber1 = new NC<string>();
        public readonly INC<string> PinNumber2 = new NC<string>();
        public readonly INC<string> PinNumber3 = new NC<string>();
        public readonly INC<string> PinNumber4 = new NC<string>();

        public readonly INC<bool> LockPinDoesntMatch = new NC<bool>();
        public readonly INC<bool> ButtonConfirmEnabled = new NC<bool>();
        public readonly INC<string> ErrorMessage = new NC<string>();

        #region cons

        public LockPinDialogViewModel(
            ILocalSettings localSettings,
            ILockPinService lockPinService) : base(localSettings)
        {
            this.lockPinService = lockPinService;

            ClickNumber = new MvxCommand<string>(DoPressNumber);
            ClickDelete = new MvxCommand(DoPressDelete);
            ClickConfirm = new MvxCommand(DoPressConfirm);
            ClickCancel = new MvxCommand(DoClose);
            // Back returns to the first-entry phase and discards any PIN that is waiting to be
            // confirmed.
            ClickBack = new MvxCommand(SetUpLockPinState);
        }
   
        #endregion

        #region Overrides

        public override Task OnViewShown()
        {
            // Read on every showing; without data the dialog behaves as if a new PIN is being
            // created and uses those titles.
            changingLockPin = Data != null && Data.ChangingLockPin;

            SetUpLockPinState();

            return base.OnViewShown();
        }

        private void DoPressNumber(string number)
        {
            // Presses after the fourth slot is filled are ignored.
            if (pinNumberIndex > (pinNumberArray.Length - 1))
            {
                return;
            }

            pinNumberArray[pinNumberIndex] = number;
            UpdatePinNumberProperties();
            pinNumberIndex++;
            // Any edit hides the mismatch indicator left by a failed confirmation.
            LockPinDoesntMatch.Value = false;
        }

        private void DoPressDelete()
        {
            if (pinNumberIndex == 0)
            {
                return;
            }

            // Clears the last filled slot, the one just before pinNumberIndex, then steps back so
            // the next digit overwrites it.
            Array.Clear(pinNumberArray, pinNumberIndex - 1, 1);
            UpdatePinNumberProperties();
            pinNumberIndex--;
            LockPinDoesntMatch.Value = false;
        }

        private void DoPressConfirm()
        {
            try
            {
                // Second phase: compare with the first entry. A mismatch clears the digits but
                // stays in this phase, so the user can retry against the same first entry.
                if (IsConfirming.Value)
                {
                    if (!PinNumberConfirmationMatch())
                    {
                        LockPinDoesntMatchState();
                        return;
                    }

                    lockPinService.SaveLockPinNumber(LockPinNumber);
                    DoClose();

                    // The OnConfirm action runs when the information dialog closes. It resets to
                    // the dashboard with a cleared stack, then pushes settings, and also pushes
                    // LockPinSettingsViewModel when this dialog was opened from that page.
                    var data = new InformationDialogViewModel.InformationDisplayData
                    {
                        Message = changingLockPin ? lock_pin_dialog_new_lock_pin_saved : lock_pin_dialog_lock_pin_active,
                        OnConfirm = () =>
                        {
                            NavigateToDashboardViewModel(clearStack: true);

                            this.ShowViewModel<SettingsViewModel>();

                            if (Data?.FromViewModel == typeof(LockPinSettingsViewModel))
                            {
                                this.ShowViewModel<LockPinSettingsViewModel>();
                            }
                        }
                    };

                    ShowDialogViewModel<InformationDialogViewModel>(data);
                    return;
                }

                // First phase: the entered PIN becomes the value that the next entry must match.
                InConfirmationLockPinState(LockPinNumber);
            }
            catch (Exception ex)
            {
                // A failure while saving or navigating is logged and shown through ErrorMessage
                // rather than thrown.
                Log.Error("Settings", "Error saving from lock pin dialog", ex.GetBaseException());
                ErrorMessage.Value = save_error;
            }

        }

        #endregion

        #region Private functions

        private void UpdatePinNumberProperties()
        {
            PinNumber1.Value = pinNumberArray[0];
            PinNumber2.Value = pinNumberArray[1];
            PinNumber3.Value = pinNumberArray[2];
            PinNumber4.Value = pinNumberArray[3];
            // Confirm stays disabled until the trimmed PIN has four characters.
            ButtonConfirmEnabled.Value = LockPinNumber.Length == 4;
        }

        private void ClearPinNumberProperties()
        {
            pinNumberIndex = 0;
            Array.Clear(pinNumberArray, 0, pinNumberArray.Length);
            UpdatePinNumberProperties();
        }

        private bool PinNumberConfirmationMatch()
        {
            // Compares the stored first entry with the untrimmed slot contents, and also requires
            // the current PIN to have four characters.
            return LockPinNumberConfirmation != null && LockPinNumber.Length == 4 && LockPinNumberConfirmation.Value == string.Concat(pinNumberArray);
        }

        private void SetUpLockPinState()
        {
            Title.Value = changingLockPin ? lock_pin_dialog_create_new_pin_title : lock_pin_dialog_create_pin_title;
            SubTitle.Value = string.Empty;
            ButtonConfirmText.Value = set_up_pin_button_text;
            LockPinNumberConfirmation.Value = string.Empty;
            IsConfirming.Value = false;
            LockPinDoesntMatch.Value = false;

            ClearPinNumberProperties();
        }

        private void InConfirmationLockPinState(string lockPinNumberConfirmation)
        {
            Title.Value = changingLockPin ? lock_pin_dialog_confirm_new_lock_pin_title : lock_pin_dialog_confirm_lock_pin_title;
            SubTitle.Value = string.Empty;
            ButtonConfirmText.Value = confirm_pin_button_text;
            LockPinNumberConfirmation.Value = lockPinNumberConfirmation;
            IsConfirming.Value = true;
            LockPinDoesntMatch.Value = false;

            ClearPinNumberProperties();
        }

        private void LockPinDoesntMatchState()
        {
            SubTitle.Value = lock_pin_dialog_pin_do_not_match;
            LockPinDoesntMatch.Value = true;

            ClearPinNumberProperties();
        }
        #endregion
    }
}
