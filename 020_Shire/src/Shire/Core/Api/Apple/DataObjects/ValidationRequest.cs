/*
 * Defines the JSON body for a receipt check, with each property serialized under the hyphenated
 * key given in its JsonProperty attribute rather than under its own name.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using System.Threading.Tasks;using Newtonsoft.Json;
namespace Shire.Core.Api.Apple.DataObjects{    public class ValidationRequest    {        [JsonProperty(PropertyName = "receipt-data")]        public string ReceiptData { get; set; }
        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }

        [JsonProperty(PropertyName = "exclude-old-transactions")]
        public bool ExcludeOldTransactions { get; set; }    }}
