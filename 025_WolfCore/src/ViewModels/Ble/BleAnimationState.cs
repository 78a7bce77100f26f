/*
 * Four animation states; Connecting is the zero default value.
 */
namespace Wolf.Core.ViewModels.Ble
{
    public enum BleAnimationState
    {
        Connecting,
        Success,
        Error,
        SuccessDone
    }
}
