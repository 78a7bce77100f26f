namespace Wolf.Core.ViewModels.Ble
{
    /// <summary>
    /// Tablet is 0, the default.
    /// </summary>
    public enum BleAnimationSequence
    {
        Tablet,
        Search,
        Success,
        Error,
        Check = Success, Connected = Success, CirclingScanning = Search, InfinityScanning = Search, Blinking, Loading
    }
}
