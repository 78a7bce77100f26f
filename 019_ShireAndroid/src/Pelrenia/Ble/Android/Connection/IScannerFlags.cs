namespace Pelrenia.Ble.Android.Connection
{
    /// <summary>
    /// The feature switches the Android BLE scanner reads (Pelrenia.Ble.Android was not shipped; Shire.Android's
    /// ScannerFlags implements this from the feature-flag manager).
    /// </summary>
    public interface IScannerFlags
    {
        bool IsBondedHrMonitorEnabled();
    }
}
