/*
 * Translates the app's PermissionType values into Android permission strings and checks whether
 * the application context currently holds every one of them.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Wolf.Core.Services;

namespace Wolf.Android.Util
{
    /// <summary>
    /// The app's runtime permissions as Android names them, and whether the user has granted them.
    /// </summary>
    public class PermissionsServiceAndroid : IPermissionsService
    {
        /// <summary> What a Bluetooth scan for equipment needs (location: Android finds BLE devices through it). </summary>
        public static readonly PermissionType[] BlePermissions =
        {
            PermissionType.BluetoothScan,
            PermissionType.BluetoothConnect,
            PermissionType.AccessFineLocation
        };

        /// <summary>
        /// Every mapped permission must be granted. A null or empty array maps to no strings, and
        /// All over nothing is true.
        /// </summary>
        public bool HasPermissions(PermissionType[] permissions)
            => GetStrings(permissions).All(p => Application.Context.CheckSelfPermission(p) == Permission.Granted);

        /// <summary>
        /// Null is treated as an empty list. The output keeps the input's order and length, one
        /// string per type, duplicates included.
        /// </summary>
        public string[] GetStrings(PermissionType[] permissions)
            => (permissions ?? new PermissionType[0]).Select(ToAndroidPermission).ToArray();

        private static string ToAndroidPermission(PermissionType permission)
        {
            switch (permission)
            {
                case PermissionType.WriteExternalStorage:
                    return "android.permission.WRITE_EXTERNAL_STORAGE";
                case PermissionType.ReadExternalStorage:
                    return "android.permission.READ_EXTERNAL_STORAGE";
                case PermissionType.AccessCoarseLocation:
                    return "android.permission.ACCESS_COARSE_LOCATION";
                case PermissionType.BluetoothConnect:
                    return "android.permission.BLUETOOTH_CONNECT";
                case PermissionType.BluetoothScan:
                    return "android.permission.BLUETOOTH_SCAN";
                default:
                    // Any type not listed above, including AccessFineLocation, maps to fine
                    // location.
                    return "android.permission.ACCESS_FINE_LOCATION";
            }
        }
    }
}
