namespace Shire.Core.Services.Update
{
    /// <summary>
    /// Steps of a firmware update, ending in Failed, DisconnectedBeforeComplete or Done.
    /// </summary>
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
        Active,
        Uploading,
        FailedDisconnect,
        Success,
        Waiting,
        Transfer,
        Completed,
        Initializing,
        ActivateReset,
        Scanning,
        DfuCompleted,
        FirmwareUpdateFailed
    }
}
