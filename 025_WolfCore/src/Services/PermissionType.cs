namespace Wolf.Core.Services
{
    /// <summary>
    /// Platform-neutral permission names that shared code uses when requesting permissions.
    /// </summary>
    public enum PermissionType
    {
        WriteExternalStorage,
        ReadExternalStorage,
        AccessFineLocation,
        AccessCoarseLocation,
        BluetoothConnect,
        BluetoothScan,
        // the route-drawing screen's name for the fine location permission
        FindLocation = AccessFineLocation
    }
}
