/*
 * Request bodies for invitations: UserInvite carries whether to send a notification, defaulting to
 * true, and UserInviteResponse turns an approve flag into "approve" or "deny".
 */
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class UserInvite : WebDataObject
    {
        public bool SendNotification { get; set; }

        public UserInvite(bool sendNotification = true)
        {
            SendNotification = sendNotification;
        }
    }

    public class UserInviteResponse : WebDataObject
    {
        public const string Approve = "approve";
        public const string Deny = "deny";

        public string Response { get; set; }

        public UserInviteResponse(bool approve = true)
        {
            Response = approve ? Approve : Deny;
        }
    }
}
