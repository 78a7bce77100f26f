/*
 * Asks the user for a virtual console address and turns a valid entry into a preferred-address
 * advertisement record on the given device. The dialog is posted to the main thread, and its
 * accept and cancel callbacks complete a TaskCompletionSource that the caller awaits.
 * ProcessIpAddress saves the entry to developer settings, validates it, and then either shows an
 * error dialog or appends the record. The device's record list and the stored last address are the
 * only state changed here.
 */
namespace Wolf.Core.Services
{
    using System;
    using System.Text;
    using fenreVio.Extensions;
    using MvvmCross.Platform.Core;
    using Shire.Core.ShireMvx;
    using Pelrenia.Core.Ble.Connection;
    using Pelrenia.Core.Ble.Scan;
    using Pelrenia.Core.Tcp;
    using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;
    using Source.ViewModels.Dialogs;
    using System.Threading.Tasks;
    using Resources;

    public class BleTcpConnectionService : IBleTcpConnectionService
    {
        private readonly ILocalSettings localSettings;
        private readonly IMvxMainThreadDispatcher dispatch;
        private readonly IDialogPresenter dialogPresenter;
        private readonly IDeveloperSettings developerSettings;

        public BleTcpConnectionService(ILocalSettings localSettings, IMvxMainThreadDispatcher dispatch, IDialogPresenter dialogPresenter, IDeveloperSettings developerSettings)
        {
            this.localSettings = localSettings;
            this.dispatch = dispatch;
            this.dialogPresenter = dialogPresenter;
            this.developerSettings = developerSettings;
        }

        // Returns true if a connection has been successfully initiated. A value of false means a connection should not be initiated. This could be a result of a user cancellation or if a specified ip address is not valid.
        public async Task<bool> PromptForVirtualConsoleAddress(IBleDevice tcpDevice)
        {
            // When no address has been stored yet, the prompt is pre-filled with the loopback
            // address.
            string defaultAddress = developerSettings.LastTcpIpVirtualConsoleAddress ?? "127.0.0.1";
            // The dialog callbacks complete this source. Accepting a valid address sets true, and
            // cancelling or entering an invalid address sets false.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            dispatch?.RequestMainThreadAction(() =>
            {
                dialogPresenter?.ShowDialog<PromptForInputDialogViewModel>(null, false, new PromptForInputDialogViewModel.InputDialogInitializationData("Virtual Console",
                                    "Enter the address of the virtual console in the format of IPAddress:port (port optional).", defaultAddress, null, null,
                                    (string addr) =>
                                    {
                                        ProcessIpAddress(tcpDevice, addr, tcs);
                                    },
                                    () =>
                                    {
                                        tcs.TrySetResult(false);
                                    }));
            });

            // The await only resumes after one of the dialog callbacks has set the result.
            return await tcs.Task;
        }

        protected void ProcessIpAddress(IBleDevice device, string ipAddress, TaskCompletionSource<bool> tcs)
        {
            // The address is saved before validation, so the next prompt is pre-filled with
            // exactly what was typed, even if it failed.
            developerSettings.LastTcpIpVirtualConsoleAddress = ipAddress;

            // IsAddressValid returns an error message rather than a bool. A null or whitespace
            // result means the address passed.
            string addressErrorMessage = FitProTcpConnection.IsAddressValid(ipAddress);
            if (addressErrorMessage.IsNotNullOrWhiteSpace())
            {
                ShowErrorMessage(addressErrorMessage);
                tcs.TrySetResult(false);
            }
            else
            {
                // Add the preferred ip address to the advertisement records.
                byte[] ipEncoded = Encoding.UTF8.GetBytes(ipAddress);
                var advertRecord = new AdvertisementRecord(AdvertisementRecordType.PREFERRED_IPV4_ADDRESS, ipEncoded);
                // This appends to the device's existing records, so accepting the prompt again
                // adds another record.
                device.AdvertisementRecords.Add(advertRecord);
                // TrySetResult does not throw if the source has already been completed.
                tcs.TrySetResult(true);
            }
        }

        private void ShowErrorMessage(string addressErrorMessage)
        {
            // The error dialog is queued after the result is already false, so the caller does not
            // wait for the user to dismiss it.
            dispatch?.RequestMainThreadAction(() =>
            {
                ConfirmationInitializationData confirmationInit = new ConfirmationInitializationData("Virtual Console Error",
                           addressErrorMessage, AppStrings.ok, false, false);
                dialogPresenter?.ShowDialog<SimpleConfirmationDialogViewModel>(null, false, confirmationInit);
            });
        }
    }
}
