/*
 * Holds the users returned for a Query, each given as an id, a username and a name.
 */
using Akavache;
using Newtonsoft.Json;
using Polly;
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
