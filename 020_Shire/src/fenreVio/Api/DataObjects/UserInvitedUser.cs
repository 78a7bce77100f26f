/*
 * Pairs an invited user, held as a string, with the invite date, which is read and written through
 * UnixTimeConverter.
 */
using System;
using Newtonsoft.Json;
using Polly;
using Akavache;
using fenreVio.Api;
using Newtonsoft.Json.Converters;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
    public class UserInvitedUser
    {
        public string User { get; set; }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Date { get; set; }
    }
}
