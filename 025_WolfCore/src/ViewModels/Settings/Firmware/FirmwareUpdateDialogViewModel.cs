/*
 * Backs the firmware update confirmation dialog: Cancel closes it, and Update moves on to an
 * updating dialog that the user cannot close.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Settings.Firmware
{
    public class FirmwareUpdateDialogViewModel: BaseViewModel
    {
        public ICommand Cancel
        {
            get
            {
                return new MvxCommand(DoCancel);
            }
        }

        public ICommand Update
        {
            get
            {
                return new MvxCommand(DoUpdate);
            }
        }

        public FirmwareUpdateDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {
        }

        private void DoCancel()
        {
            DoClose();
        }

        private void DoUpdate()
        {
            // This is passed as the dialog's closeable flag, so the updating dialog gives the user
            // no way to dismiss it.
            var isCloseable = false;
            var navParam = ShireViewParams.DialogView<FirmwareUpdatingDialogViewModel>(isCloseable);
            ShowViewModel<FirmwareUpdateViewModel>(null, navParam);
        }
    }
}
