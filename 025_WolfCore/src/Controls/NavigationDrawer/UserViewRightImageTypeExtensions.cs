/*
 * Turns a UserViewRightImageType into an icon asset name. None and any value without a case return
 * null, so callers must treat null as no image.
 */
namespace Wolf.Core.Controls.NavigationDrawer
{
    public static class UserViewRightImageTypeExtensions
    {
        public static string ToAssetName(this UserViewRightImageType imageType)
        {
            switch (imageType)
            {
                case UserViewRightImageType.None:
                    return null;

                case UserViewRightImageType.Check:
                    return "icn_checkmark_line";

                case UserViewRightImageType.Delete:
                    return "icn_delete_line";

                case UserViewRightImageType.Switch:
                    return "icn_switch_user_line";

                default:
                    return null;
            }
        }
    }
}
