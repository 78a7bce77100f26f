/*
 * Lists following entries and pending following requests, both as plain strings.
 */
using System.Collections.Generic;

namespace fenreVio.Api.DataObjects
{
    public class UserFollowing : WebDataObject
    {
        public List<string> Following { get; set; }

        public List<string> PendingFollowingRequests { get; set; }
    }
}
