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
        // Blinking and Loading are sequences of their own (an alias before them would give them the
        // values of Success and Error)
        Blinking, Loading,
        Check = Success, Connected = Success, CirclingScanning = Search, InfinityScanning = Search
    }
}
