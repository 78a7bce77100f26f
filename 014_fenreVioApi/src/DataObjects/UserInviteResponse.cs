/*
 * Wraps an approve-or-deny answer as the string Response, which defaults to approve when built
 * without arguments.
 */
namespace fenreVio.Api.DataObjects
{
    public class UserInviteResponse : WebDataObject
    {
        /// <summary>
        /// Same text as the UserFollowers.FollowerResponse EnumMember values.
        /// </summary>
        public const string Approve = "approve";
        public const string Deny = "deny";

        public string Response { get; set; }

        public UserInviteResponse(bool approve = true)
        {
            this.Response = approve ? UserInviteResponse.Approve : UserInviteResponse.Deny;
        }
    }
}
