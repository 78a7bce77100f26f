/*
 * Asks the user for a virtual console address and attaches it to a TCP device.
 * PromptForVirtualConsoleAddress shows an input dialog on the main thread, prefilled with the last
 * address entered. The returned task is completed by the dialog callbacks: true once
 * ProcessIpAddress accepts the address, and false on cancel or on an invalid address, which also
 * shows an error dialog. The last address typed is kept in developer settings for the next prompt.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;

using fenreVio.Collections;
using fenreVio.Extensions;

using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Core;

using Shire.Core.ShireMvx;

using Wolf.Core.Services;
using Wolf.Core.Source.ViewModels.Dialogs;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Scan;
using System.Diagnostics.CodeAnalysis;
using Pelrenia.Core.Ble.Scan;
using Pelrenia.Core.Tcp;

namespace Wolf.Core.Source.Services
{
    public class BleTcpConnectionService : IBleTcpConnectionService
    {
        private readonly ILocalSettings     localSettings;
        private readonly IMvxMainThreadDispatcher    dispatch;
        private readonly IDialogPresenter     dialogPresenter;
        private readonly IDeveloperSettings developerSettings;

        public BleTcpConnectionService(ILocalSettings localSettings,
                                 IMvxMainThreadDispatcher dispatch,
                                 IDialogPresenter dialogPresenter,
                                 IDeveloperSettings developerSettings)
        {
            this.localSettings = localSettings;
            this.dispatch = dispatch;
            this.dialogPresenter = dialogPresenter;
            this.developerSettings = developerSettings;
        }

        public async Task<bool> PromptForVirtualConsoleAddress(IDevice tcpDevice)
        {
            // With no saved address, the prompt opens with the loopback address.
            var defaultAddress = developerSettings.LastTcpIpVirtualConsoleAddress ?? "127.0.0.1";
            // The dialog answers only through callbacks, so this source turns them into the
            // awaited result.
            var tcs = new TaskCompletionSource<bool>();

            dispatch?.RequestMainThreadAction(() =>
            {
                dialogPresenter?.ShowDialog<PromptForInputDialogViewModel>(arbitraryData: new PromptForInputDialogViewModel.InputDialogInitializationData("Virtual Console", "Enter the address of the virtual console in the format of IPAddress:port (port optional).", defaultAddress, null, null, addr => 
                {
                    ProcessIpAddress(tcpDevice, addr, tcs);
                }, () => 
                {
                    tcs.TrySetResult(false);
                }));
            });

            // Completes only when one of the dialog callbacks sets a result.
            return await tcs.Task;
        }

        protected void ProcessIpAddress(IDevice device, string ipAddress, TaskCompletionSource<bool> tcs)
        {
            // Saved before validation, so even a rejected entry becomes the next prompt's default.
            developerSettings.LastTcpIpVirtualConsoleAddress = ipAddress;
            // A non-empty return value is an error message; null or whitespace means the address
            // was accepted.
            var addressErrorMessage = FitProTcpConnection.IsAddressValid(ipAddress);

            if (addressErrorMessage.IsNotNullOrWhiteSpace())
            {
                ShowErrorMessage(addressErrorMessage);
                // TrySetResult does not throw if a result has already been set.
                tcs.TrySetResult(false);
                return;
            }

            var addr = System.Text.Encoding.UTF8.GetBytes(ipAddress);
            var newScanRecord = new AdvertisementRecord(AdvertisementRecordType.DeviceAddress, addr);
            // Changes the passed device in place, so the caller sees the new address record on the
            // same object.
            device.AdvertisementRecords.Add(newScanRecord);
            tcs.TrySetResult(true);
        }

        private void ShowErrorMessage(string addressErrorMessage)
        {
            // Called from a dialog callback, so the error dialog is sent to the main thread before
            // it is shown.
            dispatch?.RequestMainThreadAction(() =>
            {
                var showMessageData =
                    new Wolf.Core.ViewModels.Dialogs.SimpleConfirmation.ConfirmationInitializationData
                    ("Virtual Console Error", addressErrorMessage,
                        Wolf.Core.Resources.AppStrings.ok, false, false);

                dialogPresenter?.ShowDialog<Wolf.Core.ViewModels.Dialogs.SimpleConfirmation.SimpleConfirmationDialogViewModel>(arbitraryData: showMessageData);
            });
        }
    }
}
