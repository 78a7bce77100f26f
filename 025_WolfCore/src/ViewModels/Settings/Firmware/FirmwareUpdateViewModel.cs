/*
 * Backs the firmware settings screen. It shows the machine and firmware fields, opens a help page
 * in the platform browser, and raises the modal confirmation dialog, whose Update leads on to the
 * updating dialog.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.WebBrowser;
using Shire.Core.ShireMvx;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.Firmware;

namespace Wolf.Core.ViewModels.Settings.Firmware
{
    public class FirmwareUpdateViewModel: BaseViewModel
    {
        private const string SupportPageUrl = "https://support.example/hc/en-us/articles/217737567";
        public ICommand OpenHelpPage
        {
            get
            {
                return new MvxCommand(DoOpenHelpPage);
            }
        }
        public ICommand UpdateFirmware
        {
            get
            {
                return new MvxCommand(DoUpdateFirmware);
            }
        }

        /// <summary>
        /// All three start as the localized not-available string, and nothing in this class writes
        /// them afterwards.
        /// </summary>
        public readonly INC<string> ConnectedMachine = new NC<string>(AppStrings.na);
        public readonly INC<string> CurrentFirmware = new NC<string>(AppStrings.na);
        public readonly INC<string> LatestFirmware = new NC<string>(AppStrings.na);

        public FirmwareUpdateViewModel(ILocalSettings localSettings) : base(localSettings)
        {
        }

        private void DoOpenHelpPage()
        {
            // The browser task is resolved from the container on each tap rather than kept in a
            // field.
            Mvx.Resolve<IMvxWebBrowserTask>().ShowWebPage(SupportPageUrl);
        }

        private void DoUpdateFirmware()
        {
            ShowViewModel<FirmwareUpdateViewModel>(null,
                ShireViewParams.DialogView<FirmwareUpdateDialogViewModel>(isModal: true));
        }
    }
}
