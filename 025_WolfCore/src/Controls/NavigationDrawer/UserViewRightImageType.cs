/*
 * The image beside a user entry; Checkmark and SwitchUserButton are aliases of Check and Switch.
 */
namespace Wolf.Core.Controls.NavigationDrawer
{
    public enum UserViewRightImageType
    {
        None,
        Check,
        Delete,
        Switch,
        Checkmark = Check,
        SwitchUserButton = Switch
    }
}
