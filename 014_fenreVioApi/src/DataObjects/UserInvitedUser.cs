/*
 * Pairs a user string with a Date converted by UnixTimeConverter; the class doesn't extend
 * WebDataObject.
 */
using System;
using Newtonsoft.Json;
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
