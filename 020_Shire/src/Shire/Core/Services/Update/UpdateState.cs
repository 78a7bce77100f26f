/*
 * The steps and outcomes a firmware update reports, from enabling DFU through transfer, reset and
 * reconnect, to Done or a failure. The members after Done are aliases of those values. A switch
 * cannot have a case label for two names of the same value.
 */
namespace Shire.Core.Services.Update
{
    public enum UpdateState
    {
        EnablingDfu,
        DfuEnabled,
        SendInitPacket,
        TransferComplete,
        ActivateAndReset,
        RebootingDevice,
        ScanningForDevice,
        ConnectingToDevice,
        InitializingTransfer,
        Transfering,
        DisconnectedBeforeComplete,
        Failed,
        Done,
        // the other versions' names for the same steps (their updaters report and their screens read them)
        Active = ActivateAndReset,
        Uploading = Transfering,
        FailedDisconnect = DisconnectedBeforeComplete,
        Success = Done,
        /// <summary>
        /// Waiting has no initializer, so it takes the value of Success plus one, which is 13. No
        /// earlier step has that value.
        /// </summary>
        Waiting,
        Transfer = Transfering,
        Completed = Done,
        Initializing = InitializingTransfer,
        ActivateReset = ActivateAndReset,
        Scanning = ScanningForDevice,
        DfuCompleted = Done,
        FirmwareUpdateFailed = Failed
    }
}
