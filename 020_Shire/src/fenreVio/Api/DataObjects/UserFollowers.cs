/*
 * Holds a user's followers as full User objects and pending follow requests as strings, plus an
 * enum whose values carry the lowercase EnumMember names "approve" and "deny".
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace fenreVio.Api.DataObjects
{
    public class UserFollowers : WebDataObject
    {
        public List<User> Followers { get; set; }

        public List<string> FollowRequests { get; set; }

        public enum FollowerResponse
        {
            [EnumMember(Value = "approve")]
            Approve,
            [EnumMember(Value = "deny")]
            Deny
        }
    }
}
