/*
 * Version numbers decoded from a version-info reply; IconBleLibVersion holds "NO BLE" when the
 * device sends none.
 */
namespace Pelrenia.FitPro1.DataObjects
{
    public class VersionInfo
    {
        public int MasterLibraryVersion { get; set; }

        public int MasterLibraryBuild { get; set; }

        public int ConfigToolVersion { get; set; }

        public int BleSdkVersion { get; set; }

        public string IconBleLibVersion { get; set; }
    }
}
