/*
 * Lists the permission names requested for Facebook read access: public profile, email, birthday
 * and gender.
 */
using System.Collections.Generic;

namespace Shire.Core.Util.Facebook
{
    public static class FacebookLoginPermissions
    {
        /// <summary>
        /// This field is not readonly, but ReadPermissions copies its value at type initialization,
        /// so a later change does not reach that list.
        /// </summary>
        public static string PublicProfilePermission = "public_profile";

        public static readonly IEnumerable<string> ReadPermissions = new[] 
        {
            FacebookLoginPermissions.PublicProfilePermission,
            "email",
            "user_birthday",
            "user_gender",
        };
    }
}
