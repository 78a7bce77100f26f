/*
 * Holds, as lists of strings, whom the user follows and which following requests are still
 * pending.
 */
using Akavache;
using fenreVio.Api;
using Polly;
using System.Collections.Generic;

namespace fenreVio.Api.DataObjects
{
    public class UserFollowing : WebDataObject
    {
        public List<string> Following { get; set; }

        public List<string> PendingFollowingRequests { get; set; }
    }
}
