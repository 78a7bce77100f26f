/*
 * Holds three bindable text values for machine details; each starts as the localized "unavailable"
 * text, and nothing in this class changes them after construction.
 */
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Settings {
    public class MachineInfoDialogViewModel : BaseViewModel {
        public readonly INC<string> MacAddress = new NC<string>(AppStrings.unavailable);

        public readonly INC<string> ConsoleSoftwareVersion = new NC<string>(AppStrings.unavailable);

        public readonly INC<string> ConsoleHardwareVersion = new NC<string>(AppStrings.unavailable);

        public MachineInfoDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {
        }
    }
}
