/*
 * Gathers what the app's info page shows: the console board's firmware version, the console
 * system's own version and a release-notes command. The constructor reads the firmware version
 * once from the console held in the local settings. Init must be awaited after construction to
 * fill EruVersion, which stays null when no IIpcVersionInfo is registered. The release-notes
 * command opens its page only while the device is online, and otherwise sets ErrorMessage for the
 * view.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Plugin.Connectivity;
using Shire.Core.FitPro.Console;
using Shire.Core.Services;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.ReleaseNotes;
using Pelrenia.Core.Console;

namespace Wolf.Core.ViewModels.Settings.EquipmentInfo
{
    public class AppInfoViewModel : BaseViewModel
    {
        public readonly INC<string> ErrorMessage = new NC<string>();

        /// <summary>
        /// Read afresh on each access; null when no console is set or the console has no info.
        /// </summary>
        private IConsoleInfo ConsoleInfo
        {
            get
            {
                return localSettings.Console?.ConsoleInfo;
            }
        }

        public AppVersionService AppVersionService { get; private set; }

        /// <summary>
        /// The versions of the built-in console's own software (null where the console has none).
        /// </summary>
        public Shire.Core.Eru.IIpcVersionInfo IpcVersionInfo => MvvmCross.Platform.Mvx.TryResolve(out Shire.Core.Eru.IIpcVersionInfo versionInfo) ? versionInfo : null;

        // The console system's own version, as it answers once asked (GetVersions)
        public readonly INC<string> EruVersion = new NC<string>();

        // Brainboard Version
        public EquipmentInfoModel BrainboardVersion
        {
            get;
            set;
        }

        // Show release notes
        public ICommand ShowReleaseNotes
        {
            get
            {
                // A new command is built on each get.
                return new MvxCommand(DoShowReleaseNotes);
            }
        }

        public bool IsBuiltIn
        {
            get
            {
                return localSettings.IsBuiltIn;
            }
        }

        public AppInfoViewModel(
            ILocalSettings localSettings,
            AppVersionService appVersionService
        ) : base(localSettings)
        {
            AppVersionService = appVersionService;
            if (ConsoleInfo != null)
            {
                // BrainboardVersion is set only here, so it stays null when there was no console
                // info at construction.
                BrainboardVersion = new EquipmentInfoModel(AppStrings.settings_brainboard_version, ConsoleInfo.FirmwareVersion);
            }
        }

        public async System.Threading.Tasks.Task Init()
        {
            if (IpcVersionInfo == null)
                return;
            // Each access to IpcVersionInfo resolves the service again, and the versions are read
            // only after GetVersions completes.
            await IpcVersionInfo.GetVersions();
            EruVersion.Value = IpcVersionInfo.EruVersion;
        }

        public override async System.Threading.Tasks.Task OnViewShown()
        {
            await base.OnViewShown();

            RegisterForStartButton();
        }

        private void DoShowReleaseNotes()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                ShowViewModel<ReleaseNotesViewModel>();
            }
            else
            {
                ErrorMessage.Value = AppStrings.release_notes_error;
            }
        }

    }
}
