/*
 * Holds user search results as lightweight UserIndex entries (id, username, name), together with a
 * Query string.
 */
using System.Collections.Generic;

namespace fenreVio.Api.DataObjects
{
    public class UserList : WebDataObject
    {
        public class UserIndex : WebDataObject
        {
            public string Id { get; set; }

            public string Username { get; set; }

            public string Name { get; set; }
        }

        public List<UserIndex> Users { get; set; }

        public string Query { get; set; }
    }
}
