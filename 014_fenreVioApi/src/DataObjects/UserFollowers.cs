/*
 * Holds a user's followers as full User objects and follow requests as strings. FollowerResponse
 * gives the "approve" and "deny" wire values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace fenreVio.Api.DataObjects
{
    public class UserFollowers : WebDataObject
    {
        public enum FollowerResponse
        {
            [EnumMember(Value = "approve")] Approve,
            [EnumMember(Value = "deny")] Deny
        }

        public List<User> Followers { get; set; }

        public List<string> FollowRequests { get; set; }
    }
}
