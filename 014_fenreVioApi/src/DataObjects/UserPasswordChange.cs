/*
 * Carries the old and new password for a password change request.
 */
namespace fenreVio.Api.DataObjects
{
    public class UserPasswordChange : WebDataObject
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
