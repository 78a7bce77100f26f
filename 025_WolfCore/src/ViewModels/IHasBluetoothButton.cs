/*
 * Declares three commands: a scan dialog, skip, and opening a support site.
 */
namespace Wolf.Core.ViewModels
{
    using System.Windows.Input;

    public interface IHasBluetoothButton
    {
        ICommand ShowScanDialogCommand { get; }

        ICommand Skip { get; }

        ICommand OpenSupportSite { get; }
    }
}
