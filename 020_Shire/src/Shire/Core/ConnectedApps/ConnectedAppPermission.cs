/*
 * The two permissions a connected app has, each switched on or off through UpdatePermissionsAsync.
 */
namespace Shire.Core.ConnectedApps
{
    public enum ConnectedAppPermission
    {
        Send,
        Receive
    }
}
