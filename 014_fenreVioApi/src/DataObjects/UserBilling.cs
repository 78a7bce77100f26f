/*
 * Carries a user's billing details as plain string properties: a type, token and tokenizer, the
 * expiry month and year kept as text, and the address fields. It adds no behaviour to
 * WebDataObject.
 */
using System;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class UserBilling : WebDataObject
    {
        public string Type { get; set; }
        public string Token { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string Zip { get; set; }
        public string Tokenizer { get; set; }
    }
}
