/*
 * Sends a request document by HTTP POST to either the production or the test CyberSource endpoint,
 * then hands the XML reply to ReplyParser and returns the parsed ReplyResponse. Each
 * RunTransaction call builds a fresh HttpClient on NativeMessageHandler, with its headers and a
 * 30-second timeout, before posting.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using ModernHttpClient;
using Shire.Core.Api.CyberSource.Reply;

namespace Shire.Core.Api.CyberSource.Service
{
    public class TransactionRunner : ITransactionRunner
    {
        private HttpClient client;

        /// <summary>
        /// Falls back to a new HttpClient when none is given; RunTransaction replaces this field
        /// with its own client on every call.
        /// </summary>
        public TransactionRunner(HttpClient client = null)
        {
            this.client = client;

            if (client == null)
            {
                this.client = new HttpClient();
            }
        }

        public async Task<ReplyResponse> RunTransaction(XDocument request, bool sendToProduction = true)
        {
            // set content
            string xml = request.ToString();
            // The UTF-8 byte count, not the character count, sets ContentLength; a non-ASCII
            // character such as é counts as 2.
            byte[] bytes = Encoding.UTF8.GetBytes(xml);
            var uri = new Uri(sendToProduction ? "https://ics2wsa.ic3.com/commerce/1.x/transactionProcessor" : "https://ics2wstesta.ic3.com/commerce/1.x/transactionProcessor");

            client = new HttpClient (new NativeMessageHandler ()) {
                BaseAddress = uri
            };
            client.DefaultRequestHeaders.Add ("SOAPAction", "");
            client.DefaultRequestHeaders.Accept.Add (new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue ("text/xml"));
            client.Timeout = TimeSpan.FromMilliseconds (30000);
            client.DefaultRequestHeaders.Add ("User-Agent", ".NET XML");

            var content = new StringContent(request.ToString());
            content.Headers.ContentLength = bytes.Length;
            content.Headers.ContentType.CharSet = "UTF-8";
            // The media type is overwritten after the content is built, so the body goes out as
            // application/soap+xml with a UTF-8 charset.
            content.Headers.ContentType.MediaType = "application/soap+xml";
            HttpResponseMessage response = await client.PostAsync(uri, content);
            var doc = XDocument.Load(await response.Content.ReadAsStreamAsync());
            var replyParser = new ReplyParser();
            return replyParser.ParseReply(doc);
        }
    }
}
