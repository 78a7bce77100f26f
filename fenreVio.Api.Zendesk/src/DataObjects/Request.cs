/*
 * Builds the body for a Zendesk request-creation call and sends it. The constructor fills the
 * whole body once, and its protected setter means outside code can read it but not replace it.
 * Create checks connectivity first and throws ConnectivityException when offline. It then uses the
 * injected service or builds a new ZendeskApiService, creates a Request and posts it through
 * IZendeskApi.CreateRequest. The nested CreateRequestResponse receives the id and url that come
 * back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace fenreVio.Api.Zendesk.DataObjects
{
    public class Request
    {
        public const string AnonymousName = "anon";

        /// <summary>
        /// Ids of the ticket custom fields filled in the constructor; each is paired with one
        /// CustomField value there.
        /// </summary>
        private const long FenrevioUserCustomFieldId = 20963599;
        private const long ZenDeskPhoneNumberFieldId = 360004544012;
        private const long ZenDeskAddressFieldId = 360004543832;
        private const long ZenDeskCityFieldId = 360004544392;
        private const long ZenDeskStateFieldId = 360004544412;
        private const long ZenDeskZipFieldId = 360004590171;
        private const long ZenDeskEquipmentSelectionFieldId = 360047381671;

        public RequestBody request { get; protected set; }

        /// <summary>
        /// The subject joins username and description with a colon, so username "jo" and
        /// description "Crash" give "jo: Crash". Feedback becomes the comment body, and the tag
        /// list holds only "feedback".
        /// </summary>
        public Request(string username, string name, string email, string equipmentType, string description, string feedback)
        {
            this.request = new RequestBody
            {
                ticket_form_id = 360003162152,
                requester = new Requester
                {
                    name = name,
                    email = email
                },
                comment = new Comment
                {
                    body = feedback
                },
                subject = $"{username}: {description}",
                tags = new string[]
                {
                    "feedback"
                },
                custom_fields = new List<CustomField>
                {
                    new CustomField { id = FenrevioUserCustomFieldId, value = username },
                    new CustomField { id = ZenDeskPhoneNumberFieldId, value = "1234567890" },
                    new CustomField { id = ZenDeskAddressFieldId, value = "unknown" },
                    new CustomField { id = ZenDeskCityFieldId, value = "unknown" },
                    new CustomField { id = ZenDeskStateFieldId, value = "unknown" },
                    new CustomField { id = ZenDeskZipFieldId, value = "unknown" },
                    new CustomField { id = ZenDeskEquipmentSelectionFieldId, value = equipmentType },
                }
            };
        }

        public class Requester
        {
            public string name { get; set; }
            public string email { get; set; }
        }

        public class Comment
        {
            public string body { get; set; }
        }

        public class CustomField
        {
            public long id { get; set; }
            public string value { get; set; }
        }

        public class RequestBody
        {
            public long ticket_form_id { get; set; }
            public Requester requester { get; set; }
            public string subject { get; set; }
            public string[] tags { get; set; }
            public Comment comment { get; set; }
            public List<CustomField> custom_fields { get; set; }
        }

        /// <summary>
        /// The subject parameter becomes the constructor's description. The optional zendeskApi and
        /// connectivity arguments replace the defaults when they are given.
        /// </summary>
        public static async Task<CreateRequestResponse> Create(
            string username, 
            string name, 
            string email, 
            string equipmentType, 
            string subject, 
            string feedback, 
            IZendeskApiService zendeskApi = null, 
            Plugin.Connectivity.Abstractions.IConnectivity connectivity = null)
        {
            // This check runs before any HTTP client is built, so an offline device throws
            // ConnectivityException and the network is never called.
            connectivity = connectivity ?? Plugin.Connectivity.CrossConnectivity.Current;
            if (connectivity.IsConnected == false)
            {
                throw new ConnectivityException("Not connected on Zendesk create request call");
            }

            // Each call that passes no service builds a new ZendeskApiService, and with it a new
            // HttpClient.
            var api = zendeskApi ?? new ZendeskApiService();

            var req = new Request(username, name, email, equipmentType, subject, feedback);
            return await api.Service.CreateRequest(req);
        }

        /// <summary>
        /// Inside this class, the nested Request hides the outer Request. It carries only the url
        /// and numeric id of the created request.
        /// </summary>
        public class CreateRequestResponse
        {
            public Request request { get; set; }

            public class Request
            {
                public string url { get; set; }
                public int id { get; set; }
            }
        }
    }
}
