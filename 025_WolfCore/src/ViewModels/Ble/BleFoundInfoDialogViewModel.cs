/*
 * Dialog view model with no behaviour of its own, built only from local settings.
 */
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Core.ViewModels.Ble
{
    public class BleFoundInfoDialogViewModel : BaseDialogViewModel
    {
        public BleFoundInfoDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {
        }
    }
}
