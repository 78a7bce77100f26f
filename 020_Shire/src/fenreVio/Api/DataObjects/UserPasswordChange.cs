/*
 * Request body carrying a user's old and new password.
 */
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class UserPasswordChange : WebDataObject
    {
        public string OldPassword { get; set; }

        public string NewPassword { get; set; }
    }
}
